using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// The master page of the program's pages.
/// </summary>
public partial class SaralTDS : MasterPage
{
    protected Label lblPanelHeader;

    /// <summary>The header text above the page.</summary>
    public string PanelHeader
    {
        // Throws while lblPanelHeader is still null, before the master's controls are created.
        get { return lblPanelHeader.Text; }
        set { lblPanelHeader.Text = value; }
    }
}
