using System;
using System.Collections;
using torneTec.HostCoreServer;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Datastructure
{
    /// <summary>
    /// Wraps an IBlock together with its slot, layer and one Channel per non-null sub-block. Every
    /// channel is created with this module as its parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Module
    {
        private ArrayList channelList = new ArrayList();
        private IBlock block;
        private string moduleSlot;
        private string moduleLayer;
        private DsConfigurationController Controller;
        private string ModuleName;


        /// <summary>
        /// Any exception ends construction silently and leaves the object partly filled. For
        /// example, a null bC leaves Block, Name, Slot and Layer null and Channels empty.
        /// </summary>
        public Module(IBlock bC, DsConfigurationController con)
        {
            try
            {
                block = bC;
                Controller = con;
                this.ModuleName = block.Name;
                ITreeItem treeitem = bC.TreeItem;
                IConsistentValue temp;
                if (treeitem.Properties.TryGetValue(@"Info\Slot", out temp))
                {
                    // When the property exists but holds a null value, the slot is set to null.
                    moduleSlot = temp.Value?.ToString();
                }
                if (treeitem.Properties.TryGetValue("Layer", out temp))
                {
                    moduleLayer = temp.Value?.ToString();
                }

                // Channels come from the block's sub-blocks read through ISubBlock. If the cast
                // throws, the catch leaves Channels empty. A sub-block collection that is not an
                // IList yields no channels.
                IList channels = ((ISubBlock)bC).SubBlocks as IList;
                if (channels != null)
                {
                    for (int i = 0; i < channels.Count; i++)
                    {
                        ISubBlock sb = (ISubBlock)channels[i];
                        if (sb != null)
                        {
                            Channel cn = new Channel(this, sb, con);
                            Channels.Add(cn);
                        }
                    }
                }

              
            }
            catch { }
        }


        /// <summary>
        /// Re-reads name, slot and layer, and with bRecursive true also refreshes every existing
        /// channel. The channel list is never rebuilt, so sub-blocks added later get no Channel. A
        /// throw while reading properties skips the channel refresh and is swallowed.
        /// </summary>
        public void Refresh(bool bRecursive)
        {

            try
            {


                Name = block.Name;

                IConsistentValue temp;
                if (Block.TreeItem.Properties.TryGetValue(@"Info\Slot", out temp))
                {
                    moduleSlot = temp.Value?.ToString();
                }
                if (Block.TreeItem.Properties.TryGetValue("Layer", out temp))
                {
                    moduleLayer = temp.Value?.ToString();

                }
                if (bRecursive)
                {
                    foreach (Channel cn in Channels)
                    {
                        cn.Refresh(bRecursive);
                    }
                }

            }
            catch (NullReferenceException)
            {

            }
            catch (Exception)
            {
            }
        }

        public string Name
        {
            set
            {
                ModuleName = value;
            }
            get
            {
                return ModuleName;
            }
        }

        public string Layer
        {
            get
            {
                return moduleLayer;
            }
        }
        public string Slot
        {
            get
            {
                return moduleSlot;
            }
        }
        public ArrayList Channels
        {
            get
            {
                return channelList;
            }
        }
        public IBlock Block
        {
            get
            {
                return block;
            }
        }
    }
}
