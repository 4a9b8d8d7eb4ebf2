// Stand-in for torneTec.ConfigurationDesk.HCSAccess.ChangeData (the host's data-change layer): working view changes,
// the working-area menu items that act on the system configuration (a created link is reported as a block change), and
// the host's data actions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Action;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.GUIDataStructures;
using torneTec.Common.Foundation.GUIDataStructures.Menus;
using torneTec.ConfigurationDesk.HCSAccess.DataModelAccess;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.ConfigurationDesk.HCSAccess.ChangeData
{
    public class HelpRequestedEventArgs : EventArgs
    {
        public HelpRequestedEventArgs(int helpId, string helpFile, HelpEventArgs hlpevent, IntPtr parentHandle)
        {
            HelpID = helpId;
            HelpFile = helpFile;
            ParentHandle = parentHandle;
        }

        public int HelpID { get; }
        public string HelpFile { get; }
        public IntPtr ParentHandle { get; }
    }

    public static class SystemConfigurationChanger
    {
        public static void CreateWorkingView(ISystemConfiguration systemConfiguration, string name)
        {
            if (systemConfiguration == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(name))
            {
                int i = 1;
                while (systemConfiguration.GetArrangementByName("Working View " + i) != null)
                {
                    i++;
                }
                name = "Working View " + i;
            }
            systemConfiguration.CreateArrangement(name);
        }

        public static void DeleteWorkingView(ISystemConfiguration systemConfiguration, IArrangement arrangement)
        {
            if (systemConfiguration != null && arrangement != null
                && arrangement.Name != DataModel.GlobalWorkingViewName && arrangement.Name != DataModel.TemporaryWorkingViewName)
            {
                systemConfiguration.DeleteArrangement(arrangement);
            }
        }

        public static void DropOnWorkingView(IArrangement arrangement, IEnumerable<object> components, ISystemConfiguration systemConfiguration)
        {
            if (arrangement == null || components == null || systemConfiguration == null)
            {
                return;
            }
            List<object> elements = new List<object>();
            foreach (object component in components)
            {
                if (component != null && !(component is IArrangement) && !elements.Contains(component))
                {
                    elements.Add(component);
                }
            }
            if (elements.Count > 0)
            {
                arrangement.Add(elements);
            }
        }
    }

    public static class SystemConfigurationChangerMenuItems
    {
        public static event EventHandler<HelpRequestedEventArgs> HelpRequestEvent;

        internal static void RaiseHelpRequest(HelpRequestedEventArgs args)
        {
            HelpRequestEvent?.Invoke(null, args);
        }

        public static Functor<string, string> ResourceStringFunctor { get; set; }
        public static VoidFunctor AnalyzeModelMenuFunctor { get; set; }
        public static VoidFunctor OpenCmdMenuFunctor { get; set; }
        public static Functor<bool> PsscApplicationFunctor { get; set; }
        public static Functor<bool> HilApplicationFunctor { get; set; }
        public static Functor<bool> ViewCombineWorkingAreaFunctor { get; set; }
        public static Functor<bool> ExtCableHarnessFunctor { get; set; }
        public static Functor<bool> ConfigurationExistFunctor { get; set; }
        public static VoidFunctor<GeneralMenuItem> SetPropertyMenuIconFunctor { get; set; }
        public static Functor<object, bool> ConfiguratorFunctor { get; set; }
        public static Functor<object, Bool3> IsConfiguratorSupportedFunctor { get; set; }

        /// <summary> The menu text of a resource key (the key itself when the plug-in has none). </summary>
        internal static string Text(string key)
        {
            string text = ResourceStringFunctor == null || string.IsNullOrEmpty(key) ? null : ResourceStringFunctor(key);
            return string.IsNullOrEmpty(text) ? key : text;
        }

        internal static GeneralMenuItem AddItem(object menu, string key, string dynEnv, EventHandler click)
        {
            GeneralMenuItem item = new GeneralMenuItem(key, "HCSAccess." + key, dynEnv);
            item.Name = "ds" + key;
            item.AccessibleName = item.Name;
            item.AccessibleDescription = key;
            if (click != null)
            {
                item.Click += click;
            }
            MenuHelper.AddMenuItem(menu, item);
            return item;
        }

        public static void AddPasteIntoWorkingViewMenuItem(object menu, string text, IArrangement arrangement, ISystemConfiguration systemConfiguration)
        {
            IEnumerable<object> data = CopyPaste.GetDataFromClipboard() as IEnumerable<object>;
            GeneralMenuItem item = AddItem(menu, "MenuPasteIntoWorkingView", text,
                (o, e) => SystemConfigurationChanger.DropOnWorkingView(arrangement, data, systemConfiguration));
            item.Enabled = arrangement != null && data != null;
        }

        public static void AddConnectedItemsMenuItem(object menu, string text, Functor<IArrangement> arrangement, Functor<IEnumerable<object>> items, Functor<ISystemConfiguration> systemConfiguration)
        {
            AddItem(menu, "MenuAddConnectedItems", text,
                (o, e) => SystemConfigurationChanger.DropOnWorkingView(arrangement(), ConnectedBlocks(Selection(items), false), systemConfiguration()));
        }

        public static void AddRestorePortsMenuItem(object menu, string text, Functor<IArrangement> arrangement, Functor<IEnumerable<object>> items, Functor<ISystemConfiguration> systemConfiguration)
        {
            AddItem(menu, "MenuRestorePorts", text, (o, e) =>
            {
                List<object> ports = new List<object>();
                foreach (object element in Selection(items))
                {
                    ports.AddRange(PortsOf(element));
                }
                SystemConfigurationChanger.DropOnWorkingView(arrangement(), ports, systemConfiguration());
            });
        }

        public static void AddCreateLinkMenuItem(object menu, string text, Functor<ISystemConfiguration> systemConfiguration, Functor<IArrangement> arrangement, Functor<IReadSet<object>> items)
        {
            List<IPort> ports = new List<IPort>();
            foreach (object element in (items == null ? null : items()) ?? DataModel.DefaultSelection)
            {
                if (element is IPort port)
                {
                    ports.Add(port);
                }
            }
            GeneralMenuItem item = AddItem(menu, "MenuCreateLink", text, (o, e) =>
            {
                if (!ports[0].ConnectedPorts.Contains(ports[1]))
                {
                    ports[0].ConnectedPorts.Add(ports[1]);
                    ports[1].ConnectedPorts.Add(ports[0]);
                    (systemConfiguration() as HostSystemConfiguration)?.OnBlockChanged();
                }
                SystemConfigurationChanger.DropOnWorkingView(arrangement(), new object[] { ports[0].MainBlock, ports[1].MainBlock }, systemConfiguration());
            });
            item.Enabled = ports.Count == 2;
        }

        public static void AddExtendSignalChainSubMenu(object menu, string text, IReadSet<object> readSet, IArrangement arrangement, ISystemConfiguration systemConfiguration, bool useOrigins)
        {
            GeneralMenuItem sub = AddItem(menu, "MenuExtendSignalChain", text, null);
            sub.Enabled = readSet != null && readSet.Count > 0 && arrangement != null;
            AddItem(sub, "MenuExtendSignalChainOneStep", text,
                (o, e) => SystemConfigurationChanger.DropOnWorkingView(arrangement, Extend(readSet, false, useOrigins), systemConfiguration));
            AddItem(sub, "MenuExtendSignalChainComplete", text,
                (o, e) => SystemConfigurationChanger.DropOnWorkingView(arrangement, Extend(readSet, true, useOrigins), systemConfiguration));
        }

        private static IEnumerable<object> Extend(IEnumerable<object> origins, bool complete, bool useOrigins)
        {
            List<object> result = ConnectedBlocks(origins, complete);
            if (useOrigins)
            {
                result.InsertRange(0, origins);
            }
            return result;
        }

        private static IEnumerable<object> Selection(Functor<IEnumerable<object>> items)
        {
            IEnumerable<object> selection = items == null ? null : items();
            return selection ?? DataModel.DefaultSelection;
        }

        private static List<IPort> PortsOf(object element)
        {
            List<IPort> ports = new List<IPort>();
            if (element is IBlock block && block.Ports != null)
            {
                ports.AddRange(block.Ports);
            }
            else if (element is IPort port)
            {
                ports.Add(port);
            }
            return ports;
        }

        /// <summary> The blocks connected to the given elements' ports (transitively when complete). </summary>
        private static List<object> ConnectedBlocks(IEnumerable<object> origins, bool complete)
        {
            List<object> result = new List<object>();
            List<object> visited = new List<object>(origins);
            Queue<object> todo = new Queue<object>(origins);
            while (todo.Count > 0)
            {
                foreach (IPort port in PortsOf(todo.Dequeue()))
                {
                    foreach (IPort other in port.ConnectedPorts)
                    {
                        object block = other.MainBlock;
                        if (block != null && !visited.Contains(block))
                        {
                            visited.Add(block);
                            result.Add(block);
                            if (complete)
                            {
                                todo.Enqueue(block);
                            }
                        }
                    }
                }
            }
            return result;
        }
    }

    public static class ChangeDataActions
    {
        /// <summary> Sets up the host data actions it knows; false for any other name. </summary>
        public static bool InitAction(SimpleAction action)
        {
            switch (action.Name)
            {
                case "NewWorkingView":
                    action.OpMakesSenseFunctor = a => DataModel.SystemConfiguration != null;
                    action.DoOpFunctor = a =>
                    {
                        SystemConfigurationChanger.CreateWorkingView(DataModel.SystemConfiguration, "");
                        return null;
                    };
                    return true;
                case "DeleteWorkingView":
                    action.OpMakesSenseFunctor = a => DataModel.SystemConfiguration != null && SelectedWorkingViews().Count > 0;
                    action.DoOpFunctor = a =>
                    {
                        foreach (IArrangement arrangement in SelectedWorkingViews())
                        {
                            SystemConfigurationChanger.DeleteWorkingView(DataModel.SystemConfiguration, arrangement);
                        }
                        return null;
                    };
                    return true;
                default:
                    return false;
            }
        }

        private static List<IArrangement> SelectedWorkingViews()
        {
            List<IArrangement> result = new List<IArrangement>();
            foreach (object element in DataModel.DefaultSelection)
            {
                if (element is IArrangement arrangement && arrangement.Name != DataModel.GlobalWorkingViewName
                    && arrangement.Name != DataModel.TemporaryWorkingViewName)
                {
                    result.Add(arrangement);
                }
            }
            return result;
        }
    }
}
