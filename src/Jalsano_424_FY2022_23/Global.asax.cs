namespace ASP
{
    /// <summary>
    /// The application class. It is compiled into the site's DLL; PrecompiledApp.config and
    /// bin/App_global.asax.compiled (written by the build) make the host create it as the application.
    /// </summary>
    public class global_asax : System.Web.HttpApplication
    {
    }
}
