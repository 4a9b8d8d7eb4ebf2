// Stand-in for torneTec.Common.ColumnSchematic (the maker's schematic renderer, not rebuilt): a plain control that keeps
// the layout and zoom state the plug-in reads and changes, and the blocks of the working views it is given in device,
// function and model columns, with pins and connections computed from the configuration's blocks and ports. A right
// click shows the context menu of its view controller.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using torneTec.HostCoreServer;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.Common.ColumnSchematic
{
    public enum LayoutMode
    {
        Vertical,
        AlignBlocksMode,
        StrongAlignBlocksMode,
        PushBlocksUpMode
    }

    public interface IColumnSchematicItem<T>
    {
        T CoreObject { get; }
    }

    public interface IPinDirection
    {
        bool IsIn { get; }

        bool IsOut { get; }

        bool IsReference { get; }
    }

    /// <summary>Tells the direction of a pin of the schematic.</summary>
    public sealed class PinDirectionFunction<T>
    {
        private readonly ColumnSchematic<T> m_schematic;

        internal PinDirectionFunction(ColumnSchematic<T> schematic)
        {
            m_schematic = schematic;
        }

        public IPinDirection Apply(IColumnSchematicItem<T> pin)
        {
            return m_schematic.Of(pin, ColumnSchematic<T>.ItemKind.Pin);
        }
    }

    public class ColumnSchematic<T> : Control
    {
        private const int ColumnWidth = 200;
        private const int BlockHeight = 60;
        private readonly List<List<IColumnSchematicItem<T>>> m_columns = new List<List<IColumnSchematicItem<T>>>();
        private LayoutMode m_layoutMode = LayoutMode.Vertical;
        private bool m_fitToWidthMode;
        private float m_lengthScale = 1.0f;
        private float m_widthScale = 1.0f;

        public ColumnSchematic()
        {
            PinDirectionFunction = new PinDirectionFunction<T>(this);
        }

        public PinDirectionFunction<T> PinDirectionFunction { get; }

        /// <summary>Gives the context menu a right click shows.</summary>
        public torneTec.Common.Foundation.GUIDataStructures.ViewController.SimpleViewController ViewController { get; set; }

        public LayoutMode BlockLayoutMode
        {
            get { return m_layoutMode; }
            set
            {
                m_layoutMode = value;
                Invalidate();
            }
        }

        /// <summary>When set, the width scale follows the window width.</summary>
        public bool FitToWidthMode
        {
            get { return m_fitToWidthMode; }
            set
            {
                m_fitToWidthMode = value;
                if (value)
                {
                    FitToWindowNow();
                }
            }
        }

        public float LengthScale
        {
            get { return m_lengthScale; }
            set
            {
                m_lengthScale = CheckScale(value);
                Invalidate();
            }
        }

        public float WidthScale
        {
            get { return m_widthScale; }
            set
            {
                m_widthScale = CheckScale(value);
                Invalidate();
            }
        }

        public int NumberOfColumns
        {
            get { return m_columns.Count; }
        }

        /// <summary>Scales the length so that the highest column fits the window height (an empty schematic: natural scale).</summary>
        public void FitToLengthNow()
        {
            int blocks = 0;
            foreach (List<IColumnSchematicItem<T>> column in m_columns)
            {
                blocks = Math.Max(blocks, column.Count);
            }
            if (blocks == 0)
            {
                LengthScale = 1.0f;
            }
            else if (ClientSize.Height > 0)
            {
                LengthScale = (float)ClientSize.Height / (blocks * BlockHeight);
            }
        }

        /// <summary>Scales the width so that all columns fit the window width (an empty schematic: natural scale).</summary>
        public void FitToWindowNow()
        {
            if (m_columns.Count == 0)
            {
                WidthScale = 1.0f;
            }
            else if (ClientSize.Width > 0)
            {
                WidthScale = (float)ClientSize.Width / (m_columns.Count * ColumnWidth);
            }
        }

        public IEnumerable<IColumnSchematicItem<T>> BlocksOfColumn(int column)
        {
            if (column < 0 || column >= m_columns.Count)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            return m_columns[column];
        }

        public IForest<IColumnSchematicItem<T>> LeftPinsOfBlock(IColumnSchematicItem<T> block)
        {
            return Of(block, ItemKind.Block).Left;
        }

        public IForest<IColumnSchematicItem<T>> RightPinsOfBlock(IColumnSchematicItem<T> block)
        {
            return Of(block, ItemKind.Block).Right;
        }

        public IEnumerable<IColumnSchematicItem<T>> ConnectionsOfPin(IColumnSchematicItem<T> pin)
        {
            return Of(pin, ItemKind.Pin).Links;
        }

        public IEnumerable<IColumnSchematicItem<T>> PinsOfConnection(IColumnSchematicItem<T> connection)
        {
            return Of(connection, ItemKind.Connection).Links;
        }

        /// <summary>
        /// Shows the blocks of the working views: device, function and model blocks in columns 0, 1 and 2, each port on the
        /// side of the blocks it connects to (devices: right), directed along its chain (from the model to the device when
        /// the chain's function type ends in " Out", else the other way), and a connection for each two connected ports shown.
        /// </summary>
        public void ShowWorkingViews(ISystemConfiguration configuration, IEnumerable<IArrangement> workingViews)
        {
            m_columns.Clear();
            if (configuration == null || workingViews == null)
            {
                return;
            }
            Dictionary<IPort, Item> pins = new Dictionary<IPort, Item>();
            for (int i = 0; i < 3; i++)
            {
                m_columns.Add(new List<IColumnSchematicItem<T>>());
            }
            foreach (IBlock block in workingViews.SelectMany(v => v.Elements).OfType<IBlock>().Distinct())
            {
                int column = ColumnOf(configuration, block);
                Item item = new Item(ItemKind.Block, (T)(object)block, block.Name);
                List<IColumnSchematicItem<T>>[] sides = { new List<IColumnSchematicItem<T>>(), new List<IColumnSchematicItem<T>>() };
                foreach (IPort port in block.Ports)
                {
                    bool right = column == 0 || port.ConnectedPorts.Any(p => ColumnOf(configuration, p.MainBlock) > column);
                    IBlock function = column == 1 ? block : port.ConnectedPorts.Select(p => p.MainBlock).FirstOrDefault(b => ColumnOf(configuration, b) == 1);
                    IConsistentValue type = null;
                    bool leftToRight = function == null || !function.ConfigData.TryGetValue("Type", out type) || !type.ToString().EndsWith(" Out");
                    pins[port] = new Item(ItemKind.Pin, (T)(object)port, port.Name) { IsIn = right != leftToRight };
                    sides[right ? 1 : 0].Add(pins[port]);
                }
                item.Left.SetTopNodes(sides[0]);
                item.Right.SetTopNodes(sides[1]);
                m_columns[column].Add(item);
            }
            foreach (KeyValuePair<IPort, Item> pin in pins)
            {
                foreach (IPort port in pin.Key.ConnectedPorts)
                {
                    Item other;
                    if (pins.TryGetValue(port, out other) && !pin.Value.Links.Any(c => ((Item)c).Links.Contains(other)))
                    {
                        Item connection = new Item(ItemKind.Connection, default(T), pin.Value + " - " + other);
                        connection.Links.AddRange(new[] { pin.Value, other });
                        pin.Value.Links.Add(connection);
                        other.Links.Add(connection);
                    }
                }
            }
            Invalidate();
        }

        internal enum ItemKind
        {
            Block,
            Pin,
            Connection
        }

        internal Item Of(IColumnSchematicItem<T> item, ItemKind kind)
        {
            Item found = item as Item;
            if (found == null || found.Kind != kind)
            {
                throw new ArgumentException("not a " + kind + " of this schematic: " + item);
            }
            return found;
        }

        private static int ColumnOf(ISystemConfiguration configuration, IBlock block)
        {
            ITreeItem root = block.TreeItem;
            while (root != null && root.Parent != null)
            {
                root = root.Parent;
            }
            return root == null ? 1 : InComponent(configuration, ComponentType.DeviceSimulation, root) ? 0 : InComponent(configuration, ComponentType.Model, root) ? 2 : 1;
        }

        private static bool InComponent(ISystemConfiguration configuration, ComponentType type, ITreeItem root)
        {
            ISystemConfigurationComponent component = configuration.GetComponent(type);
            return component != null && component.TreeRoots.Contains(root);
        }

        /// <summary>A block (with its pin forests), a pin (with its direction and connections) or a connection (with its pins).</summary>
        internal sealed class Item : IColumnSchematicItem<T>, IPinDirection
        {
            public readonly ItemKind Kind;
            public readonly List<IColumnSchematicItem<T>> Links = new List<IColumnSchematicItem<T>>();
            public readonly StoreTopNodesEnumerableForestBase<IColumnSchematicItem<T>> Left = new StoreTopNodesEnumerableForestBase<IColumnSchematicItem<T>>();
            public readonly StoreTopNodesEnumerableForestBase<IColumnSchematicItem<T>> Right = new StoreTopNodesEnumerableForestBase<IColumnSchematicItem<T>>();
            private readonly string m_text;

            public Item(ItemKind kind, T coreObject, string text)
            {
                Kind = kind;
                CoreObject = coreObject;
                m_text = text;
            }

            public T CoreObject { get; private set; }

            public bool IsIn { get; set; }

            public bool IsOut
            {
                get { return !IsIn; }
            }

            public bool IsReference
            {
                get { return false; }
            }

            public override string ToString()
            {
                return m_text;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            ContextMenuStrip menu = e.Button == MouseButtons.Right && ViewController != null
                ? ViewController.ContextMenu(this, new torneTec.Common.Foundation.GUIInterfaces.ViewControllerEventArgs(e)) : null;
            if (menu != null)
            {
                menu.Show(this, e.Location);
            }
        }

        /// <summary>Draws each block as a named box in its column, at the current scales.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int column = 0; column < m_columns.Count; column++)
            {
                for (int row = 0; row < m_columns[column].Count; row++)
                {
                    System.Drawing.Rectangle box = new System.Drawing.Rectangle((int)((column * ColumnWidth + 10) * m_widthScale), (int)((row * BlockHeight + 10) * m_lengthScale),
                        (int)((ColumnWidth - 20) * m_widthScale), (int)((BlockHeight - 20) * m_lengthScale));
                    e.Graphics.DrawRectangle(System.Drawing.Pens.Black, box);
                    TextRenderer.DrawText(e.Graphics, m_columns[column][row].ToString(), Font, box, ForeColor);
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (m_fitToWidthMode)
            {
                FitToWindowNow();
            }
        }

        private static float CheckScale(float value)
        {
            if (value <= 0 || float.IsNaN(value) || float.IsInfinity(value))
            {
                throw new ArgumentOutOfRangeException("value");
            }
            return value;
        }
    }
}
