// Stand-in for torneTec.ConfigurationDesk.HCSAccess.Property (the host's property types): the value types of the
// channel and channel request columns, whose cells the plug-in edits with its own repository items.
using System.ComponentModel;
using torneTec.Common.Foundation.BasicDataStructures.ITypeImpl;

namespace torneTec.ConfigurationDesk.HCSAccess.Property
{
    public class ChannelIType : SimpleType
    {
        public ChannelIType() : base(new TypeConverter())
        {
        }
    }

    public class ChannelRequestIType : SimpleType
    {
        public ChannelRequestIType() : base(new TypeConverter())
        {
        }
    }
}
