/*
 * Wraps one hardware sub-block as a channel and holds its name and, after Refresh, the description
 * and unit read from the sub-block's configuration data. The name is copied from the sub-block at
 * construction and again on each Refresh. A channel built with the two-argument constructor has no
 * parent module, so ParentNode stays null.
 */
using System;
using torneTec.HostCoreServer;
using torneTec.HostCoreServer.SystemConfiguration;


namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Datastructure
{   
    public class Channel
    {
        private ISubBlock subBlock;
        private Module parentNode;
        private string description;
        private string unit;
        private DsConfigurationController Controller;
        private string Channelname;

        public Channel(Module mD, ISubBlock sB, DsConfigurationController con)
        {
            subBlock = sB;
            if (sB != null)
            {
                Channelname = sB.Name;
            }
            Controller = con;
            parentNode = mD;
        }
        public Channel(ISubBlock sB, DsConfigurationController con)
        {
            subBlock = sB;
            if (sB != null)
            {
                Channelname = sB.Name;
            }
            Controller = con;
        }
        /// <summary>
        /// A missing key leaves the earlier description or unit in place, so both stay null until a
        /// key is found. A null sub-block or any other exception ends the refresh silently, keeping
        /// whatever fields were already set.
        /// </summary>
        public void Refresh(bool recursive)
        {
            try
            {
                Name = SubBlock.Name;
                IConsistentValue temp;
                if (subBlock.ConfigData.TryGetValue(@"Info\Description", out temp))
                {
                    description = temp.Value.ToString();
                }
                if (subBlock.ConfigData.TryGetValue("Unit", out temp))
                {
                    unit = temp.Value.ToString();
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
                Channelname = value;
            }
            get
            {
                return Channelname;
            }
        }
        public string Description
        {
            get
            {
                return description;
            }
        }
        public string Unit
        {
            get
            {
                return unit;
            }
        }
        public ISubBlock SubBlock
        {
            get
            {
                return subBlock;
            }
        }
        public Module ParentNode
        {
            get
            {
                return parentNode;
            }
        }
    }
}
