namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("torneTec.ConfigurationDesk.ConfigurationManagerViews.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AddButtonWvP {
            get {
                return ResourceManager.GetString("AddButtonWvP", resourceCulture);
            }
        }
        
        internal static string AddPreferencesButtonWvP {
            get {
                return ResourceManager.GetString("AddPreferencesButtonWvP", resourceCulture);
            }
        }
        
        internal static string AdvancedCfg {
            get {
                return ResourceManager.GetString("AdvancedCfg", resourceCulture);
            }
        }
        
        internal static string AnalyzeModel {
            get {
                return ResourceManager.GetString("AnalyzeModel", resourceCulture);
            }
        }
        
        internal static string ApplyButtonWvP {
            get {
                return ResourceManager.GetString("ApplyButtonWvP", resourceCulture);
            }
        }
        
        internal static string ApplyToButtonWvP {
            get {
                return ResourceManager.GetString("ApplyToButtonWvP", resourceCulture);
            }
        }
        
        internal static string Block_changed {
            get {
                return ResourceManager.GetString("Block_changed", resourceCulture);
            }
        }
        
        internal static string CancelButtonWvP {
            get {
                return ResourceManager.GetString("CancelButtonWvP", resourceCulture);
            }
        }
        
        internal static string Channel_Name {
            get {
                return ResourceManager.GetString("Channel_Name", resourceCulture);
            }
        }
        
        internal static string ColumnHeaderAvailableLayouts {
            get {
                return ResourceManager.GetString("ColumnHeaderAvailableLayouts", resourceCulture);
            }
        }
        
        internal static string ColumnSchematicDeviceColumnHeader {
            get {
                return ResourceManager.GetString("ColumnSchematicDeviceColumnHeader", resourceCulture);
            }
        }
        
        internal static string ColumnSchematicFunctionColumnHeader {
            get {
                return ResourceManager.GetString("ColumnSchematicFunctionColumnHeader", resourceCulture);
            }
        }
        
        internal static string ColumnSchematicModelColumnHeader {
            get {
                return ResourceManager.GetString("ColumnSchematicModelColumnHeader", resourceCulture);
            }
        }
        
        internal static string ComReleaseExc {
            get {
                return ResourceManager.GetString("ComReleaseExc", resourceCulture);
            }
        }
        
        internal static string CONFIG_MGR {
            get {
                return ResourceManager.GetString("CONFIG_MGR", resourceCulture);
            }
        }
        
        internal static string ConfigDlgErr {
            get {
                return ResourceManager.GetString("ConfigDlgErr", resourceCulture);
            }
        }
        
        internal static string Configure {
            get {
                return ResourceManager.GetString("Configure", resourceCulture);
            }
        }
        
        internal static string CopyContextMenuItem {
            get {
                return ResourceManager.GetString("CopyContextMenuItem", resourceCulture);
            }
        }
        
        internal static string CreateWorkingAreaExc {
            get {
                return ResourceManager.GetString("CreateWorkingAreaExc", resourceCulture);
            }
        }
        
        internal static string DefaultPreferencesSetName {
            get {
                return ResourceManager.GetString("DefaultPreferencesSetName", resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        internal static string DeviceBrowserName {
            get {
                return ResourceManager.GetString("DeviceBrowserName", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap down {
            get {
                object obj = ResourceManager.GetObject("down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Download_Failed {
            get {
                return ResourceManager.GetString("Download_Failed", resourceCulture);
            }
        }
        
        internal static string Download_Succeeded {
            get {
                return ResourceManager.GetString("Download_Succeeded", resourceCulture);
            }
        }
        
        internal static string EditModelCommand {
            get {
                return ResourceManager.GetString("EditModelCommand", resourceCulture);
            }
        }
        
        internal static string Empty_Listview {
            get {
                return ResourceManager.GetString("Empty_Listview", resourceCulture);
            }
        }
        
        internal static string EquivalentCircuitDialogName {
            get {
                return ResourceManager.GetString("EquivalentCircuitDialogName", resourceCulture);
            }
        }
        
        internal static string ExportButtonWvP {
            get {
                return ResourceManager.GetString("ExportButtonWvP", resourceCulture);
            }
        }
        
        internal static string Failed {
            get {
                return ResourceManager.GetString("Failed", resourceCulture);
            }
        }
        
        internal static string File_Not_Found {
            get {
                return ResourceManager.GetString("File_Not_Found", resourceCulture);
            }
        }
        
        internal static string FileEditWarning {
            get {
                return ResourceManager.GetString("FileEditWarning", resourceCulture);
            }
        }
        
        internal static string Filling_CL {
            get {
                return ResourceManager.GetString("Filling_CL", resourceCulture);
            }
        }
        
        internal static string FunctionBrowserName {
            get {
                return ResourceManager.GetString("FunctionBrowserName", resourceCulture);
            }
        }
        
        internal static string FunctionModelInterfaceDisplayName {
            get {
                return ResourceManager.GetString("FunctionModelInterfaceDisplayName", resourceCulture);
            }
        }
        
        internal static string FunctionPhysicalInterfaceDisplayName {
            get {
                return ResourceManager.GetString("FunctionPhysicalInterfaceDisplayName", resourceCulture);
            }
        }
        
        internal static string HelpButtonWvP {
            get {
                return ResourceManager.GetString("HelpButtonWvP", resourceCulture);
            }
        }
        
        internal static string HelpMgrError {
            get {
                return ResourceManager.GetString("HelpMgrError", resourceCulture);
            }
        }
        
        internal static string HWResourceBrowserName {
            get {
                return ResourceManager.GetString("HWResourceBrowserName", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap icoCopy {
            get {
                object obj = ResourceManager.GetObject("icoCopy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icoGlobalWorkingView {
            get {
                object obj = ResourceManager.GetObject("icoGlobalWorkingView", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icoHasWorkingArea {
            get {
                object obj = ResourceManager.GetObject("icoHasWorkingArea", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icoNoWorkingArea {
            get {
                object obj = ResourceManager.GetObject("icoNoWorkingArea", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icoWorkingAreaSelected {
            get {
                object obj = ResourceManager.GetObject("icoWorkingAreaSelected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icoWorkingView {
            get {
                object obj = ResourceManager.GetObject("icoWorkingView", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Idle_Mode {
            get {
                return ResourceManager.GetString("Idle_Mode", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Image_Device {
            get {
                object obj = ResourceManager.GetObject("Image_Device", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_Function {
            get {
                object obj = ResourceManager.GetObject("Image_Function", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_GhostBlocks {
            get {
                object obj = ResourceManager.GetObject("Image_GhostBlocks", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_Model {
            get {
                object obj = ResourceManager.GetObject("Image_Model", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_MPCModule {
            get {
                object obj = ResourceManager.GetObject("Image_MPCModule", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_MpcNoPlugin {
            get {
                object obj = ResourceManager.GetObject("Image_MpcNoPlugin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_None {
            get {
                object obj = ResourceManager.GetObject("Image_None", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_NonTraceable {
            get {
                object obj = ResourceManager.GetObject("Image_NonTraceable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_NoPlugin {
            get {
                object obj = ResourceManager.GetObject("Image_NoPlugin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_PSModule {
            get {
                object obj = ResourceManager.GetObject("Image_PSModule", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_SCModule {
            get {
                object obj = ResourceManager.GetObject("Image_SCModule", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_Stack {
            get {
                object obj = ResourceManager.GetObject("Image_Stack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_System {
            get {
                object obj = ResourceManager.GetObject("Image_System", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_TRXModule {
            get {
                object obj = ResourceManager.GetObject("Image_TRXModule", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_TrxNoPlugin {
            get {
                object obj = ResourceManager.GetObject("Image_TrxNoPlugin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_Unit {
            get {
                object obj = ResourceManager.GetObject("Image_Unit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image_UnitNoPlugin {
            get {
                object obj = ResourceManager.GetObject("Image_UnitNoPlugin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ImportButtonWvP {
            get {
                return ResourceManager.GetString("ImportButtonWvP", resourceCulture);
            }
        }
        
        internal static string Interpret_XML {
            get {
                return ResourceManager.GetString("Interpret_XML", resourceCulture);
            }
        }
        
        internal static string Invalid_License {
            get {
                return ResourceManager.GetString("Invalid_License", resourceCulture);
            }
        }
        
        internal static string Layer {
            get {
                return ResourceManager.GetString("Layer", resourceCulture);
            }
        }
        
        internal static string License_Check_Error {
            get {
                return ResourceManager.GetString("License_Check_Error", resourceCulture);
            }
        }
        
        internal static string ManageComponentTableWindowCaption {
            get {
                return ResourceManager.GetString("ManageComponentTableWindowCaption", resourceCulture);
            }
        }
        
        internal static string ModelBrowserName {
            get {
                return ResourceManager.GetString("ModelBrowserName", resourceCulture);
            }
        }
        
        internal static string NameForDefaultPreferences {
            get {
                return ResourceManager.GetString("NameForDefaultPreferences", resourceCulture);
            }
        }
        
        internal static string No_Channel {
            get {
                return ResourceManager.GetString("No_Channel", resourceCulture);
            }
        }
        
        internal static string No_Contextmenu {
            get {
                return ResourceManager.GetString("No_Contextmenu", resourceCulture);
            }
        }
        
        internal static string No_HW_loaded {
            get {
                return ResourceManager.GetString("No_HW_loaded", resourceCulture);
            }
        }
        
        internal static string No_Item {
            get {
                return ResourceManager.GetString("No_Item", resourceCulture);
            }
        }
        
        internal static string NOT_Configurable {
            get {
                return ResourceManager.GetString("NOT_Configurable", resourceCulture);
            }
        }
        
        internal static string Not_Idle_Mode {
            get {
                return ResourceManager.GetString("Not_Idle_Mode", resourceCulture);
            }
        }
        
        internal static string Not_In_SetupMode {
            get {
                return ResourceManager.GetString("Not_In_SetupMode", resourceCulture);
            }
        }
        
        internal static string OkButtonWvP {
            get {
                return ResourceManager.GetString("OkButtonWvP", resourceCulture);
            }
        }
        
        internal static string On_Download {
            get {
                return ResourceManager.GetString("On_Download", resourceCulture);
            }
        }
        
        internal static string On_Read {
            get {
                return ResourceManager.GetString("On_Read", resourceCulture);
            }
        }
        
        internal static string OpacityLabelText {
            get {
                return ResourceManager.GetString("OpacityLabelText", resourceCulture);
            }
        }
        
        internal static string Opening_Dialog {
            get {
                return ResourceManager.GetString("Opening_Dialog", resourceCulture);
            }
        }
        
        internal static string Opening_failed {
            get {
                return ResourceManager.GetString("Opening_failed", resourceCulture);
            }
        }
        
        internal static string Opening_succeeded {
            get {
                return ResourceManager.GetString("Opening_succeeded", resourceCulture);
            }
        }
        
        internal static string PreferencesColumnTitel {
            get {
                return ResourceManager.GetString("PreferencesColumnTitel", resourceCulture);
            }
        }
        
        internal static string PreferencesGroupBoxText {
            get {
                return ResourceManager.GetString("PreferencesGroupBoxText", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap PropertiesMenuIcon {
            get {
                object obj = ResourceManager.GetObject("PropertiesMenuIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        internal static string Remove_Module {
            get {
                return ResourceManager.GetString("Remove_Module", resourceCulture);
            }
        }
        
        internal static string RemoveButtonWvP {
            get {
                return ResourceManager.GetString("RemoveButtonWvP", resourceCulture);
            }
        }
        
        internal static string Restoring_failed {
            get {
                return ResourceManager.GetString("Restoring_failed", resourceCulture);
            }
        }
        
        internal static string Restoring_succeeded {
            get {
                return ResourceManager.GetString("Restoring_succeeded", resourceCulture);
            }
        }
        
        internal static string Saving_failed {
            get {
                return ResourceManager.GetString("Saving_failed", resourceCulture);
            }
        }
        
        internal static string Saving_succeeded {
            get {
                return ResourceManager.GetString("Saving_succeeded", resourceCulture);
            }
        }
        
        internal static string Selected {
            get {
                return ResourceManager.GetString("Selected", resourceCulture);
            }
        }
        
        internal static string SelectGraphicalWindowButtonWvP {
            get {
                return ResourceManager.GetString("SelectGraphicalWindowButtonWvP", resourceCulture);
            }
        }
        
        internal static string SelectGraphicalWindowsCaption {
            get {
                return ResourceManager.GetString("SelectGraphicalWindowsCaption", resourceCulture);
            }
        }
        
        internal static string SelectWindowsColumnCaption {
            get {
                return ResourceManager.GetString("SelectWindowsColumnCaption", resourceCulture);
            }
        }
        
        internal static string SelectWorkingViewButtonWvP {
            get {
                return ResourceManager.GetString("SelectWorkingViewButtonWvP", resourceCulture);
            }
        }
        
        internal static string SelectWorkingViewColumnCaption {
            get {
                return ResourceManager.GetString("SelectWorkingViewColumnCaption", resourceCulture);
            }
        }
        
        internal static string SelectWorkingViewsCaption {
            get {
                return ResourceManager.GetString("SelectWorkingViewsCaption", resourceCulture);
            }
        }
        
        internal static string Set_Configuration {
            get {
                return ResourceManager.GetString("Set_Configuration", resourceCulture);
            }
        }
        
        internal static string Show {
            get {
                return ResourceManager.GetString("Show", resourceCulture);
            }
        }
        
        internal static string ShowChannelErr {
            get {
                return ResourceManager.GetString("ShowChannelErr", resourceCulture);
            }
        }
        
        internal static string ShowSelected {
            get {
                return ResourceManager.GetString("ShowSelected", resourceCulture);
            }
        }
        
        internal static string Slot {
            get {
                return ResourceManager.GetString("Slot", resourceCulture);
            }
        }
        
        internal static string Store_into_new_WorkingView {
            get {
                return ResourceManager.GetString("Store_into_new_WorkingView", resourceCulture);
            }
        }
        
        internal static string Succeeded {
            get {
                return ResourceManager.GetString("Succeeded", resourceCulture);
            }
        }
        
        internal static string TopologyDisplayName {
            get {
                return ResourceManager.GetString("TopologyDisplayName", resourceCulture);
            }
        }
        
        internal static string Unit {
            get {
                return ResourceManager.GetString("Unit", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap up {
            get {
                object obj = ResourceManager.GetObject("up", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Upade_CL_Succeeded {
            get {
                return ResourceManager.GetString("Upade_CL_Succeeded", resourceCulture);
            }
        }
        
        internal static string Update_CL {
            get {
                return ResourceManager.GetString("Update_CL", resourceCulture);
            }
        }
        
        internal static string Update_Failed {
            get {
                return ResourceManager.GetString("Update_Failed", resourceCulture);
            }
        }
        
        internal static string WorkingAreaDisplayName {
            get {
                return ResourceManager.GetString("WorkingAreaDisplayName", resourceCulture);
            }
        }
        
        internal static string WorkingViewBrowserName {
            get {
                return ResourceManager.GetString("WorkingViewBrowserName", resourceCulture);
            }
        }
        
        internal static string WorkingViewPreferencesDialogTitle {
            get {
                return ResourceManager.GetString("WorkingViewPreferencesDialogTitle", resourceCulture);
            }
        }
    }
}
