using System.Web;

namespace Jalsano
{
    /// <summary>
    /// What sign-in and branch selection keep in the user's session.
    /// </summary>
    public class SessionHelper
    {
        public static SessionHelper Current
        {
            get
            {
                // The first access in a session creates and stores the instance. Outside a
                // request, HttpContext.Current is null and this throws.
                SessionHelper current = HttpContext.Current.Session["SessionHelper"] as SessionHelper;
                if (current == null)
                    HttpContext.Current.Session["SessionHelper"] = current = new SessionHelper();
                return current;
            }
        }

        /// <summary>The financial year, such as "2022".</summary>
        public string FinYear { get; set; }

        /// <summary>The financial year as the licence keys its features.</summary>
        public string FinancialYear { get; set; }

        /// <summary>
        /// 0 until a branch is selected.
        /// </summary>
        public int SelectedBranchID { get; set; }

        public AuthenticationService AuthenticationService { get; set; }
    }
}
