// Stand-in for the host's plug-in SDK: constants shared by the host and its plug-ins.
namespace Jalrerel.PluginSDK
{
    public static class Constants
    {
        /// <summary>Prefix of the result cell templates, which are named with it and the result's index.</summary>
        public const string PrefixUniqueDataTemplate = "ResultTemplate";
        /// <summary>Name of this computer's baseline.</summary>
        public const string ThisCompSystemName = "This Computer";
        public const string GradeFormat = "0.0";
    }
}

namespace Jalrerel.Shared
{
    public static class Constants
    {
        /// <summary>The system information category whose items the overview lists.</summary>
        public const string OverviewCategoryList = "Processor Dispatch";
    }
}
