/*
 * Builds an in-memory copy of a column schematic as Column, Block and Pin objects and writes it
 * out as an XML transaction file. The constructor creates one Column per schematic column, then
 * walks every block of each column. It recurses through the left and right pin forests, turning
 * leaf nodes into pins and inner nodes into nested sub-blocks. Right-side pins also collect the
 * pins they share a connection with. Writing runs in a fixed order: a fixed header, each column,
 * the left then right pin forests, the connected pins, and finally footer forests and a
 * SignalChain element whose attributes refer to the forest names written earlier.
 */
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.Common.ColumnSchematic;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    internal class TestDataBase : SignalChainItem
    {
        /// <summary>
        /// Kept so InitializeItem can query pin forests, pin directions and connections for each
        /// item while it recurses.
        /// </summary>
        private ColumnSchematic<Object> m_colSchem;
        private List<Column> m_columnList;
        /// <summary>
        /// The default names are static, so a value set through their properties is shared by every
        /// instance.
        /// </summary>
        private static string defaultColumnName = "Column";
        private static string defaultMainBlockName = "Block";
        private static string defaultChildBlockName = "ChildBlock";
        private static string defaultPortName = "Port";
        public static int ConnectionCounter = 0;
        public string name;
        /// <summary>
        /// Public and static, so it is shared across instances; WritePins resets it to zero before
        /// each side's pass over the columns.
        /// </summary>
        public static int PinCounter;
        
        public TestDataBase(ColumnSchematic<Object> colSchem)
        {
            // The schematic is stored before InitializeDataStructure runs because InitializeItem
            // reads it through this field rather than through a parameter.
            m_colSchem = colSchem;
            // Must come before InitializeDataStructure: AddColumns appends to m_columnList, which
            // would still be null otherwise.
            InitializeVariables();
            InitializeDataStructure(colSchem);
        }

        private void InitializeDataStructure(ColumnSchematic<Object> colSchem)
        {
            // Columns are created up front so that m_columnList[i] exists for each index i reached
            // in the loop below.
            AddColumns(colSchem.NumberOfColumns);

            for(int i = 0; i < colSchem.NumberOfColumns; i++)
            {
                foreach(IColumnSchematicItem<Object> blockItem in m_colSchem.BlocksOfColumn(i))
                {
                    // Each top-level block takes its name from the schematic item's text and its
                    // ID from the core block; InitializeItem then fills in its pins and nested
                    // sub-blocks.
                    Block block = new Block();
                    block.Name = blockItem.ToString();
                    IBlock blockCore = blockItem.CoreObject as IBlock;
                    block.ID = blockCore.Id;
                    m_columnList[i].BlockList.Add(block);
                    InitializeItem(block, blockItem);
                }
            }
        }

        private void InitializeItem(Block ParentBlock, IColumnSchematicItem<Object> blockItem)
        {
            // A null forest, or one without top nodes, is skipped, so a block with nothing on one
            // side gets no pins or sub-blocks on that side.
            IForest<IColumnSchematicItem<Object>> leftForest = m_colSchem.LeftPinsOfBlock(blockItem);

            if (leftForest != null && leftForest.TopNodes != null)
            {
                foreach (IColumnSchematicItem<Object> leftTopElementObj in leftForest.TopNodes)
                {
                    // Leaf nodes become pins; any other node becomes a sub-block and is handled by
                    // recursion, so nesting of any depth is built depth-first.
                    if (leftForest.IsLeaf(leftTopElementObj))
                    {
                        Pin portPin = new Pin();
                        portPin.Name = leftTopElementObj.ToString();
                        IPort portCore = leftTopElementObj.CoreObject as IPort;
                        // Pin names repeat, so the ID concatenates the main block's ID, the
                        // parent's name and the pin's text; for example a block ID 7, parent Port
                        // and pin P give 7PortP.
                        portPin.ID = portCore.MainBlock.Id + portCore.Parent.Name + leftTopElementObj.ToString(); //name is not unique

                        IPinDirection pinDirection = m_colSchem.PinDirectionFunction.Apply(leftTopElementObj);
                        // Both in and out is checked first, so such a pin becomes InOut rather
                        // than Out; on this side out-only maps to Out and in-only to In, and a pin
                        // with none of the flags is undefined.
                        if(pinDirection.IsIn && pinDirection.IsOut)
                        {
                            portPin.Direction = DirectionType.InOut;
                        }
                        else if(pinDirection.IsOut)
                        {
                            portPin.Direction = DirectionType.Out;
                        }
                        else if(pinDirection.IsReference)
                        {
                            portPin.Direction = DirectionType.reference;
                        }
                        else if(pinDirection.IsIn)
                        {
                            portPin.Direction =DirectionType.In;
                        }
                        else
                        {
                            portPin.Direction = DirectionType.undefined;
                        }

                        ParentBlock.AddLeftPins(portPin);
                        
                    }
                    else
                    {
                        // The sub-block keeps a link back to its parent and is added before the
                        // recursive call, which then fills its own left and right forests.
                        Block subBlock = new Block();
                        subBlock.Name = leftTopElementObj.ToString();
                        IBlock blockCore = leftTopElementObj.CoreObject as IBlock;
                        subBlock.ID = blockCore.Id;
                        subBlock.ParentObject = ParentBlock;
                        ParentBlock.AddLeftSubblocks(subBlock);

                        InitializeItem(subBlock, leftTopElementObj);

                    }
                }
            }

            IForest<IColumnSchematicItem<Object>> rightForest = m_colSchem.RightPinsOfBlock(blockItem);

            if (rightForest != null && rightForest.TopNodes != null)
            {
                foreach (IColumnSchematicItem<Object> rightTopElementObj in rightForest.TopNodes)
                {
                    if (rightForest.IsLeaf(rightTopElementObj))
                    {
                        Pin portPin = new Pin();
                        portPin.Name = rightTopElementObj.ToString();
                        IPort portCore = rightTopElementObj.CoreObject as IPort;
                        portPin.ID = portCore.MainBlock.Id + portCore.Parent.Name + rightTopElementObj.ToString(); //name is not unique

                        IPinDirection pinDirection = m_colSchem.PinDirectionFunction.Apply(rightTopElementObj);
                        // Here an out-only pin is recorded as In and an in-only pin as Out, the
                        // reverse of the left-side mapping; InOut, reference and undefined are set
                        // the same way as on the left.
                        if (pinDirection.IsIn && pinDirection.IsOut)
                        {
                            portPin.Direction = DirectionType.InOut;
                        }
                        else if (pinDirection.IsOut)
                        {
                            portPin.Direction = DirectionType.In;
                        }
                        else if (pinDirection.IsReference)
                        {
                            portPin.Direction = DirectionType.reference;
                        }
                        else if (pinDirection.IsIn)
                        {
                            portPin.Direction = DirectionType.Out;
                        }
                        else
                        {
                            portPin.Direction = DirectionType.undefined;
                        }
                        // Only right-side pins gather connections: for each connection of this
                        // pin, every other pin on that connection is added as a new Pin carrying
                        // just a name and an ID built the same way as above.
                        IEnumerable<IColumnSchematicItem<Object>> connectionSet = m_colSchem.ConnectionsOfPin(rightTopElementObj);
                        if (connectionSet.Count() > 0)
                        {
                            foreach (IColumnSchematicItem<Object> connectionItem in connectionSet)
                            {
                                IEnumerable<IColumnSchematicItem<Object>> connAssignedPins = m_colSchem.PinsOfConnection(connectionItem);
                                foreach (IColumnSchematicItem<Object> pinItem in connAssignedPins)
                                {
                                    // Items are compared by reference, so the pin itself is left
                                    // out of its own ConnectedPins list.
                                    if(pinItem != rightTopElementObj)
                                    {
                                        Pin connectedPort = new Pin();
                                        connectedPort.Name = pinItem.ToString();
                                        IPort connectedPortCore = pinItem.CoreObject as IPort;
                                        connectedPort.ID = connectedPortCore.MainBlock.Id + connectedPortCore.Parent.Name + pinItem.ToString();

                                        portPin.ConnectedPins.Add(connectedPort);
                                    }
                                }
                            }
                        }


                        ParentBlock.AddRightPins(portPin);

                    }
                    else
                    {
                        Block subBlock = new Block();
                        subBlock.Name = rightTopElementObj.ToString();
                        IBlock blockCore = rightTopElementObj.CoreObject as IBlock;
                        // Unlike left sub-blocks, a right sub-block's ID is the parent block's ID
                        // followed by the item's text, so it depends on where the sub-block sits
                        // in the tree.
                        subBlock.ID = ParentBlock.ID + rightTopElementObj.ToString(); ;
                        subBlock.ParentObject = ParentBlock;
                        ParentBlock.AddRightSubblocks(subBlock);

                        InitializeItem(subBlock, rightTopElementObj);

                    }
                }
            }
        }
        private void InitializeVariables()
        {
            m_columnList = new List<Column>();
        }
        /// <summary>
        /// Replacing the list changes what later writes iterate over; the setter does not rebuild
        /// anything from the schematic.
        /// </summary>
        internal List<Column> ColumnList
        {
            get
            {
                return m_columnList;
            }
            set
            {
                m_columnList = value;
            }
        }

        public static String DefaultColumnName
        {
            get
            {
                return defaultColumnName;
            }
            set
            {
                defaultColumnName = value;
            }
        }

        public static String DefaultMainBlockName
        {
            get
            {
                return defaultMainBlockName;
            }
            set
            {
                defaultMainBlockName = value;
            }
        }

        public static String DefaultChildBlockName
        {
            get
            {
                return defaultChildBlockName;
            }
            set
            {
                defaultChildBlockName = value;
            }
        }

        public static String DefaultPortName
        {
            get
            {
                return defaultPortName;
            }
            set
            {
                defaultPortName = value;
            }
        }

        /// <summary>
        /// Backed by the public field name, so writes through either one change the same value.
        /// </summary>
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

        /// <summary>
        /// Nothing is written if the dialog is not confirmed with OK.
        /// </summary>
        public void CreateAndFillXMLTestFile()
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.Title = "Create an xml File";
            saveFile.Filter = "xml files (*.xml)|*.xml|All files(*.*)|*.*";
            
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                CreateAndFillSignalchain(saveFile.FileName);
            }
        }

        private void CreateAndFillSignalchain(string fileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            
            // XmlWriter.Create replaces an existing file at that path; the using block disposes
            // the writer even if writing throws.
            using (XmlWriter textWriter = XmlWriter.Create(fileName, settings))
            {
                // The header must be written first because it opens the transaction element that
                // everything else is written inside.
                WriteXMLHeader(textWriter);
                WriteToFile(textWriter);
                
                textWriter.Flush();
                textWriter.Close();
            }

        }

        private void WriteXMLHeader(XmlWriter textWriter)
        {
            // This element is opened here but not ended in this method, so the rest of the
            // document is written inside it.
            textWriter.WriteStartElement("transaction");

            // The rest of the header is fixed test content: a Direction property of type
            // PinDirection, two named test objects, parent links among the TestID entries, and
            // Forest1 rooted at TestID1 over the Parent and Parent1 properties.
            textWriter.WriteStartElement("AddSimpleProperty", null);
            textWriter.WriteAttributeString("Property", "Direction");
            textWriter.WriteAttributeString("Type", "PinDirection");
            textWriter.WriteEndElement();

            textWriter.WriteStartElement("SimpleProperty", null);
            textWriter.WriteAttributeString("ID", "TestID1");
            textWriter.WriteAttributeString("Property", "Name");
            textWriter.WriteString("TestObject1");
            textWriter.WriteEndElement();

            textWriter.WriteStartElement("SimpleProperty", null);
            textWriter.WriteAttributeString("ID", "TestID2");
            textWriter.WriteAttributeString("Property", "Name1");
            textWriter.WriteString("TestObject2");
            textWriter.WriteEndElement();

            textWriter.WriteStartElement("ParentProperty", null);
            textWriter.WriteAttributeString("ID", "TestID2");
            textWriter.WriteAttributeString("Property", "Parent");
            textWriter.WriteString("TestID1");
            textWriter.WriteEndElement();

            textWriter.WriteStartElement("ParentProperty", null);
            textWriter.WriteAttributeString("ID", "TestID3");
            textWriter.WriteAttributeString("Property", "Parent");
            textWriter.WriteString("TestID1");
            textWriter.WriteEndElement();

            textWriter.WriteStartElement("ParentProperty", null);
            textWriter.WriteAttributeString("ID", "TestID4");
            textWriter.WriteAttributeString("Property", "Parent");
            textWriter.WriteString("TestID2");
            textWriter.WriteEndElement();

            textWriter.WriteStartElement("ParentProperty", null);
            textWriter.WriteAttributeString("ID", "TestID5");
            textWriter.WriteAttributeString("Property", "Parent");
            textWriter.WriteString("TestID2");
            textWriter.WriteEndElement();

            textWriter.WriteStartElement("ParentProperty", null);
            textWriter.WriteAttributeString("ID", "TestID5");
            textWriter.WriteAttributeString("Property", "Parent1");
            textWriter.WriteString("TestID3");
            textWriter.WriteEndElement();

            textWriter.WriteStartElement("Forest");
            textWriter.WriteAttributeString("Name", "Forest1");
            textWriter.WriteAttributeString("RootID", "TestID1");
            textWriter.WriteAttributeString("RootProperty", "Parent");
            textWriter.WriteStartElement("ChildProperty");
            textWriter.WriteString("Parent");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ChildProperty");
            textWriter.WriteString("Parent1");
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
        }

        public void WriteToFile(XmlWriter textWriter)
        {
            // Each column is given its 0-based position just before it writes itself, so indices
            // follow list order; for example the third column gets 2.
            int columnIndex = 0;
            foreach (Column column in m_columnList)
            {
                column.ColumnIndex = columnIndex;
                column.WriteToFile(textWriter);
                columnIndex++;
            }
            // Left pins are written before right pins, then the connections, then the footers,
            // which refer to the forests named in these earlier steps.
            WritePins(textWriter, true);
            WritePins(textWriter, false);
            WriteConnectedPins(textWriter);
            WriteXMLFooters(textWriter);
        }

        private void WriteConnectedPins(XmlWriter textWriter)
        {
            // Only the top-level blocks of each column are visited here; each Block writes its own
            // connected pins.
            foreach (Column column in m_columnList)
            {
                foreach (Block block in column.BlockList)
                {
                    block.WriteConnectedPinsToFile(textWriter);
                }
            }
        }

        private void WriteXMLFooters(XmlWriter textWriter)
        {
            // The SignalChain element comes last; its attributes name the LeftPinsForest,
            // RightPinsForest, ConnectionsForest and ConnectionPinsForest written before it.
            WriteConnectsForest(textWriter);
            WriteConnectionPinsForest(textWriter);
            WriteSignalChainInfo(textWriter);
        }

        private void WriteSignalChainInfo(XmlWriter textWriter)
        {
            textWriter.WriteStartElement("SignalChain");
            textWriter.WriteAttributeString("Name","SignalChain1");
            textWriter.WriteAttributeString("LeftPins", "LeftPinsForest");
            textWriter.WriteAttributeString("RightPins", "RightPinsForest");
            textWriter.WriteAttributeString("PinDirection", "Direction");
            textWriter.WriteAttributeString("Connections", "ConnectionsForest");
            textWriter.WriteAttributeString("ConnectionPins", "ConnectionPinsForest");
            int numberOfColumns = GetNumberOfColumns();
            string columnName = string.Empty;
            for(int i = 0; i < numberOfColumns; i++)
            {
                // Column names are 1-based while ColumnIndex is 0-based: with three columns this
                // writes Column1Forest, Column2Forest and Column3Forest.
                columnName = "Column";
                columnName += (i + 1).ToString();
                columnName += "Forest";
                textWriter.WriteStartElement("Column");
                textWriter.WriteString(columnName);
                textWriter.WriteEndElement();
            }
            textWriter.WriteEndElement();
        }

        private int GetNumberOfColumns()
        {
            return ColumnList.Count;
        }

        private void WriteConnectionPinsForest(XmlWriter textWriter)
        {
            // Pairs with ConnectionsForest: it uses the same Pin1 and Pin2 properties, here as
            // parent properties rather than child properties.
            textWriter.WriteStartElement("Forest");
            textWriter.WriteAttributeString("Name", "ConnectionPinsForest");
            textWriter.WriteStartElement("ParentProperty");
            textWriter.WriteString("Pin1");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ParentProperty");
            textWriter.WriteString("Pin2");
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
        }

        private void WriteConnectsForest(XmlWriter textWriter)
        {
            textWriter.WriteStartElement("Forest");
            textWriter.WriteAttributeString("Name", "ConnectionsForest");
            textWriter.WriteStartElement("ChildProperty");
            textWriter.WriteString("Pin1");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ChildProperty");
            textWriter.WriteString("Pin2");
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
        }

        /// <summary>
        /// A count of zero or less adds no columns.
        /// </summary>
        private void AddColumns(int numberOfColumns)
        {
            for(int i = 0; i < numberOfColumns; i++)
            {
                m_columnList.Add(new Column());
            }
        }

        private void WritePins(XmlWriter textWriter, bool isLeft)
        {
            // Reset before each side so that the left and right passes both start from zero.
            PinCounter = 0;
            foreach(Column column in m_columnList)
            {
                column.WritePins(textWriter, isLeft);
            }

            WritePinForestInfo(textWriter, isLeft);
        }
        private void WritePinForestInfo(XmlWriter textWriter, bool isLeft)
        {
            // With isLeft true this writes LeftPinsForest with child property LeftPins; otherwise
            // it writes RightPinsForest with RightPins, matching the names used by the SignalChain
            // element.
            string pinforestInfo = "Right";
            if (isLeft)
            {
                pinforestInfo = "Left";
            }
            string forestName = pinforestInfo; forestName += "PinsForest";
            string parentTier = pinforestInfo; parentTier += "Pins";
            textWriter.WriteStartElement("Forest");
            textWriter.WriteAttributeString("Name", forestName);
            textWriter.WriteStartElement("ChildProperty");
            textWriter.WriteString(parentTier);
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
        }
    }
}
