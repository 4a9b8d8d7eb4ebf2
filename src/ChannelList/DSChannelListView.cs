/*
 * Shows channels as checkable rows and writes each check mark straight to the channel's IsUsed
 * flag, then tells the configuration observer about the change. The checkChanged flag stops a
 * check mark from echoing back. While it is false, neither ItemChecked nor BlockChanged acts, so
 * writing IsUsed does not refresh the list, and filling the list does not write to channels.
 * Column layout goes to an XML file at CONFIGPATH: SaveColumnData runs after every column drag or
 * width change, and RestoreColumnData raises the restoring flag so the columns it sets don't save
 * over the file while it is read.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.ChannelList
{
    /// <summary>
    /// The list of the channel list window: one row per channel, checked when the channel is used.
    /// Keeps its column order and widths in CONFIGPATH.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DSChannelListView : ListView
    {
        private DsConfigurationController configController;
        /// <summary>
        /// Indexed by column index and holding that column's DisplayIndex; UpdatePositions rebuilds
        /// it before each save and after each restore, so a value set through ArrayOfPosition lasts
        /// only until then.
        /// </summary>
        private int[] arrayOfPosition;
        private string configPath;
        private bool channelEmpty = true;
        private bool checkChanged = true;
        /// <summary>
        /// Suppresses SaveLayoutChange while RestoreColumnData sets widths and positions, so layout
        /// events raised by the restore don't rewrite the file half-read.
        /// </summary>
        private bool restoring = false;

        public DSChannelListView(DsConfigurationController configController)
        {
            this.configController = configController;
            this.ItemChecked += new ItemCheckedEventHandler(DSChannelListView_ItemChecked);
            this.ColumnClick += new ColumnClickEventHandler(DSChannelListView_ColumnClick);
            // ColumnReordered is raised before the new DisplayIndex values take effect (its
            // arguments can cancel the move), so the save is posted with BeginInvoke to run after
            // the reorder; a width is already final when ColumnWidthChanged comes.
            this.ColumnReordered += delegate { this.BeginInvoke((MethodInvoker)this.SaveLayoutChange); };
            this.ColumnWidthChanged += delegate { this.SaveLayoutChange(); };
        }

        /// <summary> Display position of each column. </summary>
        public int[] ArrayOfPosition
        {
            get { return arrayOfPosition; }
            set { arrayOfPosition = value; }
        }

        /// <summary> File holding the column layout. </summary>
        public string CONFIGPATH
        {
            get { return configPath; }
            set { configPath = value; }
        }

        /// <summary> True while no channel row is shown. </summary>
        public bool Channel_Empty
        {
            get { return channelEmpty; }
            set { channelEmpty = value; }
        }

        /// <summary> False while the list is filled: check marks are then not written to the channels. </summary>
        public bool CheckChanged
        {
            get { return checkChanged; }
            set { checkChanged = value; }
        }

        /// <summary> Reads the column order and widths from CONFIGPATH. </summary>
        public void RestoreColumnData()
        {
            XmlDocument doc = new XmlDocument();
            // Nothing is caught here: a missing file, bad XML, or an attribute that is absent
            // (GetAttribute gives "" and int.Parse throws FormatException) reaches the caller.
            using (Stream file = File.OpenRead(configPath))
                doc.Load(file);
            restoring = true;
            try
            {
                foreach (XmlElement column in doc.DocumentElement.SelectNodes("Column"))
                {
                    int index = int.Parse(column.GetAttribute("Index"));
                    // Entries for columns this list doesn't have are skipped, so a file written
                    // with more columns is applied only in part.
                    if (index < 0 || index >= this.Columns.Count)
                        continue;
                    this.Columns[index].Width = int.Parse(column.GetAttribute("Width"));
                    this.Columns[index].DisplayIndex = int.Parse(column.GetAttribute("Position"));
                }
            }
            finally
            {
                // In finally, so a parse failure does not leave autosaving switched off.
                restoring = false;
            }
            // Reads positions back from the columns, so the array matches what the list actually
            // applied, not what the file said.
            UpdatePositions();
        }

        /// <summary> Writes the column order and widths to CONFIGPATH. </summary>
        public void SaveColumnData()
        {
            // Refreshes the array first, so its length equals Columns.Count and arrayOfPosition[i]
            // below is in range and current.
            UpdatePositions();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Replaces the whole file, e.g. <Column Index="0" Position="2" Width="120" /> for each
            // column, in index order.
            using (XmlWriter writer = XmlWriter.Create(configPath, settings))
            {
                writer.WriteStartElement("ChannelListColumns");
                for (int i = 0; i < this.Columns.Count; i++)
                {
                    writer.WriteStartElement("Column");
                    writer.WriteAttributeString("Index", i.ToString());
                    writer.WriteAttributeString("Position", arrayOfPosition[i].ToString());
                    writer.WriteAttributeString("Width", this.Columns[i].Width.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary> A block of the configuration changed: the rows of its channels show them as they are now
        /// (a check mark set in the list shows already). </summary>
        public void SystemConfiguration_BlockChanged(object sender, BlockChangedEventArgs e)
        {
            // While checkChanged is false, the change is the one a check mark just wrote to
            // IsUsed, so no refresh is needed.
            if (checkChanged)
                configController.WindowManager.ChannelList.RefreshChannels();
        }

        private void DSChannelListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // The channel sits in the Tag of the second sub-item; rows without one carry no
            // channel.
            if (!checkChanged || e.Item.SubItems.Count < 2)
                return;
            IChannel channel = e.Item.SubItems[1].Tag as IChannel;
            // Writes only on a real difference, so a refresh that sets the check mark to the
            // channel's own state changes nothing.
            if (channel != null && channel.IsUsed != e.Item.Checked)
            {
                // Lowered while IsUsed is set, so the BlockChanged raised by that setter does not
                // refresh the list.
                checkChanged = false;
                channel.IsUsed = e.Item.Checked;
                checkChanged = true;
                if (configController.ConfigurationObserver != null)
                    configController.ConfigurationObserver.ConfigurationModified();
            }
        }

        private void DSChannelListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Toggles: a column tagged Ascending turns Descending; any other tag (None, Descending
            // or none at all) turns Ascending. For example, clicking column 2 twice gives
            // Ascending then Descending; then clicking column 3 gives Ascending, since every other
            // column was reset to None.
            SortOrder order = (this.Columns[e.Column].Tag is SortOrder && (SortOrder)this.Columns[e.Column].Tag == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            for (int i = 0; i < this.Columns.Count; i++)
                this.Columns[i].Tag = SortOrder.None;
            this.Columns[e.Column].Tag = order;
            this.ListViewItemSorter = new ColumnComparer(e.Column, order);
            this.Sort();
        }

        private void SaveLayoutChange()
        {
            // Skipped during a restore and when no path is set; I/O and access errors are
            // swallowed so a locked or read-only file does not break column dragging, and other
            // exceptions still propagate.
            if (restoring || string.IsNullOrEmpty(configPath))
                return;
            try
            {
                SaveColumnData();
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        private void UpdatePositions()
        {
            arrayOfPosition = new int[this.Columns.Count];
            for (int i = 0; i < this.Columns.Count; i++)
                arrayOfPosition[i] = this.Columns[i].DisplayIndex;
        }

        private class ColumnComparer : IComparer
        {
            private int column;
            private SortOrder order;

            public ColumnComparer(int column, SortOrder order)
            {
                this.column = column;
                this.order = order;
            }

            public int Compare(object x, object y)
            {
                ListViewItem a = (ListViewItem)x;
                ListViewItem b = (ListViewItem)y;
                // A row lacking this sub-item sorts as an empty text.
                string textA = column < a.SubItems.Count ? a.SubItems[column].Text : "";
                string textB = column < b.SubItems.Count ? b.SubItems[column].Text : "";
                // Column 0 sorts by check state (unchecked before checked when ascending); every
                // other column by text in the current culture.
                int result = column == 0 ? a.Checked.CompareTo(b.Checked) : string.Compare(textA, textB, StringComparison.CurrentCulture);
                return order == SortOrder.Descending ? -result : result;
            }
        }
    }
}
