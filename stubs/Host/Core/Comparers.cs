// Stand-in for the comparers of torneTec.HostCoreServer.HWSystem / SystemConfiguration (the host core's topology
// and application-type comparisons): modules (items below the roots, by name and slot) of the configuration
// against a device's inventory or a topology file, and a file's application type against the current one.
using System.Collections;
using System.Collections.Generic;
using torneTec.HostCoreServer.DeviceListProvider;
using torneTec.HostCoreServer.HWSystem;
using torneTec.HostCoreServer.SystemConfiguration;
using ComAccessHardwareItem = torneTec.HostCoreServer.DeviceListProvider.ComAccess.IHardwareItem;

namespace torneTec.HostCoreServer
{
    internal sealed class ApplicationTypeComparer : IApplicationCompare, IConfigurationCompare
    {
        public bool Match(object file, int applicationType)
        {
            return file is string && ProjectFile.ReadApplicationType((string)file) == applicationType;
        }

        public bool Match(string file, int applicationType, ref object exInfo)
        {
            int found = ProjectFile.ReadApplicationType(file);
            exInfo = found;
            return found == applicationType;
        }
    }
}

namespace torneTec.HostCoreServer.HWSystem
{
    internal sealed class HardwareComparer : ISmartHilCompare, ITopologyApplicationCompare, ITopologyEqualCompare
    {
        public void CheckCompatibility(ISystemConfigurationComponent component, ComAccessHardwareItem inventory, IComparisonManager manager)
        {
            Compare(component, component.TreeRoots, Roots(inventory), manager);
        }

        public HWTCompatibility CheckCompatibility2(ISystemConfigurationComponent component, ComAccessHardwareItem inventory, IComparisonManager manager)
        {
            return Compare(component, component.TreeRoots, Roots(inventory), manager);
        }

        public bool MatchTreeRoot(ITreeItem treeRoot, ComAccessHardwareItem inventory)
        {
            return Compare(null, new ITreeItem[] { treeRoot }, Roots(inventory), null) == HWTCompatibility.IdenticalHardware;
        }

        /// <summary>
        /// Identical: the same modules; additional: the other side has more; partly unused: only modules without a
        /// used channel are missing; else a full mismatch. Missing and additional modules go to the manager.
        /// </summary>
        internal static HWTCompatibility Compare(ISystemConfigurationComponent component, IEnumerable roots, IEnumerable otherRoots, IComparisonManager manager)
        {
            List<ITreeItem> missing = new List<ITreeItem>();
            List<ITreeItem> additional = Modules(otherRoots);
            foreach (ITreeItem module in Modules(roots))
            {
                int index = additional.FindIndex(m => Key(m) == Key(module));
                if (index < 0)
                {
                    missing.Add(module);
                }
                else
                {
                    additional.RemoveAt(index);
                }
            }
            if (manager != null && component != null)
            {
                manager.OpenComponent(component, component.Name, 0, 0);
                foreach (ITreeItem module in missing)
                {
                    IBlock block = module.ExistingBlocks.Count > 0 ? module.ExistingBlocks[0] : null;
                    manager.OpenMissing(block);
                    manager.AddMessage(new Message("Missing module: " + Key(module)));
                    manager.CloseMissing(block);
                }
                foreach (ITreeItem module in additional)
                {
                    manager.AddMessage(new Message("Additional module: " + Key(module)));
                }
                manager.CloseComponent(component);
            }
            if (missing.Count == 0)
            {
                return additional.Count == 0 ? HWTCompatibility.IdenticalHardware : HWTCompatibility.AdditionlHardwareArePresent;
            }
            return missing.TrueForAll(m => !HasUsedChannel(m)) ? HWTCompatibility.RequestedHardwareArePresentButPartlyUnused : HWTCompatibility.FullMismatch;
        }

        private static IList Roots(ComAccessHardwareItem inventory)
        {
            DeviceInventory device = inventory as DeviceInventory;
            return device == null ? new ArrayList() : device.Roots;
        }

        private static List<ITreeItem> Modules(IEnumerable roots)
        {
            List<ITreeItem> modules = new List<ITreeItem>();
            foreach (ITreeItem root in roots)
            {
                foreach (ITreeItem child in root.SubTreeItems)
                {
                    modules.Add(child);
                    modules.AddRange(Modules(new ITreeItem[] { child }));
                }
            }
            return modules;
        }

        private static string Key(ITreeItem module)
        {
            IConsistentValue slot;
            return module.Properties.TryGetValue(@"Info\Slot", out slot) ? module.Name + " (slot " + slot.Value + ")" : module.Name;
        }

        private static bool HasUsedChannel(ITreeItem module)
        {
            foreach (IBlock block in module.ExistingBlocks)
            {
                foreach (ISubBlock sub in block.SubBlocks)
                {
                    if (sub is IChannel && ((IChannel)sub).IsUsed)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
