// Stand-in for torneTec.Common.ColumnSchematic (the maker's schematic renderer, not rebuilt): a plain control that keeps
// the layout and zoom state the plug-in reads and changes. It holds no columns, blocks, pins or connections.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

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
            throw m_schematic.NotAnItem(pin);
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

        /// <summary>Scales the length so that the highest column fits the window height.</summary>
        public void FitToLengthNow()
        {
            int blocks = 0;
            foreach (List<IColumnSchematicItem<T>> column in m_columns)
            {
                blocks = Math.Max(blocks, column.Count);
            }
            if (blocks > 0 && ClientSize.Height > 0)
            {
                LengthScale = (float)ClientSize.Height / (blocks * BlockHeight);
            }
        }

        /// <summary>Scales the width so that all columns fit the window width.</summary>
        public void FitToWindowNow()
        {
            if (m_columns.Count > 0 && ClientSize.Width > 0)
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
            throw NotAnItem(block);
        }

        public IForest<IColumnSchematicItem<T>> RightPinsOfBlock(IColumnSchematicItem<T> block)
        {
            throw NotAnItem(block);
        }

        public IEnumerable<IColumnSchematicItem<T>> ConnectionsOfPin(IColumnSchematicItem<T> pin)
        {
            throw NotAnItem(pin);
        }

        public IEnumerable<IColumnSchematicItem<T>> PinsOfConnection(IColumnSchematicItem<T> connection)
        {
            throw NotAnItem(connection);
        }

        internal Exception NotAnItem(IColumnSchematicItem<T> item)
        {
            return new ArgumentException("not an item of this schematic: " + item);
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
