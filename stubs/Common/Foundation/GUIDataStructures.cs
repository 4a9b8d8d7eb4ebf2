// Stand-in for torneTec.Common.Foundation.GUIDataStructures (+ .CopyPasteHelper, .Misc, .Menus), .GUIInterfaces and
// .GUIBaseClasses (the maker's GUI foundation library): copy/paste of objects, data attached to controls, menu items,
// view controller event arguments.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;

namespace torneTec.Common.Foundation.GUIDataStructures
{
    /// <summary>Copy/paste of object selections inside the program (the objects are live, not serializable).</summary>
    public static class CopyPaste
    {
        private static List<object> s_data;

        public static void AddDataToClipboard(Set<object> set)
        {
            s_data = new List<object>(set);
        }

        /// <summary>A copy of the objects last put on the clipboard, null if none.</summary>
        public static object GetDataFromClipboard()
        {
            return s_data == null ? null : new List<object>(s_data);
        }
    }
}

namespace torneTec.Common.Foundation.GUIDataStructures.CopyPasteHelper
{
    public static class CopyPasteHelper
    {
        // The maker's library registers its clipboard formats here; the stand-in's clipboard (CopyPaste) needs none.
        public static void InitCopyPasteDefault()
        {
        }
    }
}

namespace torneTec.Common.Foundation.GUIDataStructures.Misc
{
    /// <summary>Named data attached to a control (or any object) for as long as it lives.</summary>
    public static class AdditionalControlData
    {
        private static readonly ConditionalWeakTable<object, Dictionary<string, object>> s_data =
            new ConditionalWeakTable<object, Dictionary<string, object>>();

        public static object GetAdditionalData(object control, string name)
        {
            Dictionary<string, object> data;
            object value;
            if (control != null && s_data.TryGetValue(control, out data) && data.TryGetValue(name, out value))
            {
                return value;
            }
            return null;
        }

        public static void SetAdditionalData(object control, string name, object value)
        {
            s_data.GetOrCreateValue(control)[name] = value;
        }
    }
}

namespace torneTec.Common.Foundation.GUIDataStructures.Menus
{
    /// <summary>A menu item; handlers of DropDownItemsFunctor fill its sub-menu each time it opens.</summary>
    public class GeneralMenuItem : ToolStripMenuItem
    {
        private VoidFunctor<GeneralMenuItem> m_dropDownItemsFunctor;

        // text: a resource key of the plug-in's menu texts, or the text itself; name and dynEnv place the item in the
        // maker's menu configuration, which is not rebuilt.
        public GeneralMenuItem(string text, string name, string dynEnv)
            : base(torneTec.ConfigurationDesk.HCSAccess.ChangeData.SystemConfigurationChangerMenuItems.Text(text))
        {
            DropDownOpening += FillDropDown;
        }

        public event VoidFunctor<GeneralMenuItem> DropDownItemsFunctor
        {
            add
            {
                m_dropDownItemsFunctor += value;
                AddPlaceholderIfEmpty();
            }
            remove
            {
                m_dropDownItemsFunctor -= value;
            }
        }

        private void FillDropDown(object sender, EventArgs e)
        {
            if (m_dropDownItemsFunctor != null)
            {
                DropDownItems.Clear();
                m_dropDownItemsFunctor(this);
                AddPlaceholderIfEmpty();
            }
        }

        // A sub-menu opens only when it has items.
        private void AddPlaceholderIfEmpty()
        {
            if (DropDownItems.Count == 0)
            {
                DropDownItems.Add(new ToolStripMenuItem("(empty)") { Enabled = false });
            }
        }
    }

    public static class MenuHelper
    {
        /// <summary>Appends the item to a menu: a ToolStrip (e.g. ContextMenuStrip), a menu item's sub-menu or an item collection.</summary>
        public static void AddMenuItem(object menu, GeneralMenuItem item)
        {
            ToolStrip strip = menu as ToolStrip;
            ToolStripDropDownItem parent = menu as ToolStripDropDownItem;
            ToolStripItemCollection items = menu as ToolStripItemCollection;
            if (strip != null)
            {
                strip.Items.Add(item);
            }
            else if (parent != null)
            {
                parent.DropDownItems.Add(item);
            }
            else if (items != null)
            {
                items.Add(item);
            }
            else
            {
                throw new ArgumentException("not a menu: " + menu, "menu");
            }
        }
    }
}

namespace torneTec.Common.Foundation.GUIInterfaces
{
    /// <summary>Arguments of a view controller functor: the control event (KeyEventArgs, MouseEventArgs, DragEventArgs ...) behind it.</summary>
    public class ViewControllerEventArgs : EventArgs
    {
        public ViewControllerEventArgs(object originalEventArgs)
        {
            OriginalEventArgs = originalEventArgs;
        }

        public object OriginalEventArgs { get; protected set; }
    }

    public interface ISelectionProvider<T>
    {
        IReadSet<T> SelectionReadSet { get; }
    }

    /// <summary>Tool tip of a view element (a view controller may answer null: no tool tip).</summary>
    public interface IToolTipInfo
    {
    }
}

namespace torneTec.Common.Foundation.GUIBaseClasses
{
    // Imported by the plug-in, nothing of it is used.
    internal static class NamespaceMarker
    {
    }
}
