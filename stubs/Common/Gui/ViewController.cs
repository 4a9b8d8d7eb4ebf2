// Stand-in for torneTec.Common.Foundation.GUIDataStructures.ViewController (the maker's view controllers): holders of the
// functors a tree view calls on mouse, key and drag events, and the default drag-and-drop and key behaviour.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.GUIInterfaces;
using torneTec.Common.TreeView;

namespace torneTec.Common.Foundation.GUIDataStructures.ViewController
{
    public class SimpleViewControllerEventArgs : ViewControllerEventArgs
    {
        public SimpleViewControllerEventArgs()
            : base(null)
        {
        }

        public void SetOriginalEventArgs(KeyEventArgs keyEventArgs)
        {
            OriginalEventArgs = keyEventArgs;
        }
    }

    public class SimpleViewController : IDisposable
    {
        public VoidFunctor<object, ViewControllerEventArgs> ClickFunctor { get; set; }

        public VoidFunctor<object, ViewControllerEventArgs> DoubleClickFunctor { get; set; }

        public Functor<object, ViewControllerEventArgs, ContextMenuStrip> ContextMenuFunctor { get; set; }

        public Functor<object, ViewControllerEventArgs, IToolTipInfo> ToolTipFunctor { get; set; }

        public ContextMenuStrip ContextMenu(object sender, ViewControllerEventArgs eA)
        {
            return ContextMenuFunctor == null ? null : ContextMenuFunctor(sender, eA);
        }

        public void Dispose()
        {
            ClickFunctor = null;
            DoubleClickFunctor = null;
            ContextMenuFunctor = null;
            ToolTipFunctor = null;
        }
    }

    public class SimpleViewControllerKey : IDisposable
    {
        public VoidFunctor<object, ViewControllerEventArgs> KeyDownFunctor { get; set; }

        public VoidFunctor<object, ViewControllerEventArgs> KeyPressFunctor { get; set; }

        public VoidFunctor<object, ViewControllerEventArgs> KeyUpFunctor { get; set; }

        public void KeyDown(object sender, ViewControllerEventArgs eA)
        {
            KeyDownFunctor?.Invoke(sender, eA);
        }

        public void Dispose()
        {
            KeyDownFunctor = null;
            KeyPressFunctor = null;
            KeyUpFunctor = null;
        }
    }

    public class SimpleViewControllerMouse : IDisposable
    {
        public VoidFunctor<object, ViewControllerEventArgs> MouseDownFunctor { get; set; }

        public VoidFunctor<object, ViewControllerEventArgs> MouseMoveFunctor { get; set; }

        public VoidFunctor<object, ViewControllerEventArgs> MouseUpFunctor { get; set; }

        public void Dispose()
        {
            MouseDownFunctor = null;
            MouseMoveFunctor = null;
            MouseUpFunctor = null;
        }
    }

    public class SimpleViewControllerDragDrop : IDisposable
    {
        public VoidFunctor<object, ViewControllerEventArgs> StartDragFunctor { get; set; }

        public VoidFunctor<object, ViewControllerEventArgs> DragEnterFunctor { get; set; }

        public VoidFunctor<object, ViewControllerEventArgs> DragOverFunctor { get; set; }

        public VoidFunctor<object, ViewControllerEventArgs> DragLeaveFunctor { get; set; }

        public VoidFunctor<object, ViewControllerEventArgs> DragDropFunctor { get; set; }

        public VoidFunctor<object, ViewControllerEventArgs> GiveFeedbackDragFunctor { get; set; }

        public VoidFunctor<object, ViewControllerEventArgs> QueryContinueDragFunctor { get; set; }

        public void Dispose()
        {
            StartDragFunctor = null;
            DragEnterFunctor = null;
            DragOverFunctor = null;
            DragLeaveFunctor = null;
            DragDropFunctor = null;
            GiveFeedbackDragFunctor = null;
            QueryContinueDragFunctor = null;
        }
    }

    /// <summary>Key handling left to the tree itself: the event is marked as not handled.</summary>
    public static class DefaultViewControllerKey<T>
    {
        public static void DefaultKeyDownEventHandler(object sender, ViewControllerEventArgs eA, string context)
        {
            KeyEventArgs e = eA == null ? null : eA.OriginalEventArgs as KeyEventArgs;
            if (e != null)
            {
                e.Handled = false;
            }
        }

        public static void DefaultKeyPressEventHandler(object sender, ViewControllerEventArgs eA, string context)
        {
            KeyPressEventArgs e = eA == null ? null : eA.OriginalEventArgs as KeyPressEventArgs;
            if (e != null)
            {
                e.Handled = false;
            }
        }

        public static void DefaultKeyUpEventHandler(object sender, ViewControllerEventArgs eA, string context)
        {
            DefaultKeyDownEventHandler(sender, eA, context);
        }
    }

    /// <summary>Drags the selection of a tree view; a drop hands the node under the mouse and the dragged objects to the installed handler.</summary>
    public class DefaultViewControllerDragDrop<T>
    {
        private const string DataFormat = "torneTec.Common.TreeView.DraggedObjects";
        private VoidFunctor<T, object> m_dropOn;

        public void StartDrag(object sender, ViewControllerEventArgs eA)
        {
            ISelectionProvider<T> provider = sender as ISelectionProvider<T>;
            Control control = sender as Control;
            if (provider == null || control == null || provider.SelectionReadSet == null || provider.SelectionReadSet.Count == 0)
            {
                return;
            }
            List<object> dragged = new List<object>();
            foreach (T item in provider.SelectionReadSet)
            {
                dragged.Add(item);
            }
            control.DoDragDrop(new DataObject(DataFormat, dragged), DragDropEffects.Copy | DragDropEffects.Move);
        }

        public void DragEnter(object sender, ViewControllerEventArgs eA)
        {
            DragEventArgs e = eA.OriginalEventArgs as DragEventArgs;
            if (e != null)
            {
                e.Effect = m_dropOn != null && e.Data.GetDataPresent(DataFormat) ? DragDropEffects.Copy : DragDropEffects.None;
            }
        }

        public void DragLeave(object sender, ViewControllerEventArgs eA)
        {
        }

        public void DragDrop(object sender, ViewControllerEventArgs eA)
        {
            DragEventArgs e = eA.OriginalEventArgs as DragEventArgs;
            TreeView<T> tree = sender as TreeView<T>;
            if (e == null || tree == null || m_dropOn == null || !e.Data.GetDataPresent(DataFormat))
            {
                return;
            }
            T target;
            if (tree.ValueAt(new Point(e.X, e.Y), out target))
            {
                m_dropOn(target, e.Data.GetData(DataFormat));
            }
        }

        public void GiveFeedbackDrag(object sender, ViewControllerEventArgs eA)
        {
            GiveFeedbackEventArgs e = eA.OriginalEventArgs as GiveFeedbackEventArgs;
            if (e != null)
            {
                e.UseDefaultCursors = true;
            }
        }

        public void QueryContinueDrag(object sender, ViewControllerEventArgs eA)
        {
            QueryContinueDragEventArgs e = eA.OriginalEventArgs as QueryContinueDragEventArgs;
            if (e != null && e.EscapePressed)
            {
                e.Action = DragAction.Cancel;
            }
        }

        public class DragDropOnNode
        {
            private VoidFunctor<T, object> m_dropOnFunctor;

            public void Install(DefaultViewControllerDragDrop<T> dragDrop)
            {
                dragDrop.m_dropOn = (target, data) => m_dropOnFunctor?.Invoke(target, data);
            }

            public void SetDropOnFunctor(VoidFunctor<T, object> functor)
            {
                m_dropOnFunctor = functor;
            }
        }
    }
}
