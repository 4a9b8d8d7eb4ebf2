/*
 * Keeps one device handle under observation and turns its disappearance into connection-state
 * changes on a configuration controller. Observe moves the invisibility and inaccessibility
 * subscriptions from any previously observed handle to the new one. If a controller is set, it
 * also submits an observe message that matches the handle's type. When the observed device becomes
 * invisible, or CancelObservation is called, the controller leaves module setup or goes offline
 * and the handle is released. ConfigurationController must be set before Observe for any message
 * to be sent, and with no controller the handlers return without acting.
 */
using System;
using torneTec.HostCoreServer.DeviceListProvider;
using torneTec.ConfigurationDesk.ConfigurationManagerViews.Messages;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
    /// <summary>
    /// Handles the events for all connected devices.
    /// </summary>
    public sealed class DevicesObserver
    {
        #region member
        /// <summary>
        /// Shared instance created on the first GetDevicesObserver call; the public constructor can
        /// still create separate instances.
        /// </summary>
        static private DevicesObserver s_DevicesObserver;
        /// <summary>
        /// The handle whose events are subscribed; null before the first Observe and after
        /// RemoveDevice.
        /// </summary>
        private ICommonDeviceHandle m_OnlineDevice;
        private DsConfigurationController m_ConfigurationController;
        #endregion

        #region constructors

        /// <summary>
        /// Creates an instance of torneTec.ConfigurationDesk.ConfigurationManagerViews.DevicesObserver.
        /// </summary>
        public DevicesObserver()        
        {
            m_OnlineDevice = null;
        }
         #endregion

        #region Properties

        /// <summary>
        /// Sets or gets the configuration controller.
        /// </summary>
        public DsConfigurationController ConfigurationController
        {
            get
            {
                return m_ConfigurationController;
            }
            set
            {
                m_ConfigurationController = value;
            }
        }


        /// <summary>
        /// Gets the commonDeviceHandle of the Device which is observed.
        /// </summary>
        public ICommonDeviceHandle OnlineDevice
        {
            get { return m_OnlineDevice; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the only instance of the torneTec.ConfigurationDesk.ConfigurationManagerViews.DevicesObserver.
        /// </summary>
        /// <returns>The observer.</returns> 
        public static DevicesObserver GetDevicesObserver()
        {
            if (s_DevicesObserver == null)
            {
                s_DevicesObserver = new DevicesObserver();
            }
            return s_DevicesObserver;
        }


        //! Called by the outside world to let us know we should track this new device
        public bool Observe(ICommonDeviceHandle dh)
        {
            return InitializeObservation(dh);
        }

        /// <summary>
        /// Always returns true; dh must be non-null, because its events are subscribed before any
        /// check.
        /// </summary>
        private bool InitializeObservation(ICommonDeviceHandle dh)
        {
            // Detaching the earlier handle first keeps it from calling back into this observer
            // once a new device is tracked; removal matches because delegates with the same target
            // and method compare equal.
            if (m_OnlineDevice != null)
            {
                m_OnlineDevice.OnSystemInaccessible -=
                    new EventHandler(OnDeviceInaccessible);
                m_OnlineDevice.OnSystemInvisible -=
                    new EventHandler(OnDeviceInvisible);
                m_OnlineDevice = null;
            }

            m_OnlineDevice = dh;
            m_OnlineDevice.OnSystemInaccessible +=
               new EventHandler(OnDeviceInaccessible);
            m_OnlineDevice.OnSystemInvisible +=
               new EventHandler(OnDeviceInvisible);

            // The two type checks are independent, so a handle implementing both interfaces
            // produces both observe messages.
            if (m_ConfigurationController != null && dh is IRpDeviceHandle)
                m_ConfigurationController.messageWrapper.Submit(new ObserveRapidPro(dh.SerialNumber));
            if (m_ConfigurationController != null && dh is IHilDeviceHandle)
                m_ConfigurationController.messageWrapper.Submit(new ObserveHILDevice(dh.Inventory.Name));

            return true;
        }

        private void OnDeviceInvisible(object sender, EventArgs e)
        {
            // Without a controller the handler returns early, so the handle also stays subscribed.
            if (m_ConfigurationController == null)
            {
                return;
            }

            ICommonDeviceHandle ch = sender as ICommonDeviceHandle;
            // If the sender isn't a device handle, no stop message is sent, but the controller
            // still goes offline and the observed handle is released.
            if (ch != null)
            {
                HostCoreServer.DeviceListProvider.IRpDeviceHandle ipcm;
                HostCoreServer.DeviceListProvider.IHilDeviceHandle ihlh;
                ipcm = ch as HostCoreServer.DeviceListProvider.IRpDeviceHandle;
                ihlh = ch as HostCoreServer.DeviceListProvider.IHilDeviceHandle;

                if (ipcm != null)
                {
                    StopObserveRapidPro message = new StopObserveRapidPro((uint)ipcm.SerialNumber);
                    m_ConfigurationController.messageWrapper.Submit(message);
                }

                if (ihlh != null)
                {
                    StopObserveHILDevice message = new StopObserveHILDevice(ihlh.Inventory.Name);
                    m_ConfigurationController.messageWrapper.Submit(message);
                }
            }

            // Module setup is stopped before the state is set to Offline; here Offline is set in
            // every case, unlike in CancelObservation.
            if (m_ConfigurationController.GetSetupMode == DSSetupMode.ModuleSetup)
            {
                m_ConfigurationController.ConfigurationObserver.StopModuleSetupMode();
            }

            m_ConfigurationController.ConfigurationObserver.SetConnectionState(DSSetupMode.Offline);
            // Releases m_OnlineDevice, the subscribed handle, which need not be the sender.
            RemoveDevice();
        }

        private void RemoveDevice()
        {
            // Returns without effect when no device is observed, so a second call does nothing.
            if (m_OnlineDevice == null)
            {
                return;
            }
            m_OnlineDevice.OnSystemInaccessible -=
                new EventHandler(OnDeviceInaccessible);
            m_OnlineDevice.OnSystemInvisible -=
                new EventHandler(OnDeviceInvisible);

            m_OnlineDevice = null;
        }

        private void OnDeviceInaccessible(object sender, EventArgs e)
        {
        }

        internal void CancelObservation()
        {
            if (m_ConfigurationController == null)
            {
                return;
            }

            // In module setup only StopModuleSetupMode is called; SetConnectionState(Offline) runs
            // only in the other branch.
            if (m_ConfigurationController.GetSetupMode == DSSetupMode.ModuleSetup)
            {
                m_ConfigurationController.ConfigurationObserver.StopModuleSetupMode();
            }
            else
            {
                m_ConfigurationController.ConfigurationObserver.SetConnectionState(DSSetupMode.Offline);
            }
            RemoveDevice();
        }
        #endregion
    }
}
