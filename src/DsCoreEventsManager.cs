/*
 * Turns device-list and system-configuration notifications into messages on the controller's
 * messageWrapper and into core events fired through the DSCoreEvents instance. The constructor
 * loads the device list provider by type name and subscribes to new-device detection. Each
 * detected handle is added to m_ListOfConnectedDevices and given handlers for invisibility,
 * inaccessibility and topology changes, which RemoveHWDeviceFromList and Dispose detach again.
 * Separate Register and Unregister pairs attach handlers for progress, configuration-dirty, tree,
 * arrangement and block events, and record each in a flag so the matching Unregister detaches only
 * what was attached. Dispose detaches the device and provider handlers, disposes the core events
 * object and makes later detection notifications return immediately.
 */
using System;
using System.Collections.Generic;
using torneTec.HostCoreServer.DeviceListProvider;
using torneTec.HostCoreServer.HWSystem;
using torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.HostCoreServer.ApplicationFrame;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
	/// <summary>
	/// Handles and Manages core events.
	/// The events will be forwarded to the core event instance.
	/// </summary>
	public class DsCoreEventsManager : IDisposable
	{
		/// <summary>
		/// Supplies the message wrapper, system configuration, core access and window manager that
		/// the handlers use; it is dereferenced without null checks throughout.
		/// </summary>
		private DsConfigurationController m_Controller;
        private DSCoreEvents m_CoreEvents;
        private HostCoreServer.DeviceListProvider.IDeviceListProviderSingleton m_deviceListProvider;
        /// <summary>
        /// Handles reported by the device list provider, in detection order; null if plugin loading
        /// threw in the constructor, and after Dispose.
        /// </summary>
        private ICollection<HostCoreServer.DeviceListProvider.ICommonDeviceHandle> m_ListOfConnectedDevices;
        /// <summary>
        /// Set once by Dispose; makes Dispose run its body only once and makes new-device
        /// notifications return immediately.
        /// </summary>
        private bool m_bdisposed;
        /// <summary>
        /// Each registration flag is set by its Register method; the tree, arrangement and block
        /// flags are cleared by their Unregister method unconditionally, the progress and
        /// configuration flags only when the handler was actually detached.
        /// </summary>
        private bool m_bregisteredForTreechangedEvent;
        private bool m_bregisteredForArrangementChanged;
        private bool m_bregisteredForProgressEvent;
        private bool m_bregisteredForConfChangedEvent;
        private bool m_bregisteredForBlockChangedEvent;

        public DsCoreEventsManager(DsConfigurationController con)
        {
            m_Controller = con;
            m_CoreEvents = DSCoreEvents.GetInstance;
            // Any exception from loading or subscribing is swallowed, leaving
            // m_ListOfConnectedDevices null; FindDeviceInfoBySerialnumber and
            // RemoveHWDeviceFromList then return null and false.
            try
            {
                //Get the IDeviceListProvider instance
                String loadablePlugin = "torneTec.HostCoreServer.DeviceListProvider.ComAccess.IDeviceListProviderSingleton";
                // Creates the provider from its full type name through the assembly loader.
                m_deviceListProvider = torneTec.HostCoreServer.AssemblyLoader.CreateObject<HostCoreServer.DeviceListProvider.IDeviceListProviderSingleton>(loadablePlugin);

                // If the provider has no instance, nothing is subscribed but the list is still
                // created, so detection adds no devices.
                if (m_deviceListProvider.Instance != null)
                {
                    HostCoreServer.DeviceListProvider.IDeviceListProvider dlp = m_deviceListProvider.Instance;
                    //Register for new detectet devices
                    dlp.OnNewDeviceDetected += new HostCoreServer.DeviceListProvider.NewDeviceDetectedEventHandler(dlp_OnNewDeviceDetected);
                }
                m_ListOfConnectedDevices = new List<HostCoreServer.DeviceListProvider.ICommonDeviceHandle>();
            }
            catch
            {
                //ignore error
            }
        }

        /// <summary>
        /// Exposes the same DSCoreEvents object the handlers fire through; null after Dispose.
        /// </summary>
        public DSCoreEvents CoreEventsInstance
        {
            get
            {
                return m_CoreEvents;
            }
        }

        /// <summary>
        /// Gets the list of all connected devices.
        /// </summary>
        public ICollection<HostCoreServer.DeviceListProvider.ICommonDeviceHandle> ListOfConnectedDevices
        {
            get
            {
               return m_ListOfConnectedDevices;
            }
        }

        /// <summary>
        /// Handles the Event NewDeviceDetected and creates a new message for the configuration observer.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">e.</param>
        private void dlp_OnNewDeviceDetected(object sender, HostCoreServer.DeviceListProvider.DeviceDetectedEventArgs e)
        {
            // Notifications arriving after Dispose are dropped, since the list and core events
            // have been cleared.
            if (m_bdisposed)
            {
                return;
            }

            HostCoreServer.DeviceListProvider.IRpDeviceHandle ipcm;
            HostCoreServer.DeviceListProvider.IHilDeviceHandle ihlh;
            ipcm = e.DeviceHandle as HostCoreServer.DeviceListProvider.IRpDeviceHandle;
            ihlh = e.DeviceHandle as HostCoreServer.DeviceListProvider.IHilDeviceHandle;
            
            // The handle is added without a duplicate check; FindDeviceInfoBySerialnumber returns
            // the first entry with a matching serial number.
            m_ListOfConnectedDevices.Add(e.DeviceHandle);

            CoreEventTypeEventArgs coreEventArgs;

            if (ipcm != null)
            {
                NewRapidProConnected message = new NewRapidProConnected((uint)ipcm.SerialNumber);
                m_Controller.messageWrapper.Submit(message);
            }
            if (ihlh != null)
            {
                // Builds the name from the DS number, e.g. DsNumber 3 gives "DS3".
                string dsname = "DS" + ihlh.DsNumber;
                // Since the handle was just added, the search finds it or an earlier entry with
                // the same serial number.
                IHWDeviceInfo ihwinfo = this.FindDeviceInfoBySerialnumber(ihlh.SerialNumber);

                // Returning here skips the event subscriptions and the DeviceConnected core event
                // for this handle.
                if (ihwinfo == null)
                {
                    return;
                }

                NewHILConnected message = new NewHILConnected(dsname, ihwinfo.DeviceName, ihwinfo.ipAddress, (uint)ihlh.SerialNumber);
                m_Controller.messageWrapper.Submit(message);
            }

               // The core event carries the device's serial number as its parameter.
               coreEventArgs = new CoreEventTypeEventArgs();
               coreEventArgs.eventType = CoreEventType.DeviceConnected;
               coreEventArgs.paramiD = (int) e.DeviceHandle.SerialNumber;

            if (e.DeviceHandle == null)
            {
                return;
            }

            // Failures while subscribing, firing the core event or taking over the device are
            // swallowed, and the handler simply returns.
            try
            {
                e.DeviceHandle.OnSystemInvisible += new EventHandler(DeviceHandle_OnSystemInvisible);
                e.DeviceHandle.OnSystemInaccessible += new EventHandler(DeviceHandle_OnSystemInaccessible);

                HostCoreServer.DeviceListProvider.IHWTopology ihwt;
                // Topology changes are watched only when the handle's inventory implements
                // IHWTopology.
                ihwt = e.DeviceHandle.Inventory as HostCoreServer.DeviceListProvider.IHWTopology;
                if (ihwt != null)
                {
                    ihwt.TopologyChanged += new EventHandler(iHWT_TopologyChanged);
                }

                // The DeviceConnected core event is fired only after the handle's handlers are
                // attached.
                if (m_CoreEvents != null)
                {
                    m_CoreEvents.FireCoreEvent(sender, coreEventArgs);
                }

                if (m_Controller.SystemConfiguration != null)
                {
                    // Automatic takeover is attempted only when a configuration is loaded, the
                    // application has a hardware topology and the connection is offline.
                    if (m_Controller.ConfigurationObserver.HasApplicationAnHWTopology && m_Controller.ConfigurationObserver.ConnectionState == DSSetupMode.Offline)
                    {
                        // PSSC applications take over a newly seen RP handle; HIL applications
                        // with core access instead look for an equal HIL device, and the out
                        // results are discarded.
                        if (m_Controller.ApplicationType == (int)DsConfigurationController.AppType.PSSC && ipcm != null)
                        {
                           TryToTakeOverDevice(e.DeviceHandle);
                        }
                        else if (m_Controller.ApplicationType == (int)DsConfigurationController.AppType.HIL && ihlh != null && this.m_Controller.CoreAccess != null)
                        {
                            bool bseamless;
                            AccessResult res;
                            if (m_Controller.ConfigurationObserver.ConnectionState != DSSetupMode.Online)
                            {
                                m_Controller.CoreAccess.FindEqualHwDevice(true, out bseamless, out res);
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Forwards hardware download progress as a DownloadProgress core event; with null args,
        /// paramiD keeps its default value.
        /// </summary>
        private void DsCoreEventsManager_Progress(object source, HWSystemProgressEventArgs args)
        {
            CoreEventTypeEventArgs coreEventArgs;

            coreEventArgs = new CoreEventTypeEventArgs();
            coreEventArgs.eventType = CoreEventType.DownloadProgress;
            if (args != null)
            {
                coreEventArgs.paramiD = args.Progress;
            }
            if (m_CoreEvents != null)
            {
                m_CoreEvents.FireCoreEvent(source, coreEventArgs);
            }
        }

        private void iHWT_TopologyChanged(object sender, EventArgs e)
        {
            AccessResult res = AccessResult.Succeeded;
            // res is overwritten through the out parameter; the connection goes offline when no
            // equal device is found or the access failed.
            if (m_Controller.CoreAccess.FindEqualDevice(true, out res) == false || res == AccessResult.Failed)
            {
                m_Controller.ConfigurationObserver.SetConnectionState(DSSetupMode.Offline);
            }  
        }

        /// <summary>
        /// Handles the OnSystemInaccessible event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">e.</param>
        private void DeviceHandle_OnSystemInaccessible(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the OnSystemInvisible event.
        /// Creates a new message for the configuration observer.
        /// Fires a core event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">e.</param>
        private void DeviceHandle_OnSystemInvisible(object sender, EventArgs e)
        {
            // Senders that aren't device handles produce neither a message nor a core event.
            ICommonDeviceHandle ch = sender as ICommonDeviceHandle;
            if (ch == null)
            {
                return;
            }

            HostCoreServer.DeviceListProvider.IRpDeviceHandle ipcm;
            HostCoreServer.DeviceListProvider.IHilDeviceHandle ihlh;
            ipcm = ch as HostCoreServer.DeviceListProvider.IRpDeviceHandle;
            ihlh = ch as HostCoreServer.DeviceListProvider.IHilDeviceHandle;

            // An RP handle produces RapidProDisconnected; an HIL handle needs its device info from
            // the list to build HilDisconnected.
            if (ipcm != null)
            {
                RapidProDisconnected message = new RapidProDisconnected((uint)ipcm.SerialNumber);
                m_Controller.messageWrapper.Submit(message);
            }
            if (ihlh != null)
            {   
                string dsname = "DS" + ihlh.DsNumber;
                IHWDeviceInfo ihwinfo = this.FindDeviceInfoBySerialnumber(ihlh.SerialNumber);

                // Returning here skips the DeviceDisConnected core event; the handle also stays in
                // m_ListOfConnectedDevices, which this handler never changes.
                if (ihwinfo == null)
                {
                    return;
                }

                HilDisconnected message = new HilDisconnected(dsname, ihwinfo.DeviceName, ihwinfo.ipAddress, (uint)ihlh.SerialNumber);
                m_Controller.messageWrapper.Submit(message);
            }

            CoreEventTypeEventArgs coreEventArgs;

            coreEventArgs = new CoreEventTypeEventArgs();
            coreEventArgs.eventType = CoreEventType.DeviceDisConnected;
            // The core event carries the disappearing device's serial number.
            coreEventArgs.paramiD = (int)ch.SerialNumber;

            if (m_CoreEvents != null)
            {
                m_CoreEvents.FireCoreEvent(sender, coreEventArgs);
            }
        }

        /// <summary>
        /// Register for the progress events of the system configuration
        /// </summary>
        public void RegisterForprogressevents()
        {
            // The progress source is the Hardware component of the current system configuration;
            // with no configuration or no such component nothing is registered and the flag is
            // left unchanged.
            ISystemConfiguration sc = m_Controller.SystemConfiguration;
            if (sc == null)
            {
                return;
            }
            IHWSystem ihws = sc.GetComponent(ComponentType.Hardware) as IHWSystem;

            if (ihws != null)
            {
                ihws.Progress += new HardwareProgressEventHandler(DsCoreEventsManager_Progress);
                m_bregisteredForProgressEvent = true;
            }
        }

        /// <summary>
        /// Unregister for the progress events of the system configuration
        /// </summary>
        public void UnregisterForprogressevents()
        {
            // Nothing happens unless RegisterForprogressevents attached the handler; if the
            // configuration or hardware component is gone, the flag stays set.
            if (m_bregisteredForProgressEvent)
            {
                // The Hardware component is looked up again rather than stored, so detaching only
                // works if the configuration returns the same component instance as at
                // registration.
                ISystemConfiguration sc = m_Controller.SystemConfiguration;
                if (sc == null)
                {
                    return;
                }
                IHWSystem ihws = sc.GetComponent(ComponentType.Hardware) as IHWSystem;

                if (ihws != null)
                {
                    ihws.Progress -= new HardwareProgressEventHandler(DsCoreEventsManager_Progress);
                    m_bregisteredForProgressEvent = false;
                }
            }
        }

        /// <summary>
        /// Registers the for configuration changed events.
        /// </summary>
        public void RegisterForConfigurationChangedEvents()
        {
            if (m_Controller.ActiveApplication != null)
            {
                // ConfigurationDirty is reached through the active application's core application,
                // which must implement both ICoreApplication and ICoreApplicationEvents.
                ICoreApplication ica = m_Controller.ActiveApplication.CoreApplication as ICoreApplication;
                if (ica != null)
                {
                    ICoreApplicationEvents ica_iface = ica as ICoreApplicationEvents;
                    if (ica_iface != null)
                    {
                        ica_iface.ConfigurationDirty += new ICoreApplicationEvents_ConfigurationDirty(iCAPE_ConfigurationDirty);
                        m_bregisteredForConfChangedEvent = true;
                    }
                }           
            }
        }

        /// <summary>
        /// Marks the configuration as modified whenever the core application reports it dirty.
        /// </summary>
        private void iCAPE_ConfigurationDirty()
        {
            if (m_Controller.ConfigurationObserver != null)
            {
                m_Controller.ConfigurationObserver.ConfigurationModified();
            }
        }

        /// <summary>
        /// Unregisters for configuration changed events.
        /// </summary>
        public void UnRegisterForConfigurationChangedEvents()
        {
            // Detaches only if registration succeeded, reaching the core application the same way;
            // if the active application is gone, the flag stays set.
            if (m_bregisteredForConfChangedEvent)
            {
                if (m_Controller.ActiveApplication != null)
                {
                    ICoreApplication ica = m_Controller.ActiveApplication.CoreApplication as ICoreApplication;
                    if (ica != null)
                    {
                        ICoreApplicationEvents ica_iface = ica as ICoreApplicationEvents;
                        if (ica_iface != null)
                        {
                            ica_iface.ConfigurationDirty -= new ICoreApplicationEvents_ConfigurationDirty(iCAPE_ConfigurationDirty);
                            m_bregisteredForConfChangedEvent = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers the events for tree changed.
        /// Registers the handler HWTreeChangedEventHandler for the treeChangedEvent of the system configuration.
        /// </summary>
        public void RegisterForTreeChangedEvents()
        {
            // SystemConfiguration must be non-null here; calling this twice attaches the handler
            // twice, and one unregister call removes only one.
            m_Controller.SystemConfiguration.TreesChanged +=
                new EventHandler<TreesChangedEventArgs>(this.HWTreeChangedEventHandler);
            m_bregisteredForTreechangedEvent = true;
        }

        private void HWTreeChangedEventHandler(object sender, TreesChangedEventArgs e)
        {

            // For HIL applications only the HWSystem component matters: while in Online setup
            // mode, a topology that is no longer online switches the connection to Offline, and a
            // missing topology ends the handler before the tree scan.
            if (m_Controller.ApplicationType == (int)DsConfigurationController.AppType.HIL)
            {
                if (e.Component.Name == "HWSystem")
                {
                    if (((IComHWSystem)e.Component).Topology == null)
                    {
                        return;
                    } 

                    if (this.m_Controller.GetSetupMode == DSSetupMode.Online)
                    {
                        if (((IComTopology)((IComHWSystem)e.Component).Topology).Online == false)
                        {
                            m_Controller.ConfigurationObserver.SetConnectionState(DSSetupMode.Offline);
                        }
                    }

                }
            }
            else if (m_Controller.ApplicationType == (int)DsConfigurationController.AppType.PSSC)
            {
                // PSSC applications pass the tree change on to the channel list when one exists.
                if(m_Controller.WindowManager.ChannelList != null)
                {
                    m_Controller.WindowManager.ChannelList.HWTreeChangedEventHandler(sender, e);
                }
            }

            // Scans the modified trees and calls ConfigurationModified once, at the first tree
            // that was arranged or had items added or removed; other modification types are
            // ignored.
            System.Collections.IEnumerator modifiedTreeEnumerator;
            modifiedTreeEnumerator = e.ModifiedTrees.GetEnumerator();
            while (modifiedTreeEnumerator.MoveNext())
            {
                ITreeItem treeItem = modifiedTreeEnumerator.Current as ITreeItem;
                if (modifiedTreeEnumerator != null)
                {
                    TreeModification treeModification = e.GetModificationType(treeItem);
                    if (treeModification == TreeModification.TreeArranged ||
                        treeModification == TreeModification.TreeItemAdded ||
                        treeModification == TreeModification.TreeItemRemoved)
                    {
                        m_Controller.ConfigurationObserver.ConfigurationModified();
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Unregistered for tree changed events.
        /// </summary>
        public void UnRegisterForTreeChangedEvents()
        {
            if (m_bregisteredForTreechangedEvent)
            {
                // The flag is cleared even when nothing was registered, so a repeated unregister
                // does nothing.
                m_Controller.SystemConfiguration.TreesChanged -=
                         new EventHandler<TreesChangedEventArgs>(this.HWTreeChangedEventHandler);
            }
            m_bregisteredForTreechangedEvent = false;
        }

        /// <summary>
        /// Registers for arrangement changed event.
        /// </summary>
        public void RegisterForArrangementChangedEvent()
        {
            // The WorkingViews object handles arrangement changes directly; the unregister builds
            // its delegate from the WorkingViews present at that time, so removal matches only if
            // it is the same object.
            m_Controller.SystemConfiguration.ArrangementsChanged += new EventHandler<ArrangementsChangedEventArgs>(m_Controller.WindowManager.WorkingViews.ArrangementsChanged);
            m_bregisteredForArrangementChanged = true;
        }

        /// <summary>
        /// Removes the event ArrangementChanged from the arrangement observer.
        /// </summary>
        public void UnRegisterForArrangementChangedEvent()
        {
            if (m_bregisteredForArrangementChanged)
            {
                m_Controller.SystemConfiguration.ArrangementsChanged -= new EventHandler<ArrangementsChangedEventArgs>(m_Controller.WindowManager.WorkingViews.ArrangementsChanged);
            }
            m_bregisteredForArrangementChanged = false;
        }

        /// <summary>
        /// Registers for Block changed event.
        /// </summary>
        public void RegisterForBlockChangedEvent()
        {
            // SystemConfiguration must be non-null; block changes are passed on to the channel
            // list view when it exists.
            m_Controller.SystemConfiguration.BlockChanged +=
                new EventHandler<BlockChangedEventArgs>(this.BlockChangedeventHandler);
            m_bregisteredForBlockChangedEvent = true;
        }

        /// <summary>
        /// Will be called if a block has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">e.</param>
        private void BlockChangedeventHandler(object sender, BlockChangedEventArgs e)
        {
            // Both the channel list and its list view are checked because either may be absent.
            if (m_Controller.WindowManager.ChannelList != null)
            {
                if (m_Controller.WindowManager.ChannelList.Listview != null)
                {
                    m_Controller.WindowManager.ChannelList.Listview.SystemConfiguration_BlockChanged(sender, e);
                }
            }
        }

        /// <summary>
        /// Unregister for block changed event.
        /// </summary>
        public void UnregisterForBlockChangedEvent()
        {
            // Detaching is skipped when nothing was registered; the flag is cleared either way.
            if (m_bregisteredForBlockChangedEvent)
            {
                m_Controller.SystemConfiguration.BlockChanged -=
                    new EventHandler<BlockChangedEventArgs>(BlockChangedeventHandler);
            }
            m_bregisteredForBlockChangedEvent = false;
        }

        //Helper methods

        /// <summary>
        /// Tries to take over the connected device.
        /// Currently only Pssc devices are supported.
        /// </summary>
        /// <param name="devHandle">The Device handle.</param>
        private void TryToTakeOverDevice(HostCoreServer.DeviceListProvider.ICommonDeviceHandle devHandle)
        {
            // If FindEqualDevice succeeds with a result other than Failed, the method stops;
            // otherwise FindMatchingDevice is called with IntPtr.Zero.
            AccessResult res = AccessResult.Failed;
            if (devHandle == null)
            {
                return;
            }
            if (m_Controller.CoreAccess.FindEqualDevice(true, out res))
            {
                if (res != AccessResult.Failed)
                {
                    return;
                }
            }
            m_Controller.CoreAccess.FindMatchingDevice(true, IntPtr.Zero, out res);
        }

        /// <summary>
        /// Returns a new DSHWDeviceInfo for the first listed handle with the given serial number,
        /// or null when there is none or the list was never created.
        /// </summary>
        public DSHWDeviceInfo FindDeviceInfoBySerialnumber(uint serialnumber)
        {
            if(m_ListOfConnectedDevices == null)
            {
                return null;
            }

            foreach(ICommonDeviceHandle item in m_ListOfConnectedDevices)
            {
                if(item.SerialNumber == serialnumber)
                {
                    return this.GetInfoOfDeviceHandle(item);
                }
            }

            return null;
        }

        private DSHWDeviceInfo GetInfoOfDeviceHandle(ICommonDeviceHandle iCDH)
        {
            // Every call builds a new object, so changes to it don't affect the list.
            DSHWDeviceInfo devInfo = new DSHWDeviceInfo();
            devInfo.SerialNumber = iCDH.SerialNumber;
            devInfo.DsNumber = iCDH.DsNumber;
            // The flag is the inverse of the inventory's UpdateRequired.
            devInfo.bIsFirmawareUptodate = !iCDH.Inventory.UpdateRequired;
            // ipAddress is filled only for IPv4 link info and keeps its default otherwise.
            Ipv4Info ipInfo = iCDH.LinkInfo as Ipv4Info;
            if (ipInfo != null)
            {
                devInfo.ipAddress = ipInfo.AddressText;
            }
            devInfo.DeviceName = iCDH.Inventory.Name;
            
            HostCoreServer.DeviceListProvider.IRpDeviceHandle ipcm;
            ipcm = iCDH as HostCoreServer.DeviceListProvider.IRpDeviceHandle;
            // Any handle that isn't an RP handle is reported as HIL with no topology id.
            if (ipcm != null)
            {
                devInfo.TopologyId = ipcm.TopologyId;
                devInfo.deviceType = DeviceType.PSSC;
            }
            else
            {
                devInfo.TopologyId = null;
                devInfo.deviceType = DeviceType.HIL;
            }
                   
            return devInfo;
        }

        /// <summary>
        /// Detaches this manager's handlers from the first handle with the serial number and
        /// removes it; returns false when there is no match or no list.
        /// </summary>
        public bool RemoveHWDeviceFromList(uint serialnumber)
        {
            if (m_ListOfConnectedDevices == null)
            {
                return false;
            }

            foreach (ICommonDeviceHandle item in m_ListOfConnectedDevices)
            {
                if (item.SerialNumber == serialnumber)
                {
                    item.OnSystemInvisible -= new EventHandler(DeviceHandle_OnSystemInvisible);
                    item.OnSystemInaccessible -= new EventHandler(DeviceHandle_OnSystemInaccessible);

                    HostCoreServer.DeviceListProvider.IHWTopology ihwt;
                    ihwt = item.Inventory as HostCoreServer.DeviceListProvider.IHWTopology;
                    if (ihwt != null)
                    {
                        ihwt.TopologyChanged -= new EventHandler(this.iHWT_TopologyChanged);
                    }
                    // Returning right after Remove avoids continuing the foreach over the list it
                    // just changed, which would throw.
                    m_ListOfConnectedDevices.Remove(item);
                    return true;
                }
            }
            return false;
        }

        #region IDisposable Members
        /// <summary>
        /// Releases all used ressources
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Standard dispose pattern: finalization is suppressed once cleanup has run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all used ressources
        /// </summary>
        /// <param name="Disposing"></param>
        protected virtual void Dispose(bool Disposing)
        {
            // Only the first call does any work.
            if (m_bdisposed)
            {
                return;
            }

            m_bdisposed = true;

            // Event detaching and disposal run only for explicit disposal; in both cases the core
            // events reference and the device list are cleared.
            if (Disposing)
            {
                if (m_ListOfConnectedDevices != null)
                {
                    // Only the handlers are detached here; the handles stay in the list until the
                    // list is dropped below.
                    foreach (ICommonDeviceHandle item in m_ListOfConnectedDevices)
                    {
                        item.OnSystemInvisible -= new EventHandler(DeviceHandle_OnSystemInvisible);
                        item.OnSystemInaccessible -= new EventHandler(DeviceHandle_OnSystemInaccessible);

                        HostCoreServer.DeviceListProvider.IHWTopology ihwt;
                        ihwt = item.Inventory as HostCoreServer.DeviceListProvider.IHWTopology;
                        if (ihwt != null)
                        {
                            ihwt.TopologyChanged -= new EventHandler(this.iHWT_TopologyChanged);
                        }
                    }
                }
                if (m_CoreEvents != null)
                {
                    // Disposes the DSCoreEvents object taken from GetInstance in the constructor.
                    m_CoreEvents.Dispose();
                }

                if (m_deviceListProvider != null)
                {
                    HostCoreServer.DeviceListProvider.IDeviceListProvider dlp = m_deviceListProvider.Instance;
                    if (dlp != null)
                    {
                        // Unsubscribing from the provider stops further new-device notifications
                        // from reaching this object.
                        dlp.OnNewDeviceDetected -= new HostCoreServer.DeviceListProvider.NewDeviceDetectedEventHandler(dlp_OnNewDeviceDetected);
                    }
                }
                m_deviceListProvider = null;
            }

            m_CoreEvents = null;
            m_ListOfConnectedDevices = null;
        }
        #endregion

    }

}
