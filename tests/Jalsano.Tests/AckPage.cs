/*
 * Builds the Acknowledgement Number page outside the web server and drives it for the tests. The
 * static constructor points the runtime at the site folder so that configuration comes from the
 * site's Web.config. Each instance makes a fresh request context with its own session, fills that
 * session as sign-in would, creates every control field of the page by reflection and runs Init.
 * Tests then type into text boxes, call members by name and read the registered alert, while Sql
 * and Encrypt use the same database and key as the page.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Jalsano;
using Npgsql;

/// <summary>
/// The Acknowledgement Number page as the host joins it, behind the licence: a request of a user whose session
/// sign-in and branch selection filled, the controls of its markup and the master's ScriptManager.
/// Its handlers and private loaders are called directly.
/// </summary>
class AckPage
{
    /// <summary>
    /// Instance members of any visibility, so that private handlers and non-public control fields
    /// can be reached.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
    /// <summary>
    /// Goes five directories up from the test output folder, then into the site folder; a different
    /// output depth would resolve to another place.
    /// </summary>
    static readonly string Site = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src/Jalsano_424_FY2022_23"));

    /// <summary>
    /// Runs once, before the first AckPage, so every page in the run shares these paths and this
    /// configuration.
    /// </summary>
    static AckPage()
    {
        AppDomain.CurrentDomain.SetData(".appPath", Site);
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        AppDomain.CurrentDomain.SetData(".hostingVirtualPath", "/");
        AppDomain.CurrentDomain.SetData(".hostingInstallDir", RuntimeEnvironment.GetRuntimeDirectory());
        // ConfigurationManager reads the site's Web.config, as in the host, once HttpRuntime has started.
        AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
        // Only the property read matters here: it touches HttpRuntime after the paths above are
        // set, and the string is thrown away.
        HttpRuntime.AppDomainAppVirtualPath.ToString();
    }

    public readonly Acknowledgement_Number_e_Return_Acknowledgement_Number Page;
    public readonly HttpContext Context;
    readonly ScriptManager scriptManager = new ScriptManager();

    public AckPage(int branchID)
    {
        // A new request, with a response written into memory; nothing is sent, and tests read
        // RedirectLocation instead.
        Context = new HttpContext(new HttpRequest("", "http://127.0.0.1/TDS_Masters/Acknowledgement_Number_e_Return_Acknowledgement_Number.aspx", ""), new HttpResponse(new StringWriter()));
        // An in-process session with a 20-minute timeout, attached so that
        // HttpContext.Current.Session works for SessionHelper.
        SessionStateUtility.AddHttpSessionStateToContext(Context, new HttpSessionStateContainer("test", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        // Must come before the session writes below, because SessionHelper.Current goes through
        // HttpContext.Current.
        HttpContext.Current = Context;
        SessionHelper.Current.FinYear = "2022";
        SessionHelper.Current.FinancialYear = "2022-23";
        SessionHelper.Current.SelectedBranchID = branchID;
        // The user is not a super admin, since IsSuperAdmin keeps its default of false.
        SessionHelper.Current.AuthenticationService = new AuthenticationService { AuthenticatedUser = new AuthenticatedUser() };

        Page = new Acknowledgement_Number_e_Return_Acknowledgement_Number();
        // SetContext is a non-public Page member; calling it ties the page to this context, as
        // happens before normal processing.
        typeof(Page).GetMethod("SetContext", Members).Invoke(Page, new object[] { Context });
        HtmlForm form = new HtmlForm();
        Page.Controls.Add(form);
        // ShowAlertMessage registers on this ScriptManager, and Alert reads from this same
        // instance.
        form.Controls.Add(scriptManager);
        // Each control field of the page gets a new control of its declared type, with the field
        // name as its ID, as the markup would declare it.
        foreach (FieldInfo field in Page.GetType().GetFields(Members).Where(f => typeof(Control).IsAssignableFrom(f.FieldType)))
        {
            Control control = (Control)Activator.CreateInstance(field.FieldType);
            control.ID = field.Name;
            field.SetValue(Page, control);
            // Views are kept out of the form because a View can only be added to a MultiView,
            // which happens below.
            if (!(control is View))
                form.Controls.Add(control);
        }
        // View 0 shows the quarters and view 1 the revised entries; the tests expect the revision
        // buttons to select index 1 and Close to go back to 0.
        Get<MultiView>("mvwAcknowledgeNumer").Views.Add(Get<View>("vwAcknowledge"));
        Get<MultiView>("mvwAcknowledgeNumer").Views.Add(Get<View>("vwRevisedAcknowledge"));
        Get<MultiView>("mvwAcknowledgeNumer").ActiveViewIndex = 0;
        // -1 marks a new revised entry, for which SaveRevAcknowledgementDetail inserts rather than
        // updates.
        Get<HiddenField>("hdnRevAckID").Value = "-1";
        // Each repeater item gets one LinkButton named lnkDelete, which the delete test finds in
        // the bound items.
        Get<Repeater>("rptAckNO").ItemTemplate = new CompiledTemplateBuilder(item => item.Controls.Add(new LinkButton { ID = "lnkDelete" }));
        Get<Repeater>("rptAckNO").ItemDataBound += (RepeaterItemEventHandler)Delegate.CreateDelegate(typeof(RepeaterItemEventHandler), Page, "rptAckNO_ItemDataBound");
        // Runs the Init phase through the whole control tree, with no naming container passed,
        // before any handler is called.
        typeof(Control).GetMethod("InitRecursive", Members).Invoke(Page, new object[] { null });
    }

    public T Get<T>(string control) => (T)Page.GetType().GetField(control, Members).GetValue(Page);

    public string Text(string control) => Get<TextBox>(control).Text;

    public void Type(string control, string text) => Get<TextBox>(control).Text = text;

    /// <summary>
    /// Throws if no method has this name, or if several overloads do.
    /// </summary>
    public object Call(string method, params object[] args) => Page.GetType().GetMethod(method, Members).Invoke(Page, args);

    /// <summary>
    /// Passes the page as the sender and empty event arguments, as an event handler expects.
    /// </summary>
    public void Click(string handler) => Call(handler, Page, EventArgs.Empty);

    /// <summary>The alert the user is shown, or null.</summary>
    public string Alert => scriptManager.GetRegisteredStartupScripts().Select(script => script.Script).SingleOrDefault();

    /// <summary>
    /// Returns the first column of the first row, or null when the command yields no rows, as
    /// TRUNCATE and INSERT do.
    /// </summary>
    public static object Sql(string sql)
    {
        using (NpgsqlConnection connection = new NpgsqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["TDS"].ConnectionString))
        {
            connection.Open();
            return new NpgsqlCommand(sql, connection).ExecuteScalar();
        }
    }

    /// <summary>A query string value as the program's links encrypt it.</summary>
    public static string Encrypt(string text)
    {
        // Aes.Create picks a random IV, so the same text gives a new token on each call; the IV
        // comes before the cipher text, which is where Decrypt_Query_String_Master reads it.
        using (Aes aes = Aes.Create())
        {
            aes.Key = Convert.FromBase64String(System.Configuration.ConfigurationManager.AppSettings["QueryStringKey"]);
            byte[] plain = Encoding.UTF8.GetBytes(text);
            byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
            return HttpServerUtility.UrlTokenEncode(aes.IV.Concat(cipher).ToArray());
        }
    }
}
