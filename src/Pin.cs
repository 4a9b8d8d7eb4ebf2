/*
 * Represents one pin of a signal chain block and writes it to XML as property records keyed by the
 * pin's ID. WriteToFile writes the pin's own records: its place in the parent block's left or
 * right pin list, its name and its direction. WriteConnectedPinsToFile writes one numbered
 * connection per entry in ConnectedPins. Connection numbers come from
 * TestDataBase.ConnectionCounter, so numbering continues across every pin written through that
 * counter.
 */
using System.Collections.Generic;
using System.Xml;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    internal class Pin : SignalChainItem
    {
        public Pin()
        {
            // Starts empty, so a new pin writes no connection records until pins are added to this
            // list.
            m_connectedPins = new List<Pin>();
        }

        private List<Pin> m_connectedPins;
        internal List<Pin> ConnectedPins
        {
            get
            {
                return m_connectedPins;
            }
            set
            {
                m_connectedPins = value;
            }
        }

        private string m_ID;
        internal string ID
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

        private DirectionType direction;
        internal DirectionType Direction
        {
            get
            {
                return direction;
            }
            set
            {
                direction = value;
            }
        }

        private bool isLeft;
        /// <summary>
        /// Picks the parent property the pin is filed under: true gives "LeftPins", false gives
        /// "RightPins".
        /// </summary>
        public bool IsLeft
        {
            get
            {
                return isLeft;
            }
            set
            {
                isLeft = value;
            }
        }

        private SignalChainItem parentObject;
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

        private int pinIndex;
        public int PinIndex
        {
            get
            {
                return pinIndex;
            }
            set
            {
                pinIndex = value;
            }
        }

        private string name = null;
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

        public void WriteToFile(XmlWriter textWriter)
        {
            WritePortInfo(textWriter);
        }

        private void WritePortInfo(XmlWriter textWriter)
        {
            // A pin without a parent writes nothing at all, not even its name or direction
            // records.
            if (parentObject == null)
                return;

            string side = "Right";
            if (isLeft)
                side = "Left";
            
            // The text of the ParentProperty record is the parent's ID, read through this Block
            // cast.
            Block block = parentObject as Block;
            textWriter.WriteStartElement("ParentProperty");
            textWriter.WriteAttributeString("ID", ID);
            textWriter.WriteAttributeString("Property", side + "Pins");
            textWriter.WriteString(block.ID);
            textWriter.WriteEndElement();

            textWriter.WriteStartElement("SimpleProperty");
            textWriter.WriteAttributeString("ID", ID);
            textWriter.WriteAttributeString("Property", "Name");
            textWriter.WriteString(Name);
            textWriter.WriteEndElement();

            textWriter.WriteStartElement("SimpleProperty");
            textWriter.WriteAttributeString("ID", ID);
            textWriter.WriteAttributeString("Property", "Direction");
            // The enum is written by ToString, so the file holds the member name rather than its
            // number.
            textWriter.WriteString(direction.ToString());
            textWriter.WriteEndElement();

        }

        /// <summary>
        /// Each connection is written as two ParentProperty records sharing one generated ID: Pin1
        /// names this pin and Pin2 names the connected pin.
        /// </summary>
        public void WriteConnectedPinsToFile(XmlWriter textWriter)
        {
            string connectionIdPrefix = "SignalChainConnection_";
            foreach (Pin pin in ConnectedPins)
            {
                // The counter is incremented before use, so its values start one above the current
                // count. For example, with the counter at 4 and two connected pins, the IDs are
                // "SignalChainConnection_5" and "SignalChainConnection_6", and the counter ends at
                // 6.
                TestDataBase.ConnectionCounter++;

                string connectionId = connectionIdPrefix + TestDataBase.ConnectionCounter.ToString();

                textWriter.WriteStartElement("ParentProperty");
                textWriter.WriteAttributeString("ID", connectionId);
                textWriter.WriteAttributeString("Property", "Pin1");
                textWriter.WriteString(ID);
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("ParentProperty");
                textWriter.WriteAttributeString("ID", connectionId);
                textWriter.WriteAttributeString("Property", "Pin2");
                textWriter.WriteString(pin.ID);
                textWriter.WriteEndElement();
            }
        }
    }
}
