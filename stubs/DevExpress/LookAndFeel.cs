// Stand-in for DevExpress.LookAndFeel (the commercial controls' skinning): a style the owning control applies to its border.
using System;

namespace DevExpress.LookAndFeel
{
    /// <summary>
    /// DevExpress's LookAndFeelStyle also has Skin, which this stub lacks.
    /// </summary>
    public enum LookAndFeelStyle
    {
        Flat,
        UltraFlat,
        Style3D,
        Office2003
    }

    public class UserLookAndFeel
    {
        private readonly Action changed;
        private LookAndFeelStyle style = LookAndFeelStyle.Style3D;
        private bool useWindowsXPTheme = true;

        public UserLookAndFeel(Action changed)
        {
            this.changed = changed;
        }

        public LookAndFeelStyle Style
        {
            get { return style; }
            set
            {
                style = value;
                changed?.Invoke();
            }
        }

        public bool UseWindowsXPTheme
        {
            get { return useWindowsXPTheme; }
            set
            {
                useWindowsXPTheme = value;
                changed?.Invoke();
            }
        }
    }
}
