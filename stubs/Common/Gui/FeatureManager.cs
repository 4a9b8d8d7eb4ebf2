// Stand-in for torneTec.Common.FeatureManager (the maker's feature switches): feature values are read from the
// "Features" section of the settings store (null when a feature is not set).
using System.Runtime.InteropServices;
using torneTec.Common.Configuration;

namespace torneTec.Common.FeatureManager
{
    [Guid("a62330b0-e72a-419b-880c-894373a30566")]
    public interface IDSFeatureManager
    {
        object GetFeatureValue(string featureName);
    }

    internal sealed class FeatureManager : IDSFeatureManager
    {
        public object GetFeatureValue(string featureName)
        {
            return new SettingsStore().ReadString("Features", featureName);
        }
    }
}
