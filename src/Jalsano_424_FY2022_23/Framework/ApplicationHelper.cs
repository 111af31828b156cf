using Jalsano.WebLicense;

namespace Jalsano
{
    /// <summary>
    /// What the application holds for all its users.
    /// </summary>
    public class ApplicationHelper
    {
        /// <summary>
        /// One instance for the whole AppDomain, shared by every request and user.
        /// </summary>
        public static readonly ApplicationHelper Current = new ApplicationHelper();

        public License License { get; } = new License();
    }
}
