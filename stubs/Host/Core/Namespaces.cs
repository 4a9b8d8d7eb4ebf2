// Stand-in for host namespaces the plug-in imports but uses no type of (torneTec.Hcs.*.Export, HostCoreService,
// XDeskFrameLib2, DataModel.Model, the HWSystem configuration interfaces): one marker type each so the usings compile.
namespace torneTec.Hcs.ApplicationFrame.CoreApplicationManagement.Export { internal static class NamespaceMarker { } }
namespace torneTec.Hcs.ApplicationFrame.GuiTreeViewManagement.Export { internal static class NamespaceMarker { } }
namespace torneTec.Hcs.ApplicationFrame.MDI_Window.Export { internal static class NamespaceMarker { } }
namespace torneTec.Hcs.ApplicationFrame.Window.Export { internal static class NamespaceMarker { } }
namespace torneTec.Hcs.ConfigurationServices.Export { internal static class NamespaceMarker { } }
namespace torneTec.Hcs.CoreFrame.Export { internal static class NamespaceMarker { } }
namespace torneTec.Hcs.FrameUtilities.Export { internal static class NamespaceMarker { } }
namespace torneTec.Hcs.HWSystem.Export { internal static class NamespaceMarker { } }
namespace torneTec.Hcs.HWSystem.HWApplication.Export { internal static class NamespaceMarker { } }
namespace torneTec.Hcs.HwSystem.Export { internal static class NamespaceMarker { } }
namespace torneTec.Hcs.HwSystem.HWApplication.Export { internal static class NamespaceMarker { } }
namespace torneTec.Hcs.SysLogCoreComponent.Export { internal static class NamespaceMarker { } }
namespace torneTec.Hcs.SystemConfiguration.Export { internal static class NamespaceMarker { } }
namespace torneTec.HostCoreServer.DataModel.Model { internal static class NamespaceMarker { } }
namespace torneTec.HostCoreService.HcsWindow.Export { internal static class NamespaceMarker { } }
namespace torneTec.XDeskFrameLib2 { internal static class NamespaceMarker { } }
namespace torneTec.HostCoreServer.HWSystem.Configuration.Interfaces { internal static class NamespaceMarker { } }
namespace torneTec.HostCoreServer.HWSystem.Configuration.Interfaces.ComAccess { internal static class NamespaceMarker { } }
