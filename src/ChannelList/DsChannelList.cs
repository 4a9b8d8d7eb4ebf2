/*
 * Shows, in a details list, one checkable row per channel of the first block of each tree item it
 * is given, with the check mark taken from the channel's IsUsed flag. ShowChannels only stores the
 * items and invalidates; the rows are rebuilt in OnPaint, so several calls before the next paint
 * lead to one rebuild with the latest items. RefreshChannels replays the last stored items, and
 * when nothing produces a row the list shows a single placeholder row. Other handlers replace the
 * hardware browser's selection through change-set transactions. Column layout is restored from a
 * config file under the application settings path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using torneTec.Common.Foundation.BasicDataStructures;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.GUIBaseClasses;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.Common.Configuration;
using torneTec.Common.Foundation.GUIInterfaces;
using torneTec.Common.PropertyRepresentation;
using torneTec.Common.TreeView;
using torneTec.ConfigurationDesk.HCSAccess.DataModelAccess;
using torneTec.ConfigurationDesk.HCSAccess.Property;
using torneTec.ConfigurationDesk.HCSProvider;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages;
using torneTec.ConfigurationDesk.ConfigurationManagerViews.Datastructure;




namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.ChannelList
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DsChannelList : BaseWindow
    {

        /// <summary>
        /// Created in InitializeComponent and exposed as Listview; Dispose sets it to null, so
        /// Listview returns null afterwards.
        /// </summary>
        private DSChannelListView channelListView;
        private DsConfigurationController configController;
        /// <summary>
        /// Makes Dispose release the child list view only on its first call.
        /// </summary>
        private bool m_bdisposed = false;
        /// <summary>
        /// Items waiting to be rendered at the next paint; OnPaint clears it before rendering, so
        /// one ShowChannels call causes one rebuild.
        /// </summary>
        private Object[] newContents;
        /// <summary>
        /// Last items passed to ShowChannels, kept so RefreshChannels can rebuild the same list;
        /// unlike newContents it is never cleared.
        /// </summary>
        private Object[] shownContents;


        /// <summary>
        /// The controller must be stored before InitializeComponent, because the list view is built
        /// from it and the resource lookups below read its Language.
        /// </summary>
        public DsChannelList(DsConfigurationController cfgController)
        {
            this.configController = cfgController;
            this.InitializeComponent();
            //Add columns to the Listview
            this.Listview.Columns.Add(torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.ResourceManager.GetString("Selected", configController.Language), 21);
            // Column order must match the sub-items built in ShowChannelsInternal: empty item text
            // under the check box column, then name, description, slot, layer and unit.
            this.Listview.Columns.Add(torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.ResourceManager.GetString("Channel_Name", configController.Language), 250);
            this.Listview.Columns.Add(torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.ResourceManager.GetString("Description", configController.Language), 250);
            this.Listview.Columns.Add(torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.ResourceManager.GetString("Slot", configController.Language), 50);
            this.Listview.Columns.Add(torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.ResourceManager.GetString("Layer", configController.Language), 50);
            this.Listview.Columns.Add(torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.ResourceManager.GetString("Unit", configController.Language), 50);

            // Sized from the column count, so it must come after all six Add calls.
            Listview.ArrayOfPosition = new int[Listview.Columns.Count];
            //Set a entry to the Listview
            ListViewItem lv = new ListViewItem("");
            // The placeholder text goes into the second column because the first column is only 21
            // pixels wide and its item text is empty.
            lv.SubItems.Add(torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.ResourceManager.GetString("Empty_Listview", configController.Language));
            this.Listview.Items.Add(lv);

            for (int i = 0; i < this.Listview.Columns.Count; i++)
            {
                // Each column's Tag holds its SortOrder, and every column starts at None.
                this.Listview.Columns[i].Tag = SortOrder.None;
            }

            // When no environment accessor is found the path is empty, and the file name below
            // then starts with a backslash, which makes it relative to the root of the current
            // drive.
            string ConfigPath = GetConfigFilePath();
            Listview.CONFIGPATH = ConfigPath + @"\ConfigurationDesk.ChannelList.config";
            // Saved column data is restored only when the file exists; otherwise the widths set
            // above stay.
            if (System.IO.File.Exists(Listview.CONFIGPATH))
            {
                Listview.RestoreColumnData();
            }
        }

        /// <summary>
        /// Overload that takes the rectangle as a pointer, so IntPtr.Zero covers the whole client
        /// area.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern bool InvalidateRect(IntPtr hWnd, IntPtr lpRect, bool bErase);

        [DllImport("user32.dll")]
        public static extern bool InvalidateRect(IntPtr hWnd, ref Rectangle lpRect, bool bErase);

        /// <summary>
        /// Looks up the service by the GUID of the IEnvironmentAccessor interface type. Returns its
        /// application settings path, or an empty string when no service is registered or the
        /// service does not implement that interface.
        /// </summary>
        public string GetConfigFilePath()
        {
            // acquire service provider to find env accessor
            torneTec.Common.ServiceProvider.ServiceProvider serviceProvider = new torneTec.Common.ServiceProvider.ServiceProvider();
            IEnvironmentAccessor environmentAccessor = null;
            object service = serviceProvider.GetService(typeof(IEnvironmentAccessor).GUID);
            if (service != null)
            {
                environmentAccessor = service as IEnvironmentAccessor;
                if (environmentAccessor != null)
                {
                    return environmentAccessor.ApplicationSettingsPath;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The list view is created first because Listview only returns the field. Layout is
        /// suspended twice and resumed twice, so the counts balance.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            this.channelListView = new DSChannelListView(configController);
            this.SuspendLayout();
            this.SuspendLayout();
            //DSChannelListView- Control
            // 
            Listview.Dock = System.Windows.Forms.DockStyle.Fill;
            Listview.Location = new System.Drawing.Point(0, 0);
            Listview.Name = "dsChannelListView";
            Listview.AccessibleName = this.Listview.Name;
            Listview.HeaderStyle = ColumnHeaderStyle.Clickable;
            Listview.FullRowSelect = true;
            Listview.AllowColumnReorder = true;
            Listview.Scrollable = true;
            Listview.View = View.Details;
            Listview.TabIndex = 0;
            Listview.ForeColor = SystemColors.WindowText;
            Listview.HideSelection = false;

            //Add the Listview to the Form
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(Listview);

            //Set Name  and Title of the Form
            this.Name = "Listview";
            this.Text = "Listview";

            this.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        // Event handler which listens to the treeView
        public void HWTreeChangedEventHandler(Object sender, TreesChangedEventArgs e)
        {

            // Only PSSC applications react. The hardware browser selection is replaced by the
            // first hardware tree root, or by a bare object when no root exists.
            if (Controller.ApplicationType == (int)DsConfigurationController.AppType.PSSC)
            {
                ISystemConfigurationComponent hardware = Controller.SystemConfiguration.GetComponent(ComponentType.Hardware);
                IChangeSet<object> selectionchange = Controller.WindowManager.HWResourceBrowser.TreeView.SelectionChangeSet;
                if (hardware.TreeRoots.Count > 0)
                {
                    selectionchange.BeginTransaction(false);
                    // Clear comes before Add, so the selection is replaced rather than extended.
                    selectionchange.Clear();
                    selectionchange.Add(hardware.TreeRoots[0]);
                    selectionchange.EndTransaction();
                }
                else
                {
                    selectionchange.BeginTransaction(false);
                    selectionchange.Clear();
                    // A bare object is not an ITreeItem, so it yields no channel rows if it
                    // reaches ShowChannels and the placeholder row is shown instead.
                    selectionchange.Add(new Object());
                    selectionchange.EndTransaction();
                }
            }
        }

        /// <summary>
        /// The pending items are taken and the field is cleared before rebuilding, so a repaint
        /// caused by the rebuild itself does not rebuild again.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (newContents != null)
            {
                Object[] contents = newContents;
                newContents = null;
                ShowChannelsInternal(contents);
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Calling this with items A and then B before the next paint renders only B.
        /// </summary>
        public void ShowChannels(Object[] TreeItemList)
        {
            newContents = TreeItemList;
            shownContents = TreeItemList;
            this.Invalidate();
        }

        /// <summary> Shows the channels of the items shown last again, as they are now. </summary>
        public void RefreshChannels()
        {
            // If ShowChannels was never called, shownContents is null and the list shows the
            // placeholder row.
            ShowChannels(shownContents);
        }

        /// <summary>
        /// For each ITreeItem with at least one existing block, wraps the first block in a Module
        /// and refreshes it and each of its channels. It then adds one row per channel whose
        /// sub-block is an IChannel. Channel_Empty starts true and the first added row clears it,
        /// so a run that adds no rows ends with the placeholder row.
        /// </summary>
        private void ShowChannelsInternal(Object[] TreeItemList)
        {
            // Blue text marks the filtered view that lists used channels only.
            if(Controller.FilterSelectedChannels == false)
            {
                Listview.ForeColor = SystemColors.WindowText;
            }
            else
            {
                Listview.ForeColor = Color.Blue;
            }

            this.Listview.Items.Clear();
            this.Listview.SelectedItems.Clear();
            this.Listview.Channel_Empty = true;
            if (TreeItemList != null)
            {
                if (TreeItemList.Length != 0)
                {
                    // Check boxes and grid lines are switched on here and switched off again by
                    // EmptyListview.
                    this.Listview.CheckBoxes = true;
                    this.Listview.GridLines = true;
                    //Get the SubItem
                    for (int l = 0; l < TreeItemList.Length; l++)
                    {
                        ITreeItem tI = TreeItemList[l] as ITreeItem;

                        if (tI != null && tI.ExistingBlocks != null && tI.ExistingBlocks.Count > 0)
                        {
                            IBlock block = (IBlock)tI.ExistingBlocks[0];
                            if (block != null)
                            {
                                Module module = new torneTec.ConfigurationDesk.ConfigurationManagerViews.Datastructure.Module(block, Controller);
                                if (module != null)
                                {
                                    module.Refresh(true);
                                    if (module.Channels.Count > 0)
                                    {
                                        foreach (Channel chan in module.Channels)
                                        {
                                            chan.Refresh(true);


                                            ListViewItem lvi = new System.Windows.Forms.ListViewItem();
                                            // The row Tag keeps the tree item, while the sub-items
                                            // set below keep the channel's sub-block.
                                            lvi.Tag = tI;
                                            try
                                            {
                                                IChannel sblock = chan.SubBlock as IChannel;
                                                if (sblock == null)
                                                {
                                                    // A channel whose sub-block is not an IChannel gets
                                                    // no row.
                                                    continue;
                                                }

                                                bool isUsed = sblock.IsUsed;


                                                if (isUsed)
                                                {
                                                    lvi.Checked = true;
                                                }
                                                else
                                                {
                                                    lvi.Checked = false;
                                                }

                                                // The description cell joins the parent module name
                                                // and the channel description; for example, module
                                                // "M1" and description "Input" give "M1, Input". A
                                                // channel without a parent module throws here, the
                                                // catch below reports it, and that channel is
                                                // skipped.
                                                lvi.SubItems.AddRange(new string[] { chan.Name, chan.ParentNode.Name + ", " + chan.Description, module.Slot, module.Layer, chan.Unit });
                                                // Starts at 1 because sub-item 0 is the row's own
                                                // text, so indices 1 to 5 receive the sub-block.
                                                for (int i = 1; i < lvi.SubItems.Count; i++)
                                                {
                                                    lvi.SubItems[i].Tag = chan.SubBlock;

                                                }

                                                // CheckChanged is held false while the row, whose
                                                // Checked state is already set, is added, and is set
                                                // true again afterwards.
                                                Listview.CheckChanged = false;

                                                // With filtering off every channel is listed; with
                                                // filtering on only channels with IsUsed set are
                                                // listed.
                                                if (Controller.FilterSelectedChannels == false || isUsed)
                                                {
                                                    // Bit value 2 of the module block's state turns the
                                                    // row red; for example, state 6 has that bit set and
                                                    // state 5 does not.
                                                    if (((int)module.Block.BlockState & 2) != 0)
                                                    {
                                                        lvi.ForeColor = System.Drawing.Color.Red;

                                                    }

                                                    this.Listview.Items.Add(lvi);

                                                    Listview.Channel_Empty = false;

                                                }
                                                Listview.CheckChanged = true;
                                            }
                                            catch (NullReferenceException ne)  //Sometimes the item is null- Catch this event!
                                            {
                                                // The exception message is followed by a localized
                                                // text and submitted to the message wrapper, and the
                                                // loop continues with the next channel.
                                                ExceptionError nm = new ExceptionError(ne.Message + torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.ResourceManager.GetString("ShowChannelErr", configController.Language));
                                                Controller.messageWrapper.Submit(nm);
                                            }
                                        }
                                    }
                                }


                            }

                        }

                    }
                    // Items were given but no row was added, for example because filtering removed
                    // every unused channel.
                    if (Listview.Channel_Empty)
                    {
                        EmptyListview();
                    }
                }
                else //if there are no channels 
                {
                    EmptyListview();
                }

            }
            else  //If there are no channels
            {
                EmptyListview();
            }
        }

         /// <summary>
         /// Puts the list into its placeholder state: one row with empty first-column text and the
         /// localized empty text in the second column, check boxes and grid lines off, and a null
         /// Tag so the row maps to no tree item.
         /// </summary>
         void EmptyListview()
        {
            this.Listview.Items.Clear();
            this.Listview.CheckBoxes = false;
            this.Listview.GridLines = false;
            ListViewItem lv = new ListViewItem();
            lv.Tag = null;
            lv.SubItems.Add(torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.ResourceManager.GetString("Empty_Listview", configController.Language));
            this.Listview.Items.Add(lv);
        }

        /// <summary>
        /// Does nothing when no hardware browser exists. With nothing selected it selects the first
        /// hardware root, if there is one; otherwise it narrows the selection to the first selected
        /// item.
        /// </summary>
        public void ShowSelectedChannelsOnly()
        {
            if (Controller.WindowManager.HWResourceBrowser != null)
            {
                TreeView<object> hardwarebrowsertree = Controller.WindowManager.HWResourceBrowser.TreeView;

                IReadSet<object> selectionList = hardwarebrowsertree.SelectionReadSet;
                IChangeSet<object> selectionChange = hardwarebrowsertree.SelectionChangeSet;
                if (selectionList.Count == 0)
                {
                    ISystemConfigurationComponent hardware = Controller.SystemConfiguration.GetComponent(ComponentType.Hardware);
                    if (hardware.TreeRoots.Count > 0)
                    {
                        selectionChange.BeginTransaction(false);
                        selectionChange.Clear();
                        selectionChange.Add(hardware.TreeRoots[0]);
                        selectionChange.EndTransaction();
                    }
                }
                else
                {
                    ITreeItem tI = null;
                    IEnumerator<object> t_enum = selectionList.GetEnumerator();

                    if (t_enum.MoveNext())
                    {
                        try
                        {
                            // If the first selected object is not an ITreeItem, the cast throws
                            // and the empty catch leaves the selection unchanged.
                            tI = (ITreeItem)t_enum.Current;

                            WrapTypelessEnumerable<object>.Create(new OneValueEnumerable<object>(tI));

                            selectionChange.BeginTransaction(false);
                            selectionChange.Clear();
                            selectionChange.Add(tI);
                            selectionChange.EndTransaction();

                        }
                        catch (InvalidCastException)
                        {
                        }

                    }

                }
            }
        }

        public DSChannelListView Listview
        {
            get
            {
                return channelListView;
            }
        }

        public DsConfigurationController Controller
        {
            get
            {
                return configController;
            }
        }




        /// <summary>
        /// The child list view is disposed only on the first call and only from Dispose(true); the
        /// field is cleared in either case, and base.Dispose runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!m_bdisposed)
            {
                if (disposing)
                {
                    if (channelListView != null)
                        channelListView.Dispose();
                }
                channelListView = null;

            }
            base.Dispose(disposing);
            m_bdisposed = true;
        }

        /// <summary>
        /// Width is left plus right and height is top plus bottom; for example, 0, 0, 400, 300
        /// gives 400 by 300 for both this window and the list view.
        /// </summary>
        public override void OnSizeChanged(int left, int top, int right, int bottom)
        {
            this.Size = new System.Drawing.Size(left + right, top + bottom);
            channelListView.Size = new System.Drawing.Size(left + right, top + bottom);
        }


        /// <summary>
        /// Converts edge coordinates to a rectangle; for example, 10, 20, 110, 70 gives a 100 by 50
        /// area at (10, 20). That area is invalidated together with the child controls.
        /// </summary>
        public override void OnEraseBackground(int left, int top, int right, int bottom)
        {
            Rectangle invalidRect = new Rectangle(left, top, right - left, bottom - top);
            this.Invalidate(invalidRect, true);
        }


        /// <summary>
        /// Focus is passed to the list view only when it exists and can take focus.
        /// </summary>
        public override void SetFocus()
        {
            if (this.Listview != null && this.Listview.CanFocus)
                this.Listview.Focus();
        }

    }

}
