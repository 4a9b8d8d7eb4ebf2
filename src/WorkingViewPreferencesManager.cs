/*
 * Keeps the named preferences sets for Configuration Desk working views and the link from each
 * arrangement to the set it uses, and runs the dialogs that edit them. One instance, created
 * through ManagerInstance, registers with the Serializer. The global list of sets is written to
 * and read from its own XML file. The arrangement-to-set links are written inside the Serializer's
 * stream through Serialize(XmlWriter) and DeSerialize(XmlReader). ShowPreferencesDialog snapshots
 * the sets for undo and wires the dialog's events to handlers that import, export, copy settings
 * from open graphical windows, or apply a set to windows and working views; accepted changes
 * replace the global list and are saved at once, while a cancel with changes restores the
 * snapshot. ConfigurationController must be assigned before any dialog or file operation runs,
 * because those methods use it for the configuration, the windows and error messages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
// ******************************************************************************
// Description: Class representing the Windows preferences manager 
// ****************************************************************************** 

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews {

    /// <summary>
    /// 
    ///  Class managing preferences for Configuration Desk working views
    /// 
    /// </summary>
    internal sealed class WorkingViewPreferencesManager : IDisposable, INotifySerialize, ISerialize {

        #region Members

        /// <summary>
        /// Guards lazy creation of the single instance and the replace-and-save step in
        /// PerformUpdatePreferences.
        /// </summary>
        private static readonly object s_lockObject = new object();

        // Singleton
        private static WorkingViewPreferencesManager s_ManagerInstance;

        // Store all available working view preferences sets
        private static List<DSWorkingViewPreferencesBase> s_prefAllPreferences = new List<DSWorkingViewPreferencesBase>();
        // Implicitly used for undo of changes in case the preferences dialog is cancelled  
        private Dictionary<DSWorkingViewPreferencesBase, DSWorkingViewPreferencesBase> m_prefUndoList;

        // Storage for arrangement and related preferences sets
        private static Dictionary<torneTec.HostCoreServer.SystemConfiguration.IArrangement, DSWorkingViewPreferencesBase> s_dictWorkingViewPreferences = 
                                                new Dictionary<torneTec.HostCoreServer.SystemConfiguration.IArrangement, DSWorkingViewPreferencesBase>();

        /// <summary>
        /// Supplies the system configuration, window manager and message wrapper; most methods
        /// dereference it without a null check, so it has to be set before they run.
        /// </summary>
        private DsConfigurationController m_configurationController;
 
        /// <summary>
        /// The value (-1, -1) in both fields marks a preferences dialog that has never been closed;
        /// ShowPreferencesDialog tests the size against it before restoring the last placement.
        /// </summary>
        private System.Drawing.Point m_dialogLocation = new System.Drawing.Point(-1, -1);
        private System.Drawing.Size m_dialogSize = new System.Drawing.Size(-1, -1);

        /// <summary>
        /// Raised when help is requested, supplying a help id
        /// </summary>
        public static event EventHandler<torneTec.ConfigurationDesk.HCSAccess.ChangeData.HelpRequestedEventArgs> HelpRequestedEvent;

        // Context sensitive help ids
        private static readonly int HelpIDPreferencesDialog              = 10992;
        /// <summary>
        /// HelpRequested chooses between this id and the next one from the selection dialog's
        /// GraphicalWindows flag; any other sender gets HelpIDPreferencesDialog.
        /// </summary>
        private static readonly int HelpIDSelectGraphicalWindowsDialog   = 10993;
        private static readonly int HelpIDSelectWorkingViewsDialog       = 10994; 

        /// <summary>
        /// Written as SerializerVersion into every file and compared exactly on reading; a file
        /// carrying any other string is rejected as a whole.
        /// </summary>
        private static readonly string Version         = "1.0.0.0";
        /// <summary>
        /// Written as the SID of the global preferences file; ReadFromFile accepts a file only when
        /// its SID matches the id it is asked for, so files written under another id stop loading.
        /// </summary>
        private static readonly Guid   StorageFileID   = new Guid("75753615-70EC-487e-B677-34EE9D430E31");  // !! Do not change the ID !!
        /// <summary>
        /// Export writes this id and import requires it, so an exported file cannot be read as the
        /// global file and the global file cannot be imported; sets read under this id also lose
        /// their default flag.
        /// </summary>
        private static readonly Guid   StorageCustomFileID = new Guid("25970C6B-8965-4121-9264-89CA18965ACD");  // Store ID to be able to distinguish custom imported files
        /// <summary>
        /// Default file name registered with SerializeHelper for the WorkingViewPreferences section
        /// by the constructor.
        /// </summary>
        private static readonly string PreferencesFileName = "WorkingViewLayouts.wps";
        /// <summary>
        /// Static and mirrored into SerializeHelper by the StoragePath setter, which is where
        /// Serialize and DeSerializeGlobalPreferencesData obtain their path.
        /// </summary>
        private static string          s_StoragePath = string.Empty; 
        /// <summary>
        /// Filter for the save and open dialogs used by export and import.
        /// </summary>
        private static readonly string FileFilter          = "Working View Layouts (*.wps)|*.wps||";

        #endregion Members
        
        #region Construction

        /// <summary>
        /// 
        /// Constructor 
        /// 
        /// </summary>
        private WorkingViewPreferencesManager() {
            // Keys are clones taken when the dialog opens or when changes are applied; values are
            // the live sets those clones restore on cancel.
            m_prefUndoList = new Dictionary<DSWorkingViewPreferencesBase, DSWorkingViewPreferencesBase>();

            #region Register event listeners registration
            // Both sections are registered, but the section-based Serialize and DeSerialize
            // overloads below act only on WorkingViewPreferences.
            Serializer.AddClient(SerializeSections.Windows, this);
            Serializer.AddClient(SerializeSections.WorkingViewPreferences, this);
            // For this notify-only section the manager does its own file handling, writing and
            // reading the global file in the section-based callbacks.
            Serializer.AddNotifyOnlySection(SerializeSections.WorkingViewPreferences);
            #endregion

            //Set default file name
            torneTec.ConfigurationDesk.HCSAccess.DataModelAccess.SerializeHelper.SetFileName(SerializeSections.WorkingViewPreferences.ToString(),
                PreferencesFileName);
        }

        /// <summary>
        /// Gets the arrangements and their working view preferences relations
        /// </summary>
        internal Dictionary <torneTec.HostCoreServer.SystemConfiguration.IArrangement, DSWorkingViewPreferencesBase> ArrangementsToPreferences {
            get {
                // Returns the shared static dictionary itself, not a copy, so callers that change
                // it change the stored links.
                return s_dictWorkingViewPreferences;
            }
        }

        internal string StoragePath {
            get {
                return s_StoragePath;
            }
            set {
                // Forwarding the path makes SerializeHelper.GetStoragePath return it for this
                // section in Serialize and DeSerializeGlobalPreferencesData.
                s_StoragePath = value;
                //Set default file path.
                torneTec.ConfigurationDesk.HCSAccess.DataModelAccess.SerializeHelper.SetStoragePath(SerializeSections.WorkingViewPreferences.ToString(),
                    s_StoragePath);
            }
        }

        /// <summary>
        /// 
        /// Gets the current working view preferences set 
        /// If no set is defined, the "no preferences" set is set as default
        /// 
        /// </summary>
        internal static DSWorkingViewPreferencesBase ActiveDefaultPreferencesSet {
            get {
                // Returns the first set in list order with IsDefaultSet;
                // DeSerializeGlobalPreferencesData inserts the base set at index 0 and marks it
                // default only when no loaded set is default.
                foreach (DSWorkingViewPreferencesBase pref in s_prefAllPreferences) {
                    if (pref.IsDefaultSet) {
                        return pref;
                    }
                }
                // When the list is empty or no set is default, a new base set is built on every
                // call, so two calls return different objects.
                return new DSWorkingViewPreferencesBase();
            }
        }

        /// <summary>
        /// 
        /// Gets the single working view preferences manager instance
        ///    
        /// </summary>
        internal static WorkingViewPreferencesManager ManagerInstance {

            get {
                // Check and creation run under the lock, so concurrent first calls build only one
                // instance and register with the Serializer once.
                lock (s_lockObject) {
                    if (s_ManagerInstance == null) {
                        s_ManagerInstance = new WorkingViewPreferencesManager();
                    }
                }
                // Later calls return the same instance; nothing in the class resets the field.
                return s_ManagerInstance;
            }
        }

        internal DsConfigurationController ConfigurationController {
            get {
                return m_configurationController;
            }
            // Assigned from outside; the manager never creates a controller itself.
            set {
                m_configurationController = value;
            }
        }

        #endregion Construction

        #region Callback functions

        /// <summary>
        /// Occurs when Preferences dialog is being closed with OK button
        /// </summary>
        /// <param name="sender">source dialog to distinguish multiple editing dialogs</param>
        /// <param name="e">empty</param>
        private void OnPreferencesDialogApplied(object sender, EventArgs e) {
            // Each dialog handler casts sender to the preferences dialog and returns quietly for
            // any other sender.
            DSWorkingViewPreferencesDialog dialog = sender as DSWorkingViewPreferencesDialog;
            if (dialog == null) {
                return;
            }
            // Nothing is stored or saved unless the dialog reports a change.
            if (dialog.DirtyFlag) {
                PerformUpdatePreferences(dialog.PreferencesSets);
            }
        }

        /// <summary>
        /// Request to export preferences to file occurs
        /// </summary>
        /// <param name="sender">source dialog to distinguish multiple editing dialogs</param>
        /// <param name="e">empty</param>
        private void ExportPreferencesRequested(object sender, EventArgs e) {

            DSWorkingViewPreferencesDialog dialog = sender as DSWorkingViewPreferencesDialog;
            if (dialog == null) {
                return;
            }

            // The start folder falls back in order: working directory path, then the current
            // project's application path, then the process's current directory; each step runs
            // only if the previous one gave null or empty.
            string strWorkingDirectory = torneTec.ConfigurationDesk.HCSAccess.DataModelAccess.SerializeHelper.GetTornetecWorkingDirectoryPath();
            if (string.IsNullOrEmpty(strWorkingDirectory)) {
                strWorkingDirectory = torneTec.ConfigurationDesk.HCSAccess.DataModelAccess.SerializeHelper.GetCurrentProjectApplicationPath();
            }
            if (string.IsNullOrEmpty(strWorkingDirectory)) {
                strWorkingDirectory = System.IO.Directory.GetCurrentDirectory();
            }

            string fullpath;
            // Only an OK result exports; cancelling the save dialog writes nothing.
            if (Serializer.GetFullPathByTORNETECSaveFileDialog(strWorkingDirectory, FileFilter, out fullpath) == DialogResult.OK) {

                // Example: a chosen name "layout" becomes "layout.wps", while "layout.xml" keeps
                // its extension because any existing extension counts.
                if (!Path.HasExtension(fullpath)) {
                    fullpath = Path.ChangeExtension(fullpath, "wps");
                }

                // The dialog's sets are exported with their unsaved edits under
                // StorageCustomFileID; only DSWorkingViewPreferences instances reach the file, so
                // the base set is left out.
                SaveGlobalPreferencesDataToFile(fullpath, Version, StorageCustomFileID, dialog.PreferencesSets);   
            }
        }

        /// <summary>
        /// Request to import preferences from file occurs
        /// </summary>
        /// <param name="sender">source dialog to distinguish multiple editing dialogs</param>
        /// <param name="e">empty</param>
        private void ImportPreferencesRequested(object sender, EventArgs e) {

            DSWorkingViewPreferencesDialog dialog = sender as DSWorkingViewPreferencesDialog;
            if (dialog == null) {
                return;
            }

            // Same start folder fallback as ExportPreferencesRequested.
            string strWorkingDirectory = torneTec.ConfigurationDesk.HCSAccess.DataModelAccess.SerializeHelper.GetTornetecWorkingDirectoryPath();
            if (string.IsNullOrEmpty(strWorkingDirectory)) {
                strWorkingDirectory = torneTec.ConfigurationDesk.HCSAccess.DataModelAccess.SerializeHelper.GetCurrentProjectApplicationPath();
            }
            if (string.IsNullOrEmpty(strWorkingDirectory)) {
                strWorkingDirectory = System.IO.Directory.GetCurrentDirectory();
            }

            string fullpath;
            if (Serializer.GetFullPathByTORNETECOpenFileDialog(strWorkingDirectory, FileFilter, out fullpath) == DialogResult.OK) {

                // A wrong version, wrong SID or unreadable file is reported inside ReadFromFile
                // and gives an empty or partial list; imported sets arrive with IsDefaultSet
                // cleared.
                List<DSWorkingViewPreferencesBase> importedPref = ReadFromFile(fullpath, Version, StorageCustomFileID);
                if (importedPref != null && importedPref.Count > 0) { 
                    foreach (DSWorkingViewPreferencesBase pref in importedPref) {
                        // Sets are added to the dialog only, not to the global list; they are kept
                        // only if the dialog is later applied or confirmed with OK.
                        dialog.AddPreferencesSet(pref);
                    }
                }
            }
        }

        /// <summary>
        /// Request to import preferences from existing graphical windows occurs
        /// </summary>
        /// <param name="sender">source dialog to distinguish multiple editing dialogs</param>
        /// <param name="e">empty</param>
        private void GetPreferencesFromExistingWindowsRequested(object sender, EventArgs e) {
            DSWorkingViewPreferencesDialog dialog = sender as DSWorkingViewPreferencesDialog;
            if (dialog == null) {
                return;
            }
            // An empty result, from no open windows, duplicate titles or a cancelled selection,
            // adds nothing.
            List<DSMDIGraphicalView> selectedWindows = ShowSelectGraphicalWindowsDialog(true, dialog.Handle);
            if (selectedWindows.Count > 0) {
                // Each selected window yields one new non-default set holding that window's
                // current settings.
                List<DSWorkingViewPreferencesBase> existingPrefs = GetPreferencesFromExistingGraphicalWindows(selectedWindows);
                foreach (DSWorkingViewPreferencesBase pref in existingPrefs) {
                    dialog.AddPreferencesSet(pref);
                }
            }
        }

        /// <summary>
        /// Request to select existing graphical windows occurs to which the preferences set should be applied
        /// </summary>
        /// <param name="sender">source dialog to distinguish multiple editing dialogs</param>
        /// <param name="e">empty</param>
        private void SelectGraphicalWindowsRequested(object sender, EventArgs e) {

            DSWorkingViewPreferencesDialog dialog = sender as DSWorkingViewPreferencesDialog;
            if (dialog == null) {
                return;
            }

            // Without a selected set there is nothing to apply, so no selection dialog is shown.
            DSWorkingViewPreferencesBase selectedPref = dialog.SelectedPreferencesSet;
            if (selectedPref == null) {
                return;
            }

            List<DSMDIGraphicalView> selectedWindows = ShowSelectGraphicalWindowsDialog(true, dialog.Handle);
            if (selectedWindows.Count > 0) {

                foreach (DSMDIGraphicalView selectedWindow in selectedWindows) {
                    // Settings are pushed to the windows at once rather than through the dialog's
                    // apply step, so cancelling the preferences dialog does not take them back.
                    UpdateGraphicalWindowPreferences(selectedWindow, selectedPref);
                }
            }
        }

        /// <summary>
        /// Request to select existing working views occurs to which the preferences set should be applied
        /// </summary>
        /// <param name="sender">source dialog to distinguish multiple editing dialogs</param>
        /// <param name="e">empty</param>
        private void SelectWorkingViewsRequested(object sender, EventArgs e) {

            DSWorkingViewPreferencesDialog dialog = sender as DSWorkingViewPreferencesDialog;
            if (dialog == null) {
                return;
            }

            //Check if there is any working view available at all
            if (ConfigurationController.SystemConfiguration == null) {
                return;
            }
            // No selection dialog is shown when the configuration has no arrangements.
            if (ConfigurationController.SystemConfiguration.GetArrangements().Count <= 0) {
                return;
            }

            DSWorkingViewPreferencesBase selectedPref = dialog.SelectedPreferencesSet;
            if (selectedPref == null) {
                return;
            }

            List<torneTec.HostCoreServer.SystemConfiguration.IArrangement> selectedViews = ShowSelectWorkingViewsDialog(true);
            if (selectedViews.Count > 0) {
                foreach (torneTec.HostCoreServer.SystemConfiguration.IArrangement selectedView in selectedViews) {
                    // An arrangement that is already linked is overwritten; otherwise a new link
                    // is added.
                    if (s_dictWorkingViewPreferences.ContainsKey(selectedView)) {
                        // The selected set object itself is stored, not a copy, so several working
                        // views can share one set and later edits to it reach all of them.
                        s_dictWorkingViewPreferences[selectedView] = selectedPref;
                    } else { 
                        s_dictWorkingViewPreferences.Add(selectedView, selectedPref);
                    }
                }
            }
        }

        #endregion Callback functions

        #region Public functions

        /// <summary>
        /// Show the working views selection dialog
        /// </summary>
        /// <param name="multiSelect"> Is multiselect for working views is possible</param>
        /// <returns> Collection of selected working views</returns>
        private List<torneTec.HostCoreServer.SystemConfiguration.IArrangement> ShowSelectWorkingViewsDialog(bool multiSelect) { 

            // An empty list means nothing was chosen, whether the configuration is missing, names
            // collide or the dialog was cancelled.
            List<torneTec.HostCoreServer.SystemConfiguration.IArrangement> result = new List<torneTec.HostCoreServer.SystemConfiguration.IArrangement>();
            if (ConfigurationController.SystemConfiguration == null) {
                return result;
            }

            Dictionary<string, torneTec.HostCoreServer.SystemConfiguration.IArrangement> allArrs = new Dictionary<string, torneTec.HostCoreServer.SystemConfiguration.IArrangement>();
            ICollection<torneTec.HostCoreServer.SystemConfiguration.IArrangement> arrs = ConfigurationController.SystemConfiguration.GetArrangements();

            // Dictionary.Add throws ArgumentException on a repeated hierarchical name; that aborts
            // the whole selection with an error message instead of listing ambiguous entries.
            try {
                foreach (torneTec.HostCoreServer.SystemConfiguration.IArrangement arr in arrs) {
                    allArrs.Add(arr.GetHierarchicalName(), arr);
                }
            } catch (ArgumentException) {
                ConfigurationController.messageWrapper.Submit(new Messages.ErrorShowSelectWorkingViewsDialog());
                return result;
            }

            // HelpRequested later reads this dialog's GraphicalWindows flag to choose between the
            // two selection help ids.
            DSSelectGraphicalWindowsDialog selectionDialog = new DSSelectGraphicalWindowsDialog(false);
            selectionDialog.HelpRequested += new HelpEventHandler(HelpRequested);

            List<string> windowList = new List<string>();
            foreach (torneTec.HostCoreServer.SystemConfiguration.IArrangement view in allArrs.Values) {
                windowList.Add(view.GetHierarchicalName());
            }

            selectionDialog.DialogListItems = windowList;
            selectionDialog.Text = torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.SelectWorkingViewsCaption;

            // Selected display names are mapped back to arrangements through allArrs; a name not
            // in the map is skipped.
            if (selectionDialog.ShowDialog() == DialogResult.OK) {
                List<string> selectedItems = selectionDialog.SelectedItems;
                foreach (string name in selectedItems) {
                    if (allArrs.ContainsKey(name)) {
                        result.Add(allArrs[name]);
                    }
                }
            }

            // Removing a newly created delegate detaches the handler because delegates with the
            // same target and method compare equal.
            selectionDialog.HelpRequested -= new HelpEventHandler(HelpRequested);
            selectionDialog.Dispose();
            return result;
        }

        /// <summary>
        /// Show the graphical windows selection dialog
        /// </summary>
        /// <param name="multiSelect"> Is multiselect for Graphical Window is possible</param>
        /// <returns> Collection of selected graphical windows</returns>
        private List<DSMDIGraphicalView> ShowSelectGraphicalWindowsDialog(bool multiSelect, IntPtr parent) {

            List<DSMDIGraphicalView> result = new List<DSMDIGraphicalView>();

            /* Checks whether graphical window existing or empty. 
             * If it is empty just return the result
             */
            if (m_configurationController.WindowManager.WorkingAreaList.Count <= 0) {
                return result;
            }

            Dictionary<string, DSMDIGraphicalView> allGraphWindows = new Dictionary<string, DSMDIGraphicalView>();

            try {
                // Keyed by window title; two windows with the same title make Add throw, which
                // reports an error and returns no windows.
                for (int i = 0; i < m_configurationController.WindowManager.WorkingAreaList.Count; i++) {
                    allGraphWindows.Add(m_configurationController.WindowManager.WorkingAreaList[i].Title,
                                            m_configurationController.WindowManager.WorkingAreaList[i]);
                }
            } catch (ArgumentException) {
                m_configurationController.messageWrapper.Submit(new Messages.ErrorShowSelectGraphicalWindowsDialog());
                return result;
            }

            DSSelectGraphicalWindowsDialog selectionDialog = new DSSelectGraphicalWindowsDialog(true);
            selectionDialog.HelpRequested += new HelpEventHandler(HelpRequested);

            selectionDialog.Text = torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.SelectGraphicalWindowsCaption;

            List<string> windowList = new List<string>();
            foreach (DSMDIGraphicalView window in allGraphWindows.Values) {
                windowList.Add(window.Title);
            }
            selectionDialog.DialogListItems = windowList;

            // Titles chosen by the user are translated back to window objects; unknown titles are
            // ignored.
            if (selectionDialog.ShowDialog() == DialogResult.OK) {
                List<string> selectedItems = selectionDialog.SelectedItems;
                foreach (string name in selectedItems) {
                    if (allGraphWindows.ContainsKey(name)) {
                        result.Add(allGraphWindows[name]);
                    }
                }
            }
            selectionDialog.HelpRequested -= new HelpEventHandler(HelpRequested);
            selectionDialog.Dispose();
            return result;
        }

        /// <summary>
        /// Update settings of a graphical window for the given preferences set
        /// </summary>
        /// <param name="graphicalWindow">the graphical window to be updated</param>
        /// <param name="pref">preferences set to be applied</param>
        internal void UpdateGraphicalWindowPreferences(DSMDIGraphicalView graphicalWindow, DSWorkingViewPreferencesBase pref) {
            
            // Each setting is written only when it differs from the window's current value, so
            // unchanged properties are not reassigned.
            if (graphicalWindow != null) {
                if (graphicalWindow.ColumnSchematic.FitToWidthMode != pref.AutofitToWidth) {
                    graphicalWindow.ColumnSchematic.FitToWidthMode = pref.AutofitToWidth;
                }
                // Highlight and port filter modes live as additional data on the schematic under
                // the keys shown and are changed through ContextMenuProvider rather than set
                // directly.
                if ((string)torneTec.Common.Foundation.GUIDataStructures.Misc.AdditionalControlData.GetAdditionalData(graphicalWindow.ColumnSchematic,
                                                                                                                    "AdjusterFunctor") != pref.CurrentHighlight) {

                    ContextMenuProvider.SetActiveHighlightMode(graphicalWindow.ColumnSchematic, pref.CurrentHighlight);
                }
                if ((string)torneTec.Common.Foundation.GUIDataStructures.Misc.AdditionalControlData.GetAdditionalData(graphicalWindow.ColumnSchematic,
                                                                                                                    "SignalChainForest") != pref.CurrentPortFilter) {
                    ContextMenuProvider.SetPortFilterMode(graphicalWindow.ColumnSchematic, pref.CurrentPortFilter);
                }
                // Vertical is used whenever CurrentLayout is not a defined LayoutMode name;
                // Enum.IsDefined with a string compares names case-sensitively, so a lower-case
                // name also falls back to Vertical.
                torneTec.Common.ColumnSchematic.LayoutMode newLayout = torneTec.Common.ColumnSchematic.LayoutMode.Vertical;
                try {
                    if (Enum.IsDefined(typeof(torneTec.Common.ColumnSchematic.LayoutMode), pref.CurrentLayout)) {
                        newLayout = (torneTec.Common.ColumnSchematic.LayoutMode)Enum.Parse(typeof(torneTec.Common.ColumnSchematic.LayoutMode), pref.CurrentLayout);
                    }
                    if (newLayout != graphicalWindow.ColumnSchematic.BlockLayoutMode) {
                        graphicalWindow.ColumnSchematic.BlockLayoutMode = newLayout;
                    }
                } catch (ArgumentException) {
                    // Reached, for example, when CurrentLayout is null, since Enum.IsDefined then
                    // throws ArgumentNullException, a subclass of ArgumentException; zoom is still
                    // applied afterwards.
                    m_configurationController.messageWrapper.Submit(new Messages.ErrorUpdateGraphicalWindowsPreferences());
                } catch (InvalidOperationException) {
                    m_configurationController.messageWrapper.Submit(new Messages.ErrorUpdateGraphicalWindowsPreferences());
                }
                // ZoomFactor drives both length scale and width scale with the same value.
                if (graphicalWindow.ColumnSchematic.LengthScale != pref.ZoomFactor) {
                    graphicalWindow.ColumnSchematic.LengthScale = pref.ZoomFactor;
                }
                // FitToWidthMode was already taken from the set above, so with autofit on the
                // width scale is left as it is.
                if (graphicalWindow.ColumnSchematic.WidthScale != pref.ZoomFactor && !graphicalWindow.ColumnSchematic.FitToWidthMode) {
                    graphicalWindow.ColumnSchematic.WidthScale = pref.ZoomFactor;
                }
            }
        }

        /// <summary>
        /// Gets the preferences set for a given working view
        /// </summary>
        /// <param name="arr">the working view</param>
        /// <returns>the preferences set relating to the working view</returns>
        internal DSWorkingViewPreferencesBase GetPreferencesForArrangement(torneTec.HostCoreServer.SystemConfiguration.IArrangement arr) {
            
            // A null arrangement, or one without its own link, gets the default set, which may be
            // a fresh base set when none is marked default.
            if (arr == null) {
                return ActiveDefaultPreferencesSet;
            }
            if (s_dictWorkingViewPreferences.ContainsKey(arr)) {
                return s_dictWorkingViewPreferences[arr];
            }
            return ActiveDefaultPreferencesSet;
        }

        /// <summary>
        /// Create a new working view preferences from the settings of the graphical windows
        /// </summary>
        private List<DSWorkingViewPreferencesBase> GetPreferencesFromExistingGraphicalWindows(List<DSMDIGraphicalView> list) {

            List<DSWorkingViewPreferencesBase> result = new List<DSWorkingViewPreferencesBase>();
           
            if (list == null || list.Count <= 0) {
                return result;
            }

            foreach (DSMDIGraphicalView graphWindow in list) {

                DSWorkingViewPreferences pref = new DSWorkingViewPreferences();

                pref.AutofitToWidth = graphWindow.ColumnSchematic.FitToWidthMode;
                pref.CurrentHighlight = (string)torneTec.Common.Foundation.GUIDataStructures.Misc.AdditionalControlData.GetAdditionalData(graphWindow.ColumnSchematic,
                                                                                                                                        "AdjusterFunctor");
                pref.CurrentLayout = graphWindow.ColumnSchematic.BlockLayoutMode.ToString();
                pref.CurrentPortFilter = (string)torneTec.Common.Foundation.GUIDataStructures.Misc.AdditionalControlData.GetAdditionalData(graphWindow.ColumnSchematic,
                                                                                                                                        "SignalChainForest");
                // Only LengthScale is read as zoom; width scale is not captured, and
                // UpdateGraphicalWindowPreferences later applies the zoom to both scales.
                pref.ZoomFactor = graphWindow.ColumnSchematic.LengthScale;
                // Captured sets start as non-default, so adding them does not change which set
                // ActiveDefaultPreferencesSet finds.
                pref.IsDefaultSet = false;
                result.Add(pref);
            }
            return result;
        }

        /// <summary>
        /// Show the preferences dialog
        /// </summary>
        public void ShowPreferencesDialog() {

            // Create preferences dialog
            DSWorkingViewPreferencesDialog preferencesDialog = new DSWorkingViewPreferencesDialog();
            // The dialog receives the manager and its events are wired before it runs, so its
            // requests reach the handlers above while it is modal.
            preferencesDialog.PreferencesManager = this;
            RegisterEventListener(preferencesDialog);

            // Store a copy of the list as undo list
            m_prefUndoList.Clear();
            // The dialog gets a new list holding the same set objects, so its edits change the
            // live sets; the clones in m_prefUndoList are what make cancel possible.
            List<DSWorkingViewPreferencesBase> prefs = new List<DSWorkingViewPreferencesBase>();
            foreach (DSWorkingViewPreferencesBase pref in s_prefAllPreferences) {
                DSWorkingViewPreferencesBase undoPref = (DSWorkingViewPreferencesBase)pref.Clone();
                m_prefUndoList.Add(undoPref, pref);
                prefs.Add(pref);
            }

            //check if the working view preferences windows has been yet open and if so, retrieve last position and size
            if (!m_dialogSize.Equals(new System.Drawing.Size(-1, -1))) {
                //do not modify dialog location and size if the windows won't be visible after the location change
                if (((m_dialogLocation.X + m_dialogSize.Width) < System.Windows.Forms.SystemInformation.MaxWindowTrackSize.Width)
                    && ((m_dialogLocation.Y + m_dialogSize.Height) < System.Windows.Forms.SystemInformation.MaxWindowTrackSize.Height)) {

                    // Saved placement is reused only if its bottom-right corner lies below
                    // SystemInformation.MaxWindowTrackSize; for example, a dialog last at (1500,
                    // 200) with size (800, 600) reaches x = 2300 and gets default placement when
                    // that is not below the maximum width.
                    preferencesDialog.DesktopLocation = m_dialogLocation;
                    preferencesDialog.Size = m_dialogSize;
                    // The Manual start position makes the form keep the given Location instead of
                    // choosing its own.
                    preferencesDialog.StartPosition = FormStartPosition.Manual;
                    preferencesDialog.Location = m_dialogLocation;
                }
            }
            
            // Run dialog
            if (preferencesDialog.ShowDialog(prefs) == DialogResult.OK) {
                // OK without changes saves nothing.
                if (preferencesDialog.DirtyFlag) {

                    PerformUpdatePreferences(preferencesDialog.PreferencesSets);
                }
            } else { 
                // On cancel, undo runs only if the dialog reports changes; each live set copies
                // back its clone's values, so the objects linked to working views stay the same
                // instances.
                if (preferencesDialog.DirtyFlag) {
                    // Undo changes
                    s_prefAllPreferences.Clear();
                    // Keys are the clones and values the originals; the global list is rebuilt
                    // from the originals after each is restored by CloneFrom.
                    foreach (DSWorkingViewPreferencesBase key in m_prefUndoList.Keys) {
                        m_prefUndoList[key].CloneFrom(key);
                        s_prefAllPreferences.Add(m_prefUndoList[key]);
                    }
                }
            }
            
            // The snapshot is dropped and the handlers are detached before disposal, so the
            // manager keeps no references to the closed dialog.
            m_prefUndoList.Clear();
            UnregisterEventListener(preferencesDialog);

            // Store dialog window location and size for next usage
            m_dialogLocation = preferencesDialog.DesktopLocation;
            // Placement is stored after closing, whatever the result, and checked on the next
            // ShowPreferencesDialog.
            m_dialogSize = preferencesDialog.Size;

            // Dispose the dialog
            preferencesDialog.Dispose();
            preferencesDialog = null;
        }

        #endregion Public functions

        #region Private functions

        /// <summary>
        /// Update preferences member by preferences provided by preferences dialog
        /// </summary>
        /// <param name="preferencesSets"> Changed preferences set</param>
        private void PerformUpdatePreferences(List<DSWorkingViewPreferencesBase> preferencesSets) {
            // Runs under the same lock as instance creation.
            lock (s_lockObject) {
                // The undo snapshot is retaken from the new sets, so when this is called through
                // the apply handler, a later cancel restores the applied values rather than the
                // ones from when the dialog opened.
                m_prefUndoList.Clear();
                s_prefAllPreferences.Clear();

                foreach (DSWorkingViewPreferencesBase pref in preferencesSets) {
                    DSWorkingViewPreferencesBase undoPref = (DSWorkingViewPreferencesBase)pref.Clone();
                    m_prefUndoList.Add(undoPref, pref);
                    // The dialog's list replaces the global list; the same objects are stored, not
                    // copies.
                    s_prefAllPreferences.Add(pref);
                }
                // Changes are written to the global preferences file at once, not only when the
                // Serializer asks for the section.
                Serialize();
            }
        }

        /// <summary>
        /// Update the dictionary after system configuration changes (e.g. reload, new, load) 
        /// </summary>
        private void UpdatePreferencesDictionary() {
            // A missing controller, configuration or arrangement collection clears every link.
            if (ConfigurationController != null && ConfigurationController.SystemConfiguration != null) {
                ICollection<torneTec.HostCoreServer.SystemConfiguration.IArrangement> arrs = ConfigurationController.SystemConfiguration.GetArrangements();
                if (arrs != null) {

                    // Remember all objects which are not part of the configuration for removal
                    List<torneTec.HostCoreServer.SystemConfiguration.IArrangement> oldArrs = new List<torneTec.HostCoreServer.SystemConfiguration.IArrangement>();
                    // Stale keys are gathered first and removed afterwards, because removing from
                    // a Dictionary while enumerating its Keys throws InvalidOperationException.
                    foreach (torneTec.HostCoreServer.SystemConfiguration.IArrangement key in s_dictWorkingViewPreferences.Keys) {
                        // An arrangement keeps its link only if the configuration's collection
                        // reports it as contained.
                        if (!arrs.Contains(key)) {
                            oldArrs.Add(key);
                        }
                    }

                    // Remove obsolete objects
                    if (oldArrs.Count > 0) {
                        foreach (torneTec.HostCoreServer.SystemConfiguration.IArrangement obj in oldArrs) {
                            s_dictWorkingViewPreferences.Remove(obj);
                        }
                    } 

                } else {
                    s_dictWorkingViewPreferences.Clear();
                }
            } else { 
                s_dictWorkingViewPreferences.Clear();
            }
        }

        #endregion Private functions

        /// <summary>
        /// Writes every set of the global list to the path registered for this section, marked with
        /// StorageFileID.
        /// </summary>
        public void Serialize() {
            try {
                string fullName = torneTec.ConfigurationDesk.HCSAccess.DataModelAccess.SerializeHelper.GetStoragePath(SerializeSections.WorkingViewPreferences.ToString()); 

                SaveGlobalPreferencesDataToFile(fullName, Version, StorageFileID, s_prefAllPreferences);
            } catch (Exception) {
                // Mainly covers a failure to obtain the path, since
                // SaveGlobalPreferencesDataToFile reports its own write errors before returning.
                m_configurationController.messageWrapper.Submit(new Messages.ErrorSavingGlobalPreferencesFile());
            }
        }

        /// <summary>
        /// Writes the layout shared by the global file and exports: a Serializer root with
        /// SerializerVersion and SID attributes, a warning comment from resources, then one Pas
        /// element holding each set's own serialized form.
        /// </summary>
        private void SaveGlobalPreferencesDataToFile(string path, string version, Guid fileID, List<DSWorkingViewPreferencesBase> pList) { 
            
            // Store configuration
            if (!string.IsNullOrEmpty(path)) {
                XmlWriter writer = null;
                try {

                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    // XmlWriter.Create replaces an existing file at path; Indent puts each element
                    // on its own line.
                    writer = XmlWriter.Create(path, settings);

                    writer.WriteStartElement("Serializer");
                    writer.WriteStartAttribute("SerializerVersion");
                    writer.WriteValue(version);
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("SID");
                    writer.WriteValue(fileID.ToString());
                    writer.WriteEndAttribute();

                    writer.WriteComment(torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources.ResourceManager.GetString("FileEditWarning"));

                    writer.WriteStartElement("Pas");

                    foreach (DSWorkingViewPreferencesBase pref in pList) {
                        // The test is on the exact type: only DSWorkingViewPreferences instances
                        // are written, so the base set at index 0 is never saved and is recreated
                        // on each load.
                        if (pref.GetType() == typeof(DSWorkingViewPreferences)) {
                            pref.Serialize(writer);
                        }
                    }

                    writer.WriteEndElement();

                    writer.Flush();
                    writer.Close();
                } catch (Exception) {

                    // The file ID tells an export failure from a failure of the global file, so
                    // the user sees the matching message.
                    if (fileID == StorageCustomFileID) {
                        m_configurationController.messageWrapper.Submit(new Messages.ErrorExportingGlobalPreferencesFile());
                    } else {
                        m_configurationController.messageWrapper.Submit(new Messages.ErrorWritingPreferencesData());
                    }
                } finally { 
                    if (writer != null) {
                        writer.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Appends the sets read from the global file to the list, then inserts a base set at index
        /// 0; read errors are reported inside ReadFromFile and give an empty or partial list.
        /// </summary>
        private void DeSerializeGlobalPreferencesData() {
            try {
                string fullName = torneTec.ConfigurationDesk.HCSAccess.DataModelAccess.SerializeHelper.GetStoragePath(SerializeSections.WorkingViewPreferences.ToString());
                
                // Reading under StorageFileID means an exported file placed at this path is
                // rejected.
                List<DSWorkingViewPreferencesBase> prefs = ReadFromFile(fullName, Version, StorageFileID);
                
                bool defaultSetLoaded = false;
                foreach (DSWorkingViewPreferencesBase pref in prefs) {
                    s_prefAllPreferences.Add(pref);
                    if (pref.IsDefaultSet) {
                        defaultSetLoaded = true;
                    }
                }

                //Add a none preferences set for manipulations in dialogs
                DSWorkingViewPreferencesBase noPrefs = new DSWorkingViewPreferencesBase();
                // Example: if the file holds three sets and the second is marked default, the
                // inserted base set is not default; with no default in the file, or no file at
                // all, it becomes the default.
                noPrefs.IsDefaultSet = !defaultSetLoaded;
            
                s_prefAllPreferences.Insert(0, noPrefs);


            } catch (Exception) {
            }
        }

        /// <summary>
        /// Returns the DSWorkingViewPreferences sets found under Pas in the file at path; a missing
        /// file gives an empty list with no message, and any failure reports an import or read
        /// error chosen by fileID and returns what was read before it.
        /// </summary>
        private List<DSWorkingViewPreferencesBase> ReadFromFile(string path, string version, Guid fileID) { 
        
            List<DSWorkingViewPreferencesBase> prefs = new List<DSWorkingViewPreferencesBase>();
            XmlReader reader = null;
            XmlReader preferenceReader = null;
            try {

                if (string.IsNullOrEmpty(path)) {
                    m_configurationController.messageWrapper.Submit(new Messages.ErrorGlobalPreferencesFilePath());
                    return prefs;
                }

                // Settings file does not exist. Probably first use.
                if (!File.Exists(path)) {
                    return prefs;
                }

                string fileVersion = String.Empty;
                string fileSerializerVersion = String.Empty;
                string fileSID = String.Empty;

                reader = XmlReader.Create(path);

                // Scans the whole document; the attributes on Serializer are remembered so they
                // can be checked once Pas is reached.
                while (reader.Read()) {

                    if (reader.Name == "Serializer") {
                        if (reader.MoveToAttribute("SerializerVersion")) {
                            fileVersion = reader.ReadContentAsString();
                        }
                        if (reader.MoveToAttribute("SID")) {
                            fileSID = reader.ReadContentAsString();
                        }
                    }

                    if (reader.Name == "Pas") {
                        // a file of another kind or version
                        if (fileVersion != version || !String.Equals(fileSID, fileID.ToString(), StringComparison.OrdinalIgnoreCase)) {
                            throw new XmlException();
                        }
                        // ReadSubtree limits reading to Pas and its children; each Prs element
                        // inside becomes one set.
                        preferenceReader = reader.ReadSubtree();
                        while (preferenceReader.Read()) {
                            if (preferenceReader.Name == "Prs") {
                                DSWorkingViewPreferences pref = new DSWorkingViewPreferences();
                                pref.DeSerialize(preferenceReader);

                                // Sets imported under StorageCustomFileID never arrive as default,
                                // so an import cannot replace the current default set.
                                if (StorageCustomFileID == fileID && pref.IsDefaultSet) {
                                    pref.IsDefaultSet = false;
                                }

                                prefs.Add(pref);
                            }
                        }
                    }
                }
            } catch (Exception) {
                if (fileID == StorageCustomFileID) {
                    m_configurationController.messageWrapper.Submit(new Messages.ErrorImportingGlobalPreferencesFile());
                } else { 
                    m_configurationController.messageWrapper.Submit(new Messages.ErrorReadingGlobalPreferencesFile());
                }
            } finally {
                // Both readers are closed whether reading succeeded or failed, the subtree reader
                // first because it reads through the outer one.
                if (preferenceReader != null) {
                    preferenceReader.Close();
                }
                if (reader != null) {
                    reader.Close();
                }
            }
            return prefs;
        }

        #region IDisposable implementation

        public void Dispose() {
        }

        #endregion
        
        #region Event listener
        

        /// <summary>
        /// Register relevant event handler
        /// </summary>
        /// <param name="dialog"> Preferences dialog object which raised the events</param>
        private void RegisterEventListener(DSWorkingViewPreferencesDialog dialog) {
            // Six dialog events plus help are wired here; UnregisterEventListener removes the same
            // handlers, and ShowPreferencesDialog calls the two as a pair around the modal run.
            if (dialog != null) {

                // Events
                dialog.SelectGraphicalWindows += new EventHandler<EventArgs>(SelectGraphicalWindowsRequested);
                dialog.GetPreferences += new EventHandler<EventArgs>(GetPreferencesFromExistingWindowsRequested);
                dialog.ImportPreferences += new EventHandler<EventArgs>(ImportPreferencesRequested);
                dialog.ExportPreferences += new EventHandler<EventArgs>(ExportPreferencesRequested);
                dialog.SelectWorkingViews += new EventHandler<EventArgs>(SelectWorkingViewsRequested);
                dialog.DialogApplied += new EventHandler<EventArgs>(OnPreferencesDialogApplied);
                
                // Help
                dialog.HelpRequested += new HelpEventHandler(HelpRequested);
            }
        }

        /// <summary>
        /// Unregister relevant event handler
        /// </summary>
        /// <param name="dialog"> Preferences dialog object which raised the events</param>
        private void UnregisterEventListener(DSWorkingViewPreferencesDialog dialog) {
            if (dialog != null) {

                // Events
                dialog.SelectGraphicalWindows -= new EventHandler<EventArgs>(SelectGraphicalWindowsRequested);
                dialog.GetPreferences -= new EventHandler<EventArgs>(GetPreferencesFromExistingWindowsRequested);
                dialog.ImportPreferences -= new EventHandler<EventArgs>(ImportPreferencesRequested);
                dialog.ExportPreferences -= new EventHandler<EventArgs>(ExportPreferencesRequested);
                dialog.SelectWorkingViews -= new EventHandler<EventArgs>(SelectWorkingViewsRequested);
                dialog.DialogApplied -= new EventHandler<EventArgs>(OnPreferencesDialogApplied);

                // Help
                dialog.HelpRequested -= new HelpEventHandler(HelpRequested);
            }
        }

        /// <summary>
        /// Forward the help request to the HCS help request
        /// </summary>
        private void HelpRequested(object sender, HelpEventArgs hlpevent) {
            // With no subscriber to HelpRequestedEvent the request is dropped.
            if (HelpRequestedEvent != null) {

                EventHandler<torneTec.ConfigurationDesk.HCSAccess.ChangeData.HelpRequestedEventArgs> tmpEvent = HelpRequestedEvent;
                if (tmpEvent != null) {

                    // Get handle of sender for main application window parenting 
                    IntPtr parentHandle = IntPtr.Zero;
                    // A sender that is not a Form gives a zero parent handle and the preferences
                    // dialog help id.
                    Form form = sender as Form;
                    if (form != null) {
                        parentHandle = form.Handle;
                    }

                    // Decide which help id should be used
                    int helpId;

                    // Example: help from the working view selection dialog, whose GraphicalWindows
                    // flag is false, sends HelpIDSelectWorkingViewsDialog; help from the
                    // preferences dialog sends HelpIDPreferencesDialog.
                    DSSelectGraphicalWindowsDialog selDialog = form as DSSelectGraphicalWindowsDialog;
                    if (selDialog == null) {
                        helpId = HelpIDPreferencesDialog;
                    } else {
                        helpId = selDialog.GraphicalWindows ? HelpIDSelectGraphicalWindowsDialog : HelpIDSelectWorkingViewsDialog;
                    }
                    // Forwards the chosen id, the original HelpEventArgs and the parent handle,
                    // with an empty string as the second argument.
                    HelpRequestedEvent(this, new torneTec.ConfigurationDesk.HCSAccess.ChangeData.HelpRequestedEventArgs(helpId,
                                                                                                                        string.Empty,
                                                                                                                        hlpevent,
                                                                                                                        parentHandle));
                }
            }
        }

        /// <summary>
        /// Handle callback from Serialization
        /// </summary>
        /// <param name="writer"> Used Writer</param>
        public void Serialize(XmlWriter writer) {
            // Stale links are pruned first, so arrangements no longer in the configuration are not
            // written.
            UpdatePreferencesDictionary();

            writer.WriteStartElement("Paps");
            
            // Each link becomes a Pant element whose Ahnm attribute holds the arrangement's
            // hierarchical name, followed by the set's serialized form; DeSerialize resolves that
            // name back to an arrangement.
            foreach (torneTec.HostCoreServer.SystemConfiguration.IArrangement arr in s_dictWorkingViewPreferences.Keys) {
                
                writer.WriteStartElement("Pant");
                
                writer.WriteStartAttribute("Ahnm");
                writer.WriteValue(arr.GetHierarchicalName());
                writer.WriteEndAttribute();

                DSWorkingViewPreferencesBase pref = s_dictWorkingViewPreferences[arr];
                pref.Serialize(writer);
                
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Handle callback from Serialization
        /// </summary>
        /// <param name="reader"> Used Reader</param>
        public void DeSerialize(XmlReader reader) {

            // Links are cleared even when reader is null, so a deserialization without data leaves
            // no links.
            s_dictWorkingViewPreferences.Clear();
            if (reader == null) {
                return;
            }

            // Without a Paps element, or without a loaded system configuration, no links are
            // restored.
            if (reader.ReadToFollowing("Paps")) {

                torneTec.HostCoreServer.SystemConfiguration.ISystemConfiguration sysConfig = ConfigurationController.SystemConfiguration;
                // Names can only be resolved against the current configuration, so it has to be
                // loaded before this section is read.
                if (sysConfig != null) {

                    while (reader.Read()) {
                        if (reader.Name == "Pant") {

                            string hierarchicalName = string.Empty;
                            if (reader.MoveToAttribute("Ahnm")) {
                                hierarchicalName = reader.ReadContentAsString();
                            }
                            // Pant elements with no or empty Ahnm, names the configuration does
                            // not resolve, and repeated arrangements are skipped; the first link
                            // for an arrangement wins.
                            if (!string.IsNullOrEmpty(hierarchicalName)) {
                                torneTec.HostCoreServer.SystemConfiguration.IArrangement arr = sysConfig.GetArrangementByName(hierarchicalName);

                                if (arr != null && !s_dictWorkingViewPreferences.ContainsKey(arr)) {

                                    DSWorkingViewPreferencesBase pref = new DSWorkingViewPreferences();
                                    // The set is read from the next Prs element after Pant; if
                                    // none follows, the arrangement is linked to a new set with
                                    // its initial values.
                                    if (reader.ReadToFollowing("Prs")) {
                                        pref.DeSerialize(reader);
                                    }
                                    s_dictWorkingViewPreferences.Add(arr, pref);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handle callback from Serialization
        /// </summary>
        /// <param name="section"> Serialization section which raised the event (serialize)</param>
        public void Serialize(SerializeSections section) {
            // Only the WorkingViewPreferences section triggers a write of the global file;
            // notifications for other sections, such as Windows, are ignored.
            if (section == SerializeSections.WorkingViewPreferences) {
                Serialize();
            }
        }

        /// <summary>
        /// Handle callback from Serialization
        /// </summary>
        /// <param name="section"> Serialization section which raised the event (deserialize)</param>
        public void DeSerialize(SerializeSections section) {
            // Only the WorkingViewPreferences section loads the global preferences file.
            if (section == SerializeSections.WorkingViewPreferences) {
               DeSerializeGlobalPreferencesData();
            }
        }

        #endregion

    }
}
