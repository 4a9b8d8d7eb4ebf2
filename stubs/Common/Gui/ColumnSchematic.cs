// Stand-in for torneTec.Common.ColumnSchematic (the maker's schematic renderer, not rebuilt): a plain control that keeps
// the layout and zoom state the plug-in reads and changes, and the blocks of the working views it is given in device,
// function and model columns, with pins and connections computed from the configuration's blocks and ports; it shows
// them anew when the configuration's elements or blocks change. A click on a block or pin selects its core object in the
// shared selection of the data-model layer (Ctrl+click adds or removes it); a right click selects the one under the
// mouse unless it is selected, and shows the context menu of its view controller.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using torneTec.ConfigurationDesk.HCSAccess.DataModelAccess;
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
        private const int TitleHeight = 20;
        private const int PinHeight = 16;
        private readonly List<List<IColumnSchematicItem<T>>> m_columns = new List<List<IColumnSchematicItem<T>>>();
        private readonly List<Item> m_shown = new List<Item>();
        private ISystemConfiguration m_configuration;
        private IEnumerable<IArrangement> m_workingViews;
        private LayoutMode m_layoutMode = LayoutMode.Vertical;
        private bool m_fitToWidthMode;
        private float m_lengthScale = 1.0f;
        private float m_widthScale = 1.0f;

        public ColumnSchematic()
        {
            PinDirectionFunction = new PinDirectionFunction<T>(this);
            DataModel.DefaultSelection.Changed += OnSelectionChanged;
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
            if (m_shown.Count == 0)
            {
                LengthScale = 1.0f;
            }
            else if (ClientSize.Height > 0)
            {
                LengthScale = (float)ClientSize.Height / (m_shown.Max(i => i.Bounds.Bottom) + 10);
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
        /// It shows them anew whenever the configuration's elements or blocks change.
        /// </summary>
        public void ShowWorkingViews(ISystemConfiguration configuration, IEnumerable<IArrangement> workingViews)
        {
            Follow(false);
            m_configuration = configuration;
            m_workingViews = workingViews;
            Follow(true);
            Fill();
        }

        private void Follow(bool follow)
        {
            if (m_configuration != null && follow)
            {
                m_configuration.ConfigurationElementsChanged += OnConfigurationChanged;
                m_configuration.BlockChanged += OnConfigurationChanged;
            }
            else if (m_configuration != null)
            {
                m_configuration.ConfigurationElementsChanged -= OnConfigurationChanged;
                m_configuration.BlockChanged -= OnConfigurationChanged;
            }
        }

        private void OnConfigurationChanged(object sender, EventArgs e)
        {
            RunOnUi(Fill);
        }

        private void OnSelectionChanged(IReadSet<object> selection, ReadSetChangedEventArgs<object> e)
        {
            RunOnUi(Invalidate);
        }

        /// <summary>
        /// Fills the columns; each block is a box under the last one of its column, its name on top and a row for each
        /// pin below, pins on the left side in the left half, pins on the right side in the right half.
        /// </summary>
        private void Fill()
        {
            m_columns.Clear();
            m_shown.Clear();
            Invalidate();
            if (m_configuration == null || m_workingViews == null)
            {
                return;
            }
            ISystemConfiguration configuration = m_configuration;
            Dictionary<IPort, Item> pins = new Dictionary<IPort, Item>();
            int[] tops = { 10, 10, 10 };
            for (int i = 0; i < 3; i++)
            {
                m_columns.Add(new List<IColumnSchematicItem<T>>());
            }
            foreach (IBlock block in m_workingViews.SelectMany(v => v.Elements).OfType<IBlock>().Distinct())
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
                    pins[port] = new Item(ItemKind.Pin, (T)(object)port, port.Name) { IsIn = right != leftToRight, OnRight = right };
                    sides[right ? 1 : 0].Add(pins[port]);
                }
                item.Left.SetTopNodes(sides[0]);
                item.Right.SetTopNodes(sides[1]);
                m_columns[column].Add(item);
                item.Bounds = new Rectangle(column * ColumnWidth + 10, tops[column], ColumnWidth - 20, TitleHeight + PinHeight * Math.Max(sides[0].Count, sides[1].Count));
                tops[column] = item.Bounds.Bottom + 20;
                m_shown.Add(item);
                for (int side = 0; side < 2; side++)
                {
                    for (int i = 0; i < sides[side].Count; i++)
                    {
                        Item pin = (Item)sides[side][i];
                        pin.Bounds = new Rectangle(item.Bounds.X + side * item.Bounds.Width / 2, item.Bounds.Y + TitleHeight + i * PinHeight, item.Bounds.Width / 2, PinHeight);
                        m_shown.Add(pin);
                    }
                }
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

            /// <summary>Pins: shown on the right side of their block.</summary>
            public bool OnRight { get; set; }

            /// <summary>Where it is shown, at natural scale.</summary>
            public Rectangle Bounds { get; set; }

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

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Item item = m_shown.LastOrDefault(i => Scaled(i.Bounds).Contains(e.Location));
            Set<object> selection = DataModel.DefaultSelection;
            if (item == null || (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right))
            {
                return;
            }
            if (e.Button == MouseButtons.Left && (ModifierKeys & Keys.Control) != 0)
            {
                if (selection.IsIn(item.CoreObject))
                {
                    selection.Remove(item.CoreObject);
                }
                else
                {
                    selection.Add(item.CoreObject);
                }
            }
            else if (e.Button == MouseButtons.Left || !selection.IsIn(item.CoreObject))
            {
                selection.BeginTransaction(false);
                selection.Clear();
                selection.Add(item.CoreObject);
                selection.EndTransaction();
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

        /// <summary>Draws the blocks as named boxes with their pins, selected ones highlighted, and the connections, at the current scales.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (Item item in m_shown)
            {
                Rectangle box = Scaled(item.Bounds);
                bool selected = DataModel.DefaultSelection.IsIn(item.CoreObject);
                if (selected)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, box);
                }
                if (item.Kind == ItemKind.Block)
                {
                    e.Graphics.DrawRectangle(Pens.Black, box);
                    box.Height = Math.Min(box.Height, (int)(TitleHeight * m_lengthScale));
                }
                else
                {
                    e.Graphics.FillRectangle(Brushes.Black, (item.OnRight ? box.Right : box.Left) - 3, box.Top + box.Height / 2 - 3, 6, 6);
                    box.Inflate(-5, 0);
                }
                TextRenderer.DrawText(e.Graphics, item.ToString(), Font, box, selected ? SystemColors.HighlightText : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis
                    | (item.Kind == ItemKind.Block ? TextFormatFlags.HorizontalCenter : item.OnRight ? TextFormatFlags.Right : TextFormatFlags.Left));
            }
            foreach (Item connection in m_shown.SelectMany(i => i.Links).Distinct().Cast<Item>())
            {
                Point[] ends = connection.Links.Cast<Item>().Select(p => new { p.OnRight, Box = Scaled(p.Bounds) })
                    .Select(p => new Point(p.OnRight ? p.Box.Right : p.Box.Left, p.Box.Top + p.Box.Height / 2)).ToArray();
                e.Graphics.DrawLine(Pens.Black, ends[0], ends[1]);
            }
        }

        private Rectangle Scaled(Rectangle bounds)
        {
            return new Rectangle((int)(bounds.X * m_widthScale), (int)(bounds.Y * m_lengthScale), (int)(bounds.Width * m_widthScale), (int)(bounds.Height * m_lengthScale));
        }

        private void RunOnUi(Action action)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Follow(false);
                DataModel.DefaultSelection.Changed -= OnSelectionChanged;
            }
            base.Dispose(disposing);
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
