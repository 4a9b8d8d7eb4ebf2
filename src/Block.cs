/*
 * Models a signal-chain block whose left and right lists hold both pins and nested blocks, and
 * writes it out as flat XML property records. Pins and sub-blocks enter through the Add methods,
 * which stamp each item with this block as parent; pins also get a side flag and a running index.
 * Export is split into passes that a caller invokes separately. WriteToFile ties the block to its
 * column, WriteChildBlockInColumn and WritePins walk one side, and WriteConnectedPinsToFile
 * recurses through both sides to emit pin connections. Records this class writes itself are keyed
 * by ID, so ID should be set before any write.
 */
using System;
using System.Collections.Generic;
using torneTec.Hcs.SystemConfiguration.Export;
using System.Xml;
using torneTec.ConfigurationDesk.ConfigurationManagerViews.DrawingTools;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    internal class Block : SignalChainItem
    {
        #region Private Fields

        /// <summary>
        /// Holds both Pin and nested Block items for the left side; the write methods tell them
        /// apart with as-casts and skip anything that is neither.
        /// </summary>
        List<SignalChainItem> leftPins;
        /// <summary>
        /// Right-side counterpart of leftPins, with the same mix of pins and nested blocks.
        /// </summary>
        List<SignalChainItem> rightPins;
        private string m_ID;        
        /// <summary>
        /// Set by the parent's AddLeftSubblocks or AddRightSubblocks when this block is nested; it
        /// stays null for a block never added to another.
        /// </summary>
        SignalChainItem parentObject;
        private string name;
        private int blockIndex;
        /// <summary>
        /// WriteBlocksInColumn adds one to this when building the column ID, so 0 maps to
        /// SignalChainColumn1_TOP.
        /// </summary>
        private int columnIndex;
        #endregion

        #region Constructors

        public Block()
        {
            // Creates both lists so that the Add methods, which silently skip a null list, work on
            // a fresh block.
            InitializeVariables();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Replacing a list bypasses the Add methods, so items put in this way get no parent, side
        /// flag or pin index.
        /// </summary>
        public List<SignalChainItem> LeftPins
        {
            get
            {
                return leftPins;
            }
            set
            {
                leftPins = value;
            }
        }

        public List<SignalChainItem> RightPins
        {
            get
            {
                return rightPins;
            }
            set
            {
                rightPins = value;
            }
        }
       
        public string ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }
        internal SignalChainItem ParentObject
        {
            get
            {
                return parentObject;
            }
            set
            {
                parentObject = value;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public int BlockIndex
        {
            get
            {
                return blockIndex;
            }
            set
            {
                blockIndex = value;
            }
        }

        public int ColumnIndex
        {
            get
            {
                return columnIndex;
            }
            set
            {
                columnIndex = value;
            }
        }
        #endregion
        #region Method to Write Blocks to File

        /// <summary>
        /// Write Block to file
        /// </summary>
        /// <param name="textWriter"></param>
        public void WriteToFile(XmlWriter textWriter)
        {
            // Emits only the column link and name; pins and nested blocks are written by
            // WritePins, WriteChildBlockInColumn and WriteConnectedPinsToFile.
            WriteBlocksInColumn(textWriter);
        }
            #endregion

        #region Initialize Actions
        private void InitializeVariables()
        {
            leftPins = new List<SignalChainItem>();
            rightPins = new List<SignalChainItem>();
        }
        #endregion

        /// <summary>
        /// Writes one side of the tree below this block. Each pin writes itself, and each nested
        /// block records its link to Parentblock and its name, then recurses with itself as the new
        /// parent on the same side only, so a left sub-block's right-side items are not reached
        /// from a left walk. The first level's links name Parentblock, not this, so the argument
        /// decides what those records point to.
        /// </summary>
        internal void WriteChildBlockInColumn(Block Parentblock, XmlWriter textWriter, bool isleft)
        {
            if (isleft)
            {
                // A null or empty list writes nothing.
                if (leftPins != null && leftPins.Count != 0)
                {
                    foreach (SignalChainItem sc in leftPins)
                    {
                        Pin p = sc as Pin;
                        if (p != null)
                        {
                            p.WriteToFile(textWriter);
                        }
                        Block b = sc as Block;
                        {
                            if (b != null)
                            {
                                // Writing the link before recursing puts each block's records
                                // ahead of those of its own children.
                                b.WriteChildBlockToFile(Parentblock, textWriter);
                                b.WriteChildBlockInColumn(b, textWriter, isleft);
                            }
                        }
                    }
                }
            }
            else
            {
                if (rightPins != null && rightPins.Count != 0)
                {
                    foreach (SignalChainItem sc in rightPins)
                    {
                        Pin p = sc as Pin;
                        if (p != null)
                        {
                            p.WriteToFile(textWriter);
                        }
                        Block b = sc as Block;
                        {
                            if (b != null)
                            {
                                b.WriteChildBlockToFile(Parentblock, textWriter);
                                b.WriteChildBlockInColumn(b, textWriter, isleft);
                            }
                        }
                    }
                }

            }
        }


        //Write Child Blocks to File
       private void WriteChildBlockToFile(Block ParentBlock, XmlWriter textWriter)
        {
            // Defaults to LeftPins, so a block found in neither of ParentBlock's lists is still
            // recorded as a left child.
            string LeftRight = "LeftPins";
            if (ParentBlock.rightPins.Contains(this))
            {
                LeftRight = "RightPins";
            }
            // The ParentProperty record carries this child's ID as an attribute and the parent's
            // ID as text, with Property naming which side list holds it.
            textWriter.WriteStartElement("ParentProperty");
            textWriter.WriteAttributeString("ID", this.ID);
            textWriter.WriteAttributeString("Property", LeftRight);
            textWriter.WriteString(ParentBlock.ID);
            textWriter.WriteEndElement();

            textWriter.WriteStartElement("SimpleProperty");
            textWriter.WriteAttributeString("ID", this.ID);
            textWriter.WriteAttributeString("Property", "Name");
            textWriter.WriteString(this.name);
            textWriter.WriteEndElement();
        }

       //Write To File
       private void WriteBlocksInColumn(XmlWriter textWriter)
        {
            // For columnIndex 2 this builds SignalChainColumn3_TOP.
            string ColumnID = "SignalChainColumn";
            ColumnID = ColumnID + (columnIndex + 1).ToString();
            ColumnID = ColumnID + "_TOP";
            // Same two-record shape as WriteChildBlockToFile, but the parent is the column ID
            // under the Columns property instead of a block.
            textWriter.WriteStartElement("ParentProperty");
            textWriter.WriteAttributeString("ID", this.ID);
            textWriter.WriteAttributeString("Property", "Columns");
            textWriter.WriteString(ColumnID);
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("SimpleProperty");
            textWriter.WriteAttributeString("ID", this.ID);
            textWriter.WriteAttributeString("Property", "Name");
            textWriter.WriteString(this.name);
            textWriter.WriteEndElement();

        }
        //Write Connected pins To File
        
        internal void WriteConnectedPinsToFile(XmlWriter textWriter)
        {
            //Write Right Pin
            foreach (SignalChainItem item in rightPins)
            {
                // Right side is written before left, and nested blocks recurse through both of
                // their sides, so every pin in the lists at any depth that has a connection gets
                // written. Both lists must be non-null here, as there is no null check.
                Pin p = item as Pin;
                if (p != null)
                {
                    // Only pins with at least one entry in ConnectedPins are handed the writer.
                    if (p.ConnectedPins.Count > 0)
                    {
                        p.WriteConnectedPinsToFile(textWriter);
                    }

                }
                Block b = item as Block;
                if (b != null)
                {
                    b.WriteConnectedPinsToFile(textWriter);
                }

            }

            //Write Left Pin
            foreach (SignalChainItem item in leftPins)
            {
                Pin p = item as Pin;
                if (p != null)
                {
                    if (p.ConnectedPins.Count > 0)
                    {
                        p.WriteConnectedPinsToFile(textWriter);
                    }

                }
                Block b = item as Block;
                if (b != null)
                {
                    b.WriteConnectedPinsToFile(textWriter);
                }
            }
        }
        #region To Add Left Pins
        /// <summary>
        /// Accepts only Pin items; anything else, or a call while leftPins is null, is ignored
        /// without error.
        /// </summary>
        internal void AddLeftPins(SignalChainItem SigItem)
        {
            if (leftPins != null)
            {
                Pin BlockPin = SigItem as Pin;
                if (BlockPin != null)
                {
                    BlockPin.IsLeft = true;
                    // The post-increment hands out the shared counter's current value and then
                    // advances it: with PinCounter at 5 this pin gets 5, and the next pin added to
                    // any block gets 6.
                    BlockPin.PinIndex = TestDataBase.PinCounter++;
                    BlockPin.ParentObject = this;
                    leftPins.Add(SigItem);
                }

            }
        }

        /// <summary>
        /// Accepts only Block items and sets their parent; unlike AddLeftPins it gives them no side
        /// flag or index.
        /// </summary>
        internal void AddLeftSubblocks(SignalChainItem SigItem)
        {
            if (leftPins != null)
            {
                Block BlockContainer = SigItem as Block;
                if (BlockContainer != null)
                {
                    BlockContainer.ParentObject = this;
                    leftPins.Add(BlockContainer);
                }

            }
        }
        #endregion

        #region To Add Right Pins

        /// <summary>
        /// Mirror of AddLeftSubblocks for the right list.
        /// </summary>
        internal void AddRightSubblocks(SignalChainItem SigItem)
        {
            if (rightPins != null)
            {
                Block BlockContainer = SigItem as Block;
                if (BlockContainer != null)
                {
                    BlockContainer.ParentObject = this;
                    rightPins.Add(BlockContainer);
                }

            }
        }

        /// <summary>
        /// Mirror of AddLeftPins: IsLeft is false and the pin takes the next value of the same
        /// shared counter.
        /// </summary>
        internal void AddRightPins(SignalChainItem SigItem)
        {
            if (rightPins != null)
            {
                Pin BlockPin = SigItem as Pin;
                if (BlockPin != null)
                {
                    BlockPin.IsLeft = false;
                    BlockPin.PinIndex = TestDataBase.PinCounter++;
                    BlockPin.ParentObject = this;
                    rightPins.Add(SigItem);
                }

            }
        }
       
        #endregion
        #region To Write Pins
       /// <summary>
       /// Writes only the direct items on one side. A nested block here goes through WriteToFile,
       /// so it records its column link and name rather than a link to this block, and its own pins
       /// are not written by this call.
       /// </summary>
       internal void WritePins(XmlWriter textWriter, bool isLeft)
        {
            if (isLeft)
            {
                foreach (SignalChainItem item in leftPins)
                {
                    Pin p = item as Pin;
                    if (p != null)
                    {
                        p.WriteToFile(textWriter);
                    }
                    Block b = item as Block;
                    if (b != null)
                    {
                        b.WriteToFile(textWriter);
                    }
                }
            }
            else
            {
                foreach (SignalChainItem item in rightPins)
                {
                    Pin p = item as Pin;
                    if (p != null)
                    {
                        p.WriteToFile(textWriter);
                    }
                    Block b = item as Block;
                    if (b != null)
                    {
                        b.WriteToFile(textWriter);
                    }
                }
            }
        }

        #endregion
    }

}
