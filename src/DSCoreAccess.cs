using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using torneTec.Common.BasicDotNetControls;
using torneTec.Common.MessageHandler;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.Common.Services.ServiceProvider;
using torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages;
using torneTec.HostCoreServer.ApplicationFrame;
using torneTec.HostCoreServer.DataModel.Model;
using torneTec.HostCoreServer.DeviceListProvider;
using torneTec.HostCoreServer.HWSystem;
using torneTec.HostCoreServer.HWSystem.Configuration.Action;
using torneTec.HostCoreServer.HWSystem.Configuration.Interfaces.ComAccess;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.ProjectApplicationLib;
using ComAccessHardwareItem = torneTec.HostCoreServer.DeviceListProvider.ComAccess.IHardwareItem;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    /// <summary>
    /// Singleton
    /// </summary>
    public class DSCoreAccess : IDisposable, ICoreAccess
    {
        #region static fields
        /// <summary>
        /// Created on the first read of CoreAccessInstance and reused afterwards. The constructor
        /// is public, so instances made with new are separate from this one.
        /// </summary>
        private static DSCoreAccess s_CoreAccess;
        #endregion

        #region fields
        /// <summary>
        /// Most methods return Failed at once while this is null.
        /// </summary>
        private DsConfigurationController m_ConfigurationController;
        #endregion

        #region constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public DSCoreAccess()
        {
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Get / Set the configuration controller
        /// </summary>
        public DsConfigurationController ConfigurationController
        {
            get => m_ConfigurationController;
            set
            {
                // Every assignment, including null, is forwarded to the DevicesObserver singleton,
                // so both work with the same controller.
                m_ConfigurationController = value;

                // Has to be set here
                DevicesObserver.GetDevicesObserver().ConfigurationController = m_ConfigurationController;
            }
        }

        /// <summary>
        /// Returns the instance of the DSCoreAccess
        /// </summary>
        public static DSCoreAccess CoreAccessInstance
        {
            get
            {
                // This is the first creation point, and later reads return the same instance.
                s_CoreAccess ??= new DSCoreAccess();
                return s_CoreAccess;
            }
        }
        #endregion properties

        #region public methods

        /// <summary>
        /// Performs clean up
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Starts model analizing 
        /// </summary>
        /// <param name="retval">?</param>
        public void AnalyzeModel(out AccessResult retval)
        {
            // This stays Failed unless a model component exists and its AnalyzeModel returns true.
            retval = AccessResult.Failed;

            if (m_ConfigurationController == null)
            {
                return;
            }

            // First get the model topology component
            if (GetTopologyComponent(ComponentType.Model) is IModelActions iMA)
            {
                // perform analyzing
                if (iMA.AnalyzeModel())
                {
                    retval = AccessResult.Succeeded;
                    return;
                }
            }
        }
        /// <summary>
        ///  Cancels the hardware observation
        /// </summary>
        /// <param name="type">What Configuration shall be removed?</param>
        /// <param name="retval">?</param>
        public void RemoveTopology(ConfigurationType type, out AccessResult retval)
        {
            retval = AccessResult.Failed;

            if (m_ConfigurationController == null)
            {
                return;
            }

            switch (type)
            {
                case ConfigurationType.Model:
                    {
                        if (GetTopologyComponent(ComponentType.Model) is IModelActions iMA)
                        {
                            iMA.ClearModel();
                            retval = AccessResult.Succeeded;
                        }
                        break;
                    }
                case ConfigurationType.Device:
                    {
                        if (GetTopologyComponent(ComponentType.DeviceSimulation) is ITopologyComponent iTC)
                        {
                            iTC.ClearTopology();
                            retval = AccessResult.Succeeded;
                        }
                        break;
                    }
                case ConfigurationType.Hardware:
                    {
                        // Only the hardware component is accepted here, and it must implement
                        // ITopologySetter. After its topology is removed, the device observation
                        // is cancelled too.
                        if (GetTopologyComponent(ComponentType.Hardware) is ITopologySetter iTS)
                        {
                            iTS.RemoveTopology();
                            DevicesObserver.GetDevicesObserver().CancelObservation();

                            retval = AccessResult.Succeeded;
                        }
                        break;
                    }
                // Externalwiring also ends up in the default branch, so removing an external
                // wiring topology always reports Failed.
                case ConfigurationType.None:
                case ConfigurationType.Configuration:
                default:
                    retval = AccessResult.Failed;
                    break;
            }
        }

        /// <summary>
        /// Set the model path an optional the model initialization command.
        /// </summary>
        /// <param name="modelpath">the path to the model</param>
        /// <param name="bModelIni">Model initialization command is defined</param>
        /// <param name="smodelIni">the model initialization command</param>
        /// <param name="retval">a reference to a ?</param>
        public void CreateModelTopology(string modelpath, bool bModelIni, string smodelIni, out AccessResult retval)
        {
            retval = AccessResult.Failed;

            if (m_ConfigurationController == null)
            {
                return;
            }

            if (GetTopologyComponent(ComponentType.Model) is IModelActions iMA)
            {
                try
                {
                    // A failing SetModel does not stop the initialization command from being set.
                    // retval ends Failed if either step throws, and each failing step submits its
                    // own error message.
                    iMA.SetModel(modelpath, null);
                    retval = AccessResult.Succeeded;
                }
                catch (Exception)
                {
                    ErrorSetModelTopology ssmt = new ErrorSetModelTopology();
                    m_ConfigurationController.messageWrapper.Submit(ssmt);
                    retval = AccessResult.Failed;
                }
                // smodelIni is used only when bModelIni is true. It is ignored entirely when there
                // is no model component.
                if (bModelIni)
                {
                    try
                    {
                        iMA.SetModelInitializationCommand(smodelIni);
                    }
                    catch (Exception)
                    {
                        ErrorSetMdlIniCommand ssmic = new ErrorSetMdlIniCommand();
                        m_ConfigurationController.messageWrapper.Submit(ssmic);
                        retval = AccessResult.Failed;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the relative model path, and the function contained in code binary
        /// </summary>
        /// <param name="strModelPath">the relative path to the model</param>
        /// <param name="retval">a reference to a </param>
        public void GetRelativeModelPath(out string strModelPath, out AccessResult retval)
        {
            retval = AccessResult.Failed;
            strModelPath = string.Empty;

            strModelPath = GetModelPath(true);
            // GetModelPath yields an empty string, not null, when there is no model component.
            // That case still reports Succeeded with an empty path.
            if (strModelPath != null)
            {
                retval = AccessResult.Succeeded;
            }
        }

        /// <summary>
        /// Returns the abs path up to the model binary file or null if there is no model found
        /// </summary>
        /// <param name="strModelPath">the path to the model code</param>
        /// <param name="retval">a reference to a result state</param>
        public void GetReferencedModelPath(out string strModelPath, out AccessResult retval)
        {
            retval = AccessResult.Failed;
            strModelPath = string.Empty;

            strModelPath = GetModelPath(false);
            // Succeeded covers the empty-string case as well. Only a missing controller or a
            // throwing ReferencedModel read gives Failed.
            if (strModelPath != null)
            {
                retval = AccessResult.Succeeded;
            }
        }

        /// <summary>
        /// Sets the name of the topology file
        /// </summary>
        /// <param name="strFileName">the file name</param>
        /// <param name="type">?</param>
        /// <param name="retval">?</param>
        public void SetTopologyFileName(string strFileName, ConfigurationType type, out AccessResult retval)
        {
            retval = AccessResult.Failed;

            if (m_ConfigurationController == null)
            {
                return;
            }

            IDSApplication3 iDSA = m_ConfigurationController.ActiveApplication;
            if (iDSA != null)
            {
                // Both an active application and a core application of type ICoreApplication are
                // needed. Otherwise the result stays Failed.
                if (iDSA.CoreApplication is ICoreApplication iCA)
                {
                    // Succeeded is set first and reset only in the default branch. None and
                    // Configuration therefore assign nothing and report Failed.
                    retval = AccessResult.Succeeded;
                    switch (type)
                    {
                        case ConfigurationType.Model:
                            {
                                iCA.ModelTopologyFileName = strFileName;
                                break;
                            }
                        case ConfigurationType.Externalwiring:
                            {
                                iCA.ExternalWiringFileName = strFileName;
                                break;
                            }
                        case ConfigurationType.Hardware:
                            {
                                iCA.HWTopologyFileName = strFileName;
                                break;
                            }
                        case ConfigurationType.Device:
                            {
                                iCA.DeviceTopologyFileName = strFileName;
                                break;
                            }
                        default:
                            {
                                retval = AccessResult.Failed;
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the directory
        /// </summary>
        /// <param name="path">the new Path</param>
        /// <param name="type">The Configuration Type for wich the path should be set</param>
        /// <param name="retval">?</param>
        public void SetApplicationAbsolutDirectoryPath(string path, ConfigurationType type, out AccessResult retval)
        {
            retval = AccessResult.Failed;

            if (m_ConfigurationController == null)
            {
                return;
            }

            IDSApplication3 iDSA = m_ConfigurationController.ActiveApplication;
            if (iDSA != null)
            {
                if (iDSA.CoreApplication is ICoreApplication ica)
                {
                    EApplicationDirTypes dirType = EApplicationDirTypes.Empty;
                    retval = AccessResult.Succeeded;

                    switch (type)
                    {
                        case ConfigurationType.Model:
                            {
                                dirType = EApplicationDirTypes.Models;
                                break;
                            }
                        case ConfigurationType.Externalwiring:
                            {
                                dirType = EApplicationDirTypes.ExternalWiring;
                                break;
                            }
                        case ConfigurationType.Hardware:
                            {
                                dirType = EApplicationDirTypes.HardwareConfigurations;
                                break;
                            }
                        case ConfigurationType.Device:
                            {
                                dirType = EApplicationDirTypes.DeviceSimulationConfigurations;
                                break;
                            }
                        // Returning here keeps EApplicationDirTypes.Empty from ever reaching
                        // SetApplicationAbsDirPath.
                        default:
                            retval = AccessResult.Failed;
                            return;
                    }

                    ica.SetApplicationAbsDirPath(dirType, path);
                }
            }
        }

        /// <summary>
        /// Reads in a topology file
        /// </summary>
        /// <param name="path">the path to the topology file</param>
        /// <param name="type">the configuration type of the topology file</param>
        /// <param name="retval">a rerference to the success state of the operation</param>
        public void SetTopologyFromFile(string path, ConfigurationType type, out AccessResult retval)
        {
            retval = AccessResult.Failed;

            if (m_ConfigurationController == null)
            {
                return;
            }

            if (!MapConfigurationToComponentEnum(type, out ComponentType ct))
            {
                return;
            }

            if (GetTopologyComponent(ct) is not ITopologyComponent iTC)
            {
                return;
            }

            IList readList = iTC.ReadTopologyFile(path);
            if (readList == null)
            {
                // A null list means the file could not be read. The user gets an error naming the
                // path and retval stays Failed.
                ErrorReadTopologyFile ssrtf = new ErrorReadTopologyFile(path);
                // Submit error message
                m_ConfigurationController.messageWrapper.Submit(ssrtf);
                return;
            }
            else
            {
                // Entries that are not ITreeItem are skipped without notice. An empty list adds
                // nothing and still reports Succeeded. The existing topology is not cleared here
                // first.
                foreach (object o in readList)
                {
                    if (o is ITreeItem treeItem)
                    {
                        // add every found topology
                        iTC.AddToTopology(treeItem);
                    }
                }
                retval = AccessResult.Succeeded;

                if (ct == ComponentType.Hardware)
                {
                    // The state is forced to Offline before the search. If FindEqualDevice then
                    // assigns a matching device, that assignment switches it to Online, so Offline
                    // remains only when nothing was assigned.
                    m_ConfigurationController.ConfigurationObserver.SetConnectionState(DSSetupMode.Offline);

                    // Find equal topology
                    FindEqualDevice(true, out _);
                }
            }
        }

        /// <summary>
        /// import a file as a certain type
        /// </summary>
        /// <param name="strPath">the path of the file</param>
        /// <param name="importType">the type of the file(for example platform independet)</param>
        /// <param name="type">the configuration type of the component wich should import the file (for example driver component)</param>
        /// <param name="retval">a reference to an AccessResult</param>
        public void SetTopologyByFileImport(string strPath, string importType, ConfigurationType type, out AccessResult retval)
        {
            retval = AccessResult.Failed;

            if (m_ConfigurationController == null)
            {
                return;
            }

            if (!MapConfigurationToComponentEnum(type, out ComponentType ct))
            {
                return;
            }

            if (GetTopologyComponent(ct) is not ITopologyComponent iTC)
            {
                return;
            }

            m_ConfigurationController.ImportFile(iTC, strPath, importType, out bool bResult);
            if (bResult)
            {
                retval = AccessResult.Succeeded;
            }
        }

        /// <summary>
        /// Compares the current topology with the topology of the file.
        /// </summary>
        /// <param name="strPath">the path of the topology to compare with the current topology</param>
        /// <param name="parentWindow">?</param>
        /// <param name="type">the configuration type compatible to the current comparing</param>
        /// <param name="retval">a reference to an retval</param>
        public void CompareTopology(string strPath, nint parentWindow, ConfigurationType type, out AccessResult retval)
        {
            retval = AccessResult.Failed;
            if (m_ConfigurationController == null)
            {
                return;
            }

            // The collector is created before the mapping, so an unmapped type returns Failed
            // without submitting anything.
            TopologyComparisonDifferenceCollector tcdc = new TopologyComparisonDifferenceCollector();

            if (!MapConfigurationToComponentEnum(type, out ComponentType ct))
            {
                return;
            }

            if (GetTopologyComponent(ct) is not ITopologyComponent iTC)
            {
                return;
            }

            IList readList = iTC.ReadTopologyFile(strPath);
            // Succeeded means the comparison ran and its messages were submitted, not that the
            // topologies are compatible.
            iTC.CheckCompatibility(readList, tcdc);

            tcdc.SubmitCollectedMessages(true, parentWindow);
            retval = AccessResult.Succeeded;
        }


        /// <summary>
        /// Exports a topology file
        /// </summary>
        /// <param name="strFileName">Filename of topology file</param>
        /// <param name="strType">?</param>
        /// <param name="type">the configuration t</param>
        /// <param name="retval">the type of the technical domain to write. For example XMLConf couldbe a valid format</param>
        public void ExportFile(string strFileName, string strType, ConfigurationType type, out AccessResult retval)
        {
            retval = AccessResult.Failed;

            if (m_ConfigurationController == null)
            {
                return;
            }

            ITopologyComponent? theComp = null;
            // Configuration skips the component lookup and passes a null component, which the
            // controller receives for a complete configuration export. None fails in the mapping
            // below.
            if (type != ConfigurationType.Configuration)
            {
                if (!MapConfigurationToComponentEnum(type, out ComponentType ct))
                {
                    return;
                }

                if (GetTopologyComponent(ct) is not ITopologyComponent iTC)
                {
                    return;
                }
                theComp = iTC;
            }

            // otherwise: Complete configuration export requested
            m_ConfigurationController.ExportFile(theComp, strFileName, strType, out bool bResult);
            if (bResult)
            {
                retval = AccessResult.Succeeded;
            }
        }

        /// <summary>
        /// Saves the configuration to the specified file path
        /// </summary>
        /// <param name="strPath">the path to the topology file</param>
        /// <param name="type">the configuration type of the compnent wich should serialize its configuration</param>
        /// <param name="retval">a reference to an retval</param>
        public void WriteTopologyFile(string strPath, ConfigurationType type, out AccessResult retval)
        {
            retval = AccessResult.Failed;

            if (m_ConfigurationController == null)
            {
                return;
            }

            if (!MapConfigurationToComponentEnum(type, out ComponentType ct))
            {
                return;
            }

            if (GetTopologyComponent(ct) is ITopologyComponent iTC)
            {
                // Succeeded is set once WriteTopologyFile returns. Any exception it throws
                // propagates to the caller.
                iTC.WriteTopologyFile(strPath);
                retval = AccessResult.Succeeded;
            }
        }

        /// <summary>
        /// fills the topology component with hardware component/ device simulation?
        /// </summary>
        /// <param name="type">the configuration type</param>
        /// <param name="retval">a reference to an retval</param>
        public void FillTopology(ConfigurationType type, out AccessResult retval)
        {
            retval = AccessResult.Failed;

            if (m_ConfigurationController == null)
            {
                return;
            }

            switch (type)
            {
                case ConfigurationType.None:
                    break;
                case ConfigurationType.Model:
                    break;
                case ConfigurationType.Externalwiring:
                    break;
                case ConfigurationType.Hardware:
                    break;
                case ConfigurationType.Device:
                    break;
                case ConfigurationType.Configuration:
                    break;
            }
        }

        /// <summary>
        /// Removes all the items from the specific topology
        /// </summary>
        /// <param name="type">the configuration type of the component</param>
        /// <param name="retval">a reference to an retval</param>
        public void ClearTopology(ConfigurationType type, out AccessResult retval)
        {
            retval = AccessResult.Failed;

            if (m_ConfigurationController == null)
            {
                return;
            }

            if (!MapConfigurationToComponentEnum(type, out ComponentType ct))
            {
                return;
            }

            // Unregister change handler for the topology tree
            if (ct == ComponentType.DeviceSimulation)
            {
                m_ConfigurationController.CoreEventsManager.UnRegisterForTreeChangedEvents();
            }

            if (GetTopologyComponent(ct) is ITopologyComponent iTC)
            {
                iTC.ClearTopology();
                retval = AccessResult.Succeeded;
            }
        }

        /// <summary>
        /// do a help function (for example compare)
        /// </summary>
        /// <param name="ps">An array of objects specifying other parameters that way be needed.</param>
        /// <param name="retval">contains an AccessResult value indicating the result.</param>
        public void DoBySimplifiedCoreAccess(object[] ps, out AccessResult retval)
        {
            retval = AccessResult.Failed;
        }

        /// <summary>
        /// Gets information out of the CoreAccessModel (for example enabled)
        /// </summary>
        /// <param name="ps">contains arbitrary objects as needed for the particular function</param>
        /// <param name="retval">contains an AccessResult value indicating the result.</param>
        public void GetBySimplifiedCoreAccess(object[] ps, out AccessResult retval)
        {
            retval = AccessResult.Failed;
        }

        /// <summary>
        /// Gives the Initialization Command back
        /// </summary>
        /// <param name="strCommand">Initialization Command</param>
        /// <param name="retval">contains an AccessResult value indicating the result.</param>
        public void GetModelInitializationCommand(out string strCommand, out AccessResult retval)
        {
            retval = AccessResult.Failed;
            strCommand = string.Empty;
            if (m_ConfigurationController == null)
            {
                return;
            }

            if (GetTopologyComponent(ComponentType.Model) is not IModelActions iMA)
            {
                return;
            }

            try
            {
                strCommand = iMA.GetModelInitializationCommand();
                retval = AccessResult.Succeeded;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets the model initialization command
        /// </summary>
        /// <param name="strModelCommand">the Model Command to be set</param>
        /// <param name="retval">contains an AccessResult value indicating the result.</param>
        public void SetModelInitializationCommand(string strModelCommand, out AccessResult retval)
        {
            retval = AccessResult.Failed;

            if (m_ConfigurationController == null)
            {
                return;
            }

            if (GetTopologyComponent(ComponentType.Model) is not IModelActions iMA)
            {
                return;
            }

            try
            {
                iMA.SetModelInitializationCommand(strModelCommand);
                retval = AccessResult.Succeeded;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Export HCTs
        /// </summary>
        /// <param name="strFileType">the type of the file</param>
        /// <param name="strPath">the path to the exported topology file</param>
        /// <param name="complete">complete?</param>
        /// <param name="possible">?</param>
        /// <param name="retval">contains an AccessResult value indicating the result.</param>
        public void ExportFileEx(string strFileType, string strPath, bool complete, out bool possible, out AccessResult retval)
        {
            possible = false;
            retval = AccessResult.Failed;

            if (m_ConfigurationController == null)
            {
                return;
            }

            if (m_ConfigurationController.SystemConfiguration == null)
            {
                return;
            }

            possible = m_ConfigurationController.SystemConfiguration.ExportFile(strFileType, strPath, complete);
            // Succeeded only says a system configuration existed. Whether the export worked is
            // reported through possible.
            retval = AccessResult.Succeeded;
        }

        /// <summary>
        /// Indication of processor state 
        /// </summary>
        /// <param name="bIdle">?</param>
        /// <param name="retval">contains an AccessResult value indicating the result.</param>
        public void IsProcessorIdle(out bool bIdle, out AccessResult retval)
        {
            bIdle = false;
            retval = AccessResult.Failed;
            if (m_ConfigurationController == null)
            {
                return;
            }

            var procStat = m_ConfigurationController.CheckProcessorState();
            // Only modeIdle counts as idle. Any other state gives false together with Succeeded.
            bIdle = procStat == ProcessorState.modeIdle;
            retval = AccessResult.Succeeded;
        }

        /// <summary>
        /// set the configuration from HW
        /// </summary>
        /// <param name="snumber">SN of HW device</param>
        /// <param name="retval">contains an AccessResult value indicating the result.</param>
        public void SetTopologyFromHardware(uint snumber, out AccessResult retval)
        {
            retval = AccessResult.Failed;

            // The serial number must belong to a currently connected device. A successful
            // assignment also starts observing it and sets the state to Online.
            ICommonDeviceHandle iCDH = GetDeviceHandleBySerialNumber(snumber);
            if (iCDH == null)
            {
                return;
            }

            if (GetTopologyComponent(ComponentType.Hardware) is not ISystemConfigurationComponent iSCC)
            {
                return;
            }

            //sets the connection handle to the HW application component
            if (AssignHardwareToApplication(iSCC, iCDH))
            {
                retval = AccessResult.Succeeded;
            }
        }

        /// <summary>
        /// Find equal hardware device
        /// </summary>
        /// <param name="assigned">?</param>
        /// <param name="bdeviceFound">indicates that a device was found, maybe is not used</param>
        /// <param name="retval">contains an AccessResult value indicating the result.</param>
        public void FindEqualHwDevice(bool assigned, out bool bdeviceFound, out AccessResult retval)
        {
            retval = AccessResult.Failed;
            bdeviceFound = false;

            // The search runs only while neither Online nor in ModuleSetup. With assigned set it
            // may assign hardware and switch to Online. In those two states the result stays
            // Failed with no device found.
            if (m_ConfigurationController.ConfigurationObserver.ConnectionState != DSSetupMode.Online
                && m_ConfigurationController.ConfigurationObserver.ConnectionState != DSSetupMode.ModuleSetup)
            {
                bdeviceFound = FindEqualDevice(assigned, out retval);
            }

        }

        /// <summary>
        /// Returns the hostserver's topology and all found HW topologies for comparison in CCM
        /// </summary>
        /// <param name="snumber">SN of device</param>
        /// <param name="parentWindow">parenWindow</param>
        /// <param name="retval">contains an AccessResult value indicating the result.</param>
        public void CompareTopologyToDevice(uint snumber, nint parentWindow, out AccessResult retval)
        {
            retval = AccessResult.Failed;

            ICommonDeviceHandle iCDH = GetDeviceHandleBySerialNumber(snumber);
            if (iCDH == null)
            {
                return;
            }

            IHardwareItem iHI = iCDH.Inventory;
            if (iHI == null)
            {
                return;
            }

            if (m_ConfigurationController.ComparerObject == null)
            {
                return;
            }

            ISmartHilCompare ishc = m_ConfigurationController.ComparerObject.GetSmartHilComparer();
            ISystemConfigurationComponent iSCC = GetTopologyComponent(ComponentType.Hardware);
            if (ishc == null || iSCC == null)
            {
                return;
            }

            TopologyComparisonDifferenceCollector tcdc = new TopologyComparisonDifferenceCollector();

            // Only ComAccess inventories can be compared. Other inventory types return Failed
            // without submitting messages.
            if (iHI is not ComAccessHardwareItem comInventory)
            {
                return;
            }

            ishc.CheckCompatibility(iSCC, comInventory, tcdc);
            tcdc.SubmitCollectedMessages(true, parentWindow);

            // Succeeded means the comparison ran and its messages were submitted, not that the
            // device matches.
            retval = AccessResult.Succeeded;
        }

        /// <summary>
        /// find a HW which matches the ConfigurationFile
        /// </summary>
        /// <param name="assigned">?</param>
        /// <param name="ParentWindow">?</param>
        /// <param name="bDeviceFound">contains an AccessResult value indicating the result.</param>
        /// <param name="ac">?</param>
        public void FindMatchingDevice(bool assigned, nint ParentWindow, out bool bDeviceFound, out AccessResult ac)
        {
            ac = AccessResult.Failed;
            // This resolves to the bool-returning overload with an AccessResult out parameter, not
            // to this method itself.
            bDeviceFound = FindMatchingDevice(assigned, ParentWindow, out ac);
        }

        /// <summary>
        /// Refresh the state of modules
        /// </summary>
        /// <param name="direction">?</param>
        /// <param name="retval">contains an AccessResult value indicating the result.</param>
        public void DoStartModuleSetupMode(long direction, out AccessResult retval)
        {
            retval = AccessResult.Failed;

            ISystemConfigurationComponent iSCC = GetTopologyComponent(ComponentType.Hardware);
            if (iSCC == null)
            {
                return;
            }

            if (iSCC is not IHardwareConfig iHC)
            {
                return;
            }

            // Check the connection state
            if (m_ConfigurationController.ConfigurationObserver.ConnectionState != DSSetupMode.Online)
            {
                return;
            }

            if (DevicesObserver.GetDevicesObserver().OnlineDevice is not IRpDeviceHandle iRDH)
            {
                return;
            }

            // The device must accept the SetupMode restriction before any transfer. On refusal, an
            // error is submitted and nothing is read or written.
            if (!iRDH.RestrictAccess(Constants.RpAccessRestriction.SetupMode))
            {
                FailToSetRestrictionLevel ssrrl = new FailToSetRestrictionLevel();
                // Submit error message
                m_ConfigurationController.messageWrapper.Submit(ssrrl);
                return;
            }

            // Only 1 (write) and 2 (read) do anything. Any other direction leaves the result
            // Failed even though the SetupMode restriction has already been applied.
            if (direction == 1/*Direction Write*/)
            {
                // Transfer current settings to the device.
                try
                {
                    iHC.WriteConfiguration();
                    retval = AccessResult.Succeeded;
                }
                catch
                {
                }
            }
            else if (direction == 2/*Direction Read*/)
            {
                // Retrieve current settings from the device. 
                try
                {
                    iHC.ReadConfiguration();
                    retval = AccessResult.Succeeded;

                    // After reading from the device, the local configuration has changed, so it is
                    // flagged as modified. This happens only when ReadConfiguration did not throw.
                    m_ConfigurationController.ConfigurationObserver.ConfigurationModified();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Stops the  SetupMode.
        /// </summary>
        /// <param name="retval">contains an AccessResult value indicating the result.</param>
        public void DoStopModuleSetupMode(out AccessResult retval)
        {
            retval = AccessResult.Failed;

            //Get restriction level back to normal, level 0。
            //Set level zero, no restriction!
            if (DevicesObserver.GetDevicesObserver().OnlineDevice is not IRpDeviceHandle iRDH)
            {
                // With no online device there is nothing to release, so the state is simply set
                // Offline and the result stays Failed.
                m_ConfigurationController.ConfigurationObserver.SetConnectionState(DSSetupMode.Offline);
                return;
            }


            if (!iRDH.RestrictAccess(Constants.RpAccessRestriction.Nothing))
            {
                // If the restriction cannot be lifted, the connection state is left unchanged and
                // the result is Failed.
                FailToSetRestrictionLevel ssrrl = new FailToSetRestrictionLevel();
                // Submit error message
                m_ConfigurationController.messageWrapper.Submit(ssrrl);
                return;
            }

            retval = AccessResult.Succeeded;
            // We have to set this here else the subscriptions will not be removed
            // and you can not disable a device
            m_ConfigurationController.ConfigurationObserver.SetConnectionState(DSSetupMode.Online);
        }

        /// <summary>
        /// Returns the requested topology component
        /// </summary>
        /// <param name="t">the configuration type of the requested component</param>
        /// <returns>the requested topology component</returns>
        private ITopologyComponent GetTopologyComponent(ComponentType t)
        {
            if (m_ConfigurationController.SystemConfiguration != null)
            {
                // This is a hard cast: a component that does not implement ITopologyComponent
                // throws InvalidCastException rather than yielding null. A null component passes
                // through as null. Callers must ensure m_ConfigurationController is not null,
                // since it is dereferenced here without a check.
                return (ITopologyComponent)m_ConfigurationController.SystemConfiguration.GetComponent(t);
            }

            return null;
        }
        /// <summary>
        /// compares the current hardware topology with the given topology
        /// </summary>
        /// <param name="path">the path to the topology file</param>
        /// <param name="type">the configuration type</param>
        /// <returns>AccessResult</returns>
        private AccessResult CompareTopology(string path, ConfigurationType type)
        {
            TopologyComparisonDifferenceCollector tcdc = new TopologyComparisonDifferenceCollector();

            if (!MapConfigurationToComponentEnum(type, out ComponentType ct))
            {
                return AccessResult.Failed;
            }

            if (GetTopologyComponent(ct) is not ITopologyComponent iTC)
            {
                return AccessResult.Failed;
            }

            IList readList = iTC.ReadTopologyFile(path);

            iTC.CheckCompatibility(readList, tcdc);
            // This is the same comparison as the public overload, but without a parent window.
            tcdc.SubmitCollectedMessages(true, IntPtr.Zero);
            return AccessResult.Succeeded;
        }

        /// <summary>
        /// Mapps from one configuration Type to an ComponentType
        /// </summary>
        /// <param name="t">the configuration type</param>
        /// <param name="type">the component type</param>
        /// <returns>a flag which indicates if a mapping was possible</returns>
        private bool MapConfigurationToComponentEnum(ConfigurationType t, out ComponentType type)
        {
            bool success = true;

            switch (t)
            {
                case ConfigurationType.Model:
                    type = ComponentType.Model;
                    break;
                case ConfigurationType.Externalwiring:
                    type = ComponentType.ExternalWiring;
                    break;
                case ConfigurationType.Hardware:
                    type = ComponentType.Hardware;
                    break;
                case ConfigurationType.Device:
                    type = ComponentType.DeviceSimulation;
                    break;
                default:
                    success = false;
                    // On failure, type is set to Hardware only to satisfy the out parameter.
                    // Callers must check the returned flag, otherwise None or Configuration would
                    // act on the hardware component.
                    type = ComponentType.Hardware;
                    break;
            }

            return success;
        }

        /// <summary>
        /// Gets the Model Path(...)
        /// </summary>
        /// <param name="relative">?</param>
        /// <returns>the model path</returns>
        private string GetModelPath(bool relative)
        {

            if (m_ConfigurationController == null)
            {
                // Null is returned only when there is no controller or reading the path throws.
                // When the model component is missing, the result is an empty string, so callers
                // treat that as success with an empty path.
                return null;
            }
            // The as cast gives null for a component that is not IModelActions, which then yields
            // an empty path.
            IModelActions iMA = GetTopologyComponent(ComponentType.Model) as IModelActions;

            string strModelPath = string.Empty;

            if (iMA != null)
            {
                try
                {
                    if (relative)
                    {
                        strModelPath = iMA.RelativeModelPath;
                    }
                    else
                    {
                        strModelPath = iMA.ReferencedModel;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }

            return strModelPath;
        }

        /// <summary>
        /// Find a dev device with the same topology
        /// </summary>
        /// <param name="l">the list of connected UI devices</param>
        /// <param name="retval">a reference to an significant result</param>
        /// <returns>the UI device containing similar conditions as the HserverC0</returns>
        private ICommonDeviceHandle FindEqualDevice(IList l, out AccessResult retval)
        {
            retval = AccessResult.Failed;
            // get the current topology component
            if (GetTopologyComponent(ComponentType.Hardware) is not ITopologyComponent iTC)
            {
                return null;
            }

            IList liste = iTC.TreeRoots;

            // No root found...
            if (liste == null || liste.Count <= 0)
            {
                return null;
            }

            // Get the root of the tree
            ITreeItem itreeroot = (ITreeItem)liste[0];

            if (m_ConfigurationController.CoreEventsManager == null)
            {
                return null;
            }

            var connectedDevices = m_ConfigurationController.CoreEventsManager.ListOfConnectedDevices;

            if (connectedDevices != null)
            {
                foreach (ICommonDeviceHandle device in connectedDevices)
                {
                    IHardwareItem inventory = device.Inventory;
                    if (inventory == null || !inventory.UpdateRequired)
                    {
                        if (m_ConfigurationController.ComparerObject == null)
                        {
                            // A missing comparer ends the search at the first eligible device,
                            // returning null with Failed.
                            return null;
                        }

                        ITopologyEqualCompare itec = m_ConfigurationController.ComparerObject.GetTopologyEqualComparer();
                        if (itec != null)
                        {
                            // retval becomes Succeeded as soon as a comparer exists, before and
                            // regardless of a match. A null return with Succeeded means the search
                            // ran and found nothing.
                            retval = AccessResult.Succeeded;
                            if (inventory is ComAccessHardwareItem comInventory)
                            {
                                if (itec.MatchTreeRoot(itreeroot, comInventory))
                                {
                                    return device;
                                }
                            }
                        }

                    }
                }
            }
            // did not find equal devive
            return null;
        }
        /// <summary>
        /// tries to find equal hardware
        /// </summary>
        /// <param name="bTakeOver">?</param>
        /// <param name="retval">reference to the success of the tried operation</param>
        /// <returns>a boolean indicating if a device was found or not</returns>
        public bool FindEqualDevice(bool bTakeOver, out AccessResult retval)
        {
            bool bFound = false;
            retval = AccessResult.Failed;

            if (m_ConfigurationController.SystemConfiguration == null)
            {
                return bFound;
            }

            if (GetTopologyComponent(ComponentType.Hardware) is not ITopologyComponent iTC)
            {
                return bFound;
            }
            // Only the first tree root of the hardware topology is matched against each connected
            // device's inventory.
            ISystemConfigurationComponent iSCC = iTC;
            // No root found...
            if (iSCC == null)
            {
                return bFound;
            }

            if (iSCC.TreeRoots is not IList list || list.Count <= 0)
            {
                return bFound;
            }

            // Get the root of the tree
            ITreeItem itreeroot = (ITreeItem)list[0];

            // Get the list of the UI device handles
            ICollection<ICommonDeviceHandle> icdhList = m_ConfigurationController.CoreEventsManager.ListOfConnectedDevices;
            if (icdhList == null || icdhList.Count == 0)
            {
                // Having no connected devices counts as a completed search. The result is
                // Succeeded with bFound false, which differs from the early returns above, where
                // the result stays Failed.
                retval = AccessResult.Succeeded;
                return bFound;
            }

            foreach (ICommonDeviceHandle device in icdhList)
            {
                IHardwareItem inventory = device.Inventory;
                // A null inventory passes this filter but then fails the ComAccess pattern below,
                // so such a device is never matched.
                if (inventory == null || !inventory.UpdateRequired)
                {
                    if (m_ConfigurationController.ComparerObject == null)
                    {
                        return bFound;
                    }

                    ITopologyEqualCompare itec = m_ConfigurationController.ComparerObject.GetTopologyEqualComparer();
                    if (itec != null)
                    {
                        if (inventory is ComAccessHardwareItem comInventory)
                        {
                            // Is the HW the one HW we are looking for?
                            if (itec.MatchTreeRoot(itreeroot, comInventory))
                            {
                                if (bTakeOver)
                                {
                                    // assigns the device to the current topology
                                    if (!AssignHardwareToApplication(iSCC, device))
                                    {
                                        bFound = false;
                                        retval = AccessResult.Failed;
                                        ErrorAssignHardwareToApplication ssahta = new ErrorAssignHardwareToApplication();
                                        // Submit error message
                                        m_ConfigurationController.messageWrapper.Submit(ssahta);
                                        // A failed assignment ends the whole search, so later
                                        // devices that might also match are not tried. bFound and
                                        // retval both report failure.
                                        break;
                                    }
                                    else
                                    {
                                        retval = AccessResult.Succeeded;
                                        return true;
                                    }
                                }
                                else
                                {
                                    bFound = true;
                                    retval = AccessResult.Succeeded;
                                    break;
                                }
                            }
                            else
                            {
                                // A comparison that ran but did not match still reports Succeeded,
                                // so retval alone does not tell whether a device was found.
                                retval = AccessResult.Succeeded;
                            }
                        }

                    }
                }
            }
            return bFound;
        }

        /// <summary>
        /// tries to find a similar hardware compared to the data saved in the configuration file
        /// </summary>
        /// <param name="bTakeOver">?</param>
        /// <param name="ParentWindow">pointer to an parent window</param>
        /// <param name="ac">reference to the success of the tried operation</param>
        /// <returns>a boolean indicating if the device was found or not</returns>
        public bool FindMatchingDevice(bool bTakeOver, nint ParentWindow, out AccessResult ac)
        {
            bool bresult = false;
            ac = AccessResult.Failed;

            ComparerFactory comparerObject = m_ConfigurationController.ComparerObject;

            if (comparerObject == null)
            {
                return bresult;
            }

            ITopologyApplicationCompare itopologyApplicationCompare = comparerObject.GetTopologyApplicationComparer();

            // Check if a comparer is available
            if (itopologyApplicationCompare == null)
            {
                return bresult;
            }

            ISystemConfigurationComponent iSysConfigComponent = null;

            // Get server component
            iSysConfigComponent = m_ConfigurationController.GetSysConfComponent(ComponentType.Hardware);

            // There is no hardware configuration loaded
            if (iSysConfigComponent == null)
            {
                return bresult;
            }

            ICollection<ICommonDeviceHandle> handleList = m_ConfigurationController.CoreEventsManager.ListOfConnectedDevices;

            if (handleList == null || handleList.Count <= 0)
            {
                return bresult;
            }

            HWTCompatibility compatibilityResult = HWTCompatibility.FullMismatch;
            foreach (ICommonDeviceHandle deviceHandle in handleList)
            {
                // Devices whose inventory is missing, is not a ComAccess item, or still needs an
                // update are skipped without being compared.
                if (deviceHandle.Inventory is not ComAccessHardwareItem inventory || inventory.UpdateRequired)
                {
                    continue;
                }

                TopologyComparisonDifferenceCollector tcdc = new TopologyComparisonDifferenceCollector();

                compatibilityResult = itopologyApplicationCompare.CheckCompatibility2(iSysConfigComponent, inventory, tcdc);
                switch (compatibilityResult)
                {
                    case HWTCompatibility.IdenticalHardware:
                        if (bTakeOver)
                        {
                            QuestionAssignHardware qah = new QuestionAssignHardware(deviceHandle.SerialNumber);
                            
                            // Answering No leaves ac Succeeded and moves on to the next connected
                            // device. It does not end the search, so the user can be asked about
                            // several identical devices in turn.
                            if (m_ConfigurationController.messageWrapper.Submit(qah) == DialogResultCode.No)
                            {
                                ac = AccessResult.Succeeded;
                                continue;
                            }
                            else if (!AssignHardwareToApplication(iSysConfigComponent, deviceHandle))
                            {
                                bresult = false;
                                ac = AccessResult.Failed;
                                ErrorAssignHardwareToApplication ssahta = new ErrorAssignHardwareToApplication();
                                // Submit error message
                                m_ConfigurationController.messageWrapper.Submit(ssahta);
                                // A failed assignment goes on to the next device. FindEqualDevice
                                // instead stops at the first failed assignment. The final ac
                                // reflects only the last device that reached one of the handled
                                // cases.
                                continue;
                            }
                            else
                            {
                                ac = AccessResult.Succeeded;
                                return true; // matching device found
                            }
                        }
                        else
                        {
                            ac = AccessResult.Succeeded;
                            return true; // matching device found
                        }
                    case HWTCompatibility.AdditionlHardwareArePresent:
                    case HWTCompatibility.RequestedHardwareArePresentButPartlyUnused:
                        if (bTakeOver)
                        {

                            QuestionHardwareNoCompatible qhnc = new QuestionHardwareNoCompatible(deviceHandle.SerialNumber);
                            IContext context = m_ConfigurationController.messageWrapper.CreateContext(qhnc);
                            // The collected differences are submitted before the question is
                            // shown, because the context was only created on the line above. The
                            // user therefore sees what differs before deciding whether to assign.
                            tcdc.SubmitCollectedMessages(true, ParentWindow);

                            if (context.Show() == DialogResultCode.No)
                            {
                                ac = AccessResult.Succeeded;
                                continue;
                            }
                            else if (!AssignHardwareToApplication(iSysConfigComponent, deviceHandle))
                            {
                                bresult = false;
                                ac = AccessResult.Failed;
                                ErrorAssignHardwareToApplication ssahta = new ErrorAssignHardwareToApplication();
                                // Submit error message
                                m_ConfigurationController.messageWrapper.Submit(ssahta);
                                continue;
                            }
                            else
                            {
                                ac = AccessResult.Succeeded;
                                return true; // matching device found
                            }
                        }
                        else
                        {
                            ac = AccessResult.Succeeded;
                            return true; // matching device found
                        }
                    case HWTCompatibility.FullMismatch:
                        bresult = false;
                        ac = AccessResult.Succeeded;
                        continue;
                    // Any other compatibility value leaves ac and bresult untouched and the loop
                    // goes on to the next device.
                    default:
                        break;
                }
            }
            return bresult; // DidNotFind
        }

        /// <summary>
        /// Returns the DeviceHandle for a specific SN.
        /// </summary>
        /// <param name="snumber">SN</param>
        /// <returns>DeviceHandle or null</returns>
        private ICommonDeviceHandle GetDeviceHandleBySerialNumber(uint snumber)
        {
            ICollection<ICommonDeviceHandle> icdhList = m_ConfigurationController.CoreEventsManager.ListOfConnectedDevices;
            if (icdhList == null)
            {
                return null;
            }

            foreach (ICommonDeviceHandle icdh in icdhList)
            {
                // The first connected device with this serial number is returned. The result is
                // null when the list is missing or no device matches.
                if (snumber == icdh.SerialNumber)
                {
                    return icdh;
                }
            }

            return null;
        }

        /// <summary>
        /// assign the current hardware topology to the found hardware
        /// </summary>
        /// <param name="iSCC">the topology component</param>
        /// <param name="iCDH">the hardware UI topology</param>
        /// <returns>a flag indicating if some implementations worked as planned</returns>
        private bool AssignHardwareToApplication(ISystemConfigurationComponent iSCC, ICommonDeviceHandle iCDH)
        {
            // Either argument being null ends the assignment before anything is changed.
            if (iSCC == null || iCDH == null)
            {
                return false;
            }

            // cast to ITopologySetter
            if (iSCC is not ITopologySetter its)
            {
                return false;
            }

            try
            {
                // Check if we were able to find a RPHardware
                if (iCDH.Inventory is not ComAccessHardwareItem iHI)
                {
                    return false;
                }

                // Set the hardware topology
                its.SetTopology(iHI);
                // The order is fixed: set the hardware topology, then observe the device, then
                // switch to Online. If a later step throws, the earlier steps stay in effect and
                // false is returned.
                DevicesObserver.GetDevicesObserver().Observe(iCDH);
                // Set online
                m_ConfigurationController.ConfigurationObserver.SetConnectionState(DSSetupMode.Online);
            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion private methods
    }
}
