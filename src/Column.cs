/*
 * Holds one column of blocks in a signal chain and writes it to XML. WriteToFile gives each block
 * this column's index and its position in the list, lets the block write itself, and then adds a
 * Forest element that names the column. AddBlocks rebuilds the list with new blocks only when the
 * requested count differs, and WritePins passes the side flag on to each block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    class Column:SignalChainItem
    {
        private int columnIndex;

        private List<Block> blockList;
        internal List<Block> BlockList
        {
            get { return blockList; }
            set { blockList = value; }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public Column()
        {
            InitializeVariables();
        }


        public int ColumnIndex
        {
            get { return columnIndex; }
            set { columnIndex = value; }
        }

        public void WriteToFile(System.Xml.XmlWriter textWriter)
        {
            int i = 0;
            // Block indices restart at 0 on each call and follow list order, so reordering
            // blockList changes the indices that are written.
            foreach (Block block in blockList)
            {
                block.ColumnIndex = columnIndex;
                block.BlockIndex = i;
                block.WriteToFile(textWriter);
                i++;
            }

            // The Forest element always follows all of the block output.
            WriteColumnInfo(textWriter);

            
        }

        private void InitializeVariables()
        {
            blockList = new List<Block>();
        }

        private void WriteColumnInfo(XmlWriter textWriter)
        {
            //Genereate ID
            String strID = "SignalChainColumn";
            // Names are one-based: a columnIndex of 0 gives "SignalChainColumn1_TOP" and
            // "Column1Forest".
            strID += (this.columnIndex + 1).ToString();
            strID += "_TOP";


            //Generate Forest Name
            String strForestName = "Column";
            strForestName += (this.columnIndex + 1).ToString();
            strForestName += "Forest";

            textWriter.WriteStartElement("Forest");
            textWriter.WriteAttributeString("Name", strForestName);
            textWriter.WriteAttributeString("RootID", strID);
            textWriter.WriteAttributeString("RootProperty", "Columns");

            textWriter.WriteStartElement("ChildProperty");
            textWriter.WriteString("Columns");
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
        }

        #region "Interface"
        internal void AddBlocks(int numberOfBlocks)
        {
            // An equal count keeps the existing blocks and their contents, while any other count,
            // including zero, discards them all.
            if (numberOfBlocks == this.blockList.Count)
            {
                return;
            }
            else
            {
                this.blockList.Clear();

                for (int i = 0; i < numberOfBlocks; i++)
                {
                    this.blockList.Add(new Block());
                }
            }

        }

        internal void AddBlock(Block block)
        {
            // Clears the block's parent link before adding it, and the same block can be added
            // twice.
            block.ParentObject = null;
            this.blockList.Add(block);
        }

        internal void WritePins(XmlWriter textWriter, bool isLeft)
        {
            foreach (Block block in this.blockList)
            {
                // Each block passes itself as the first argument.
                block.WriteChildBlockInColumn(block, textWriter, isLeft);
            }
        }
        #endregion

        
    }
}
