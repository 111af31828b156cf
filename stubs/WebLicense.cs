// Stand-in for the maker's licence library (Jalsano.WebLicense), which can't be had here.
// It grants nothing: every access of every financial year is refused, and nothing makes it grant.
namespace Jalsano.WebLicense
{
    public enum Access
    {
        Access_AccNOWriteAccess,
        Access_AccDeductorExport,
        Access_IsForm24QPresent,
        Access_IsForm26QPresent,
        Access_IsForm27QPresent,
        Access_IsForm27EQPresent
    }

    public class License
    {
        public Features Features { get; } = new Features();
    }

    /// <summary>The licence's features by financial year.</summary>
    public class Features
    {
        public Feature this[string financialYear] => new Feature();
    }

    public class Feature
    {
        public AccessControls AccessControls { get; } = new AccessControls();
    }

    public class AccessControls
    {
        public bool this[Access access] => false;
    }
}
