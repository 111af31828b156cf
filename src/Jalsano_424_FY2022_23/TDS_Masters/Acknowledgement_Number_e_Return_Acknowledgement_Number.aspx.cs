/*
 * Records the acknowledgement details for one form, chosen by the encrypted Form query value: a
 * receipt number, an original RRR number and its date for each quarter, plus a list of revised RRR
 * numbers under each quarter. On the first request Page_Load checks the licence and the deductor,
 * then GetAcknowledgement fills hidden AckIDs and text boxes. After that LoadControls enables a
 * quarter's revise button only when that quarter has an RRR number. btnSave_Click checks for
 * duplicates on the page and in the store before saving each quarter. The revise buttons, the
 * repeater commands and btnSubmit_Click work on the second view, using hdnAckID as the parent and
 * hdnRevAckID as the row being edited. State lives in these hidden fields and view state because
 * _formType is rebuilt on every request.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Jalsano;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Jalsano.WebLicense;
using System.Collections.Generic;

public partial class Acknowledgement_Number_e_Return_Acknowledgement_Number : BasePage, System.Web.SessionState.IRequiresSessionState
{
    #region Member Variable
    /// <summary>
    /// Each holds the AckID of the stored row for its quarter, written by GetAcknowledgement; an
    /// empty value makes btnSave_Click skip that quarter entirely.
    /// </summary>
    protected HiddenField hdnQuarter1, hdnQuarter2, hdnQuarter3, hdnQuarter4;
    /// <summary>
    /// hdnAckID is the parent acknowledgement whose revised rows are listed; hdnRevAckID is the
    /// revised row being edited, set by the Edit command and reset to "-1" after a successful
    /// submit or delete.
    /// </summary>
    protected HiddenField hdnRevAckID, hdnAckID;
    /// <summary>
    /// Each quarter's e-return generated date as dd/MM/yyyy text, written by GetAcknowledgement and
    /// not read anywhere in this class.
    /// </summary>
    protected HiddenField hdnQuarter1EreturnDate, hdnQuarter2EreturnDate, hdnQuarter3EreturnDate, hdnQuarter4EreturnDate;
    /// <summary>
    /// Copies of each quarter's RRR number as loaded, kept apart from the editable box; written by
    /// GetAcknowledgement and not read in this class.
    /// </summary>
    protected HiddenField hdnQ1RRRNo, hdnQ2RRRNo, hdnQ3RRRNo, hdnQ4RRRNo;
    /// <summary>
    /// Hold the form type name and financial year, set on the first request only.
    /// </summary>
    protected HiddenField hdnFinYear, hdnFormType;
    /// <summary>
    /// Quarter 1 inputs: receipt number, original RRR number and RRR date as dd/MM/yyyy text;
    /// quarters 2 to 4 below repeat the same set.
    /// </summary>
    protected TextBox txtQ1ReceiptNo, txtQ1AckNo, txtQ1AckFiledDate;
    protected Button btnRevQuarter1;
    protected TextBox txtQ2ReceiptNo, txtQ2AckNo, txtQ2AckFiledDate;
    protected Button btnRevQuarter2;
    protected TextBox txtQ3ReceiptNo, txtQ3AckNo, txtQ3AckFiledDate;
    protected Button btnRevQuarter3;
    protected TextBox txtQ4ReceiptNo, txtQ4AckNo, txtQ4AckFiledDate;
    protected Button btnRevQuarter4, btnSave;
    /// <summary>
    /// The quarter inputs sit in view index 0 of mvwAcknowledgeNumer, and the revised-number list
    /// with its entry boxes sits in view index 1.
    /// </summary>
    protected View vwAcknowledge;
    /// <summary>
    /// Entry boxes for one revised RRR number and its date, cleared when a quarter's list is opened
    /// and after a successful submit or delete.
    /// </summary>
    protected TextBox txtRevRRNo, dateRevRRNo;
    protected Repeater rptAckNO;
    protected Panel navPanel;
    protected Button btnNew, btnSubmit, btnClosed;
    protected View vwRevisedAcknowledge;
    protected MultiView mvwAcknowledgeNumer;
    protected UpdatePanel UpdatePanel1; 
    #endregion

    /// <summary>
    /// Defaults to Form24Q and is set again from the query string on every request, postbacks
    /// included, because a field does not survive between requests.
    /// </summary>
    private FormType _formType = FormType.Form24Q;

    /// <summary>
    /// Runs on every request: adds the theme sheet, works out the form type and applies the licence
    /// rule for the buttons. On the first request only, it also checks access and loads the data.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Theme setting: a missing value or "1" picks the grey sheet, "2" the blue one, and any
        // other value the orange one.
        string ThemeName = ConfigurationManager.AppSettings["SelectTheme"] == null || ConfigurationManager.AppSettings["SelectTheme"].Equals("1") ? "GreyTheme.css" : ConfigurationManager.AppSettings["SelectTheme"].Equals("2") ? "BlueTheme.css" : "OrangeTheme.css";
        Literal lit = new Literal();
        lit.Text = "<link href=\"" + this.Page.ResolveUrl("~/App_Themes/Standard/" + ThemeName) + "\"  \r\n            type=\"text/css\" rel=\"stylesheet\" />";
        // Added on every request, postbacks too, because header controls created in code are not
        // rebuilt from view state.
        this.Page.Header.Controls.Add(lit);

        // A null result from decrypting the Form value sends the user to the home page.
        var redirectURL = Decrypt_Query_String_Master(Request.QueryString["Form"]);
        if (redirectURL != null)
        {
            // A code that matches no case leaves _formType at Form24Q.
            switch (redirectURL)
            {
                case "Form24":
                    this._formType = Jalsano.Framework.FormType.Form24Q;
                    break;
                case "Form26":
                    this._formType = Jalsano.Framework.FormType.Form26Q;
                    break;
                case "Form27":
                    this._formType = Jalsano.Framework.FormType.Form27Q;
                    break;
                case "Form27E":
                    this._formType = Jalsano.Framework.FormType.Form27EQ;
                    break;
                default:
                    break;
            }
        }
        else
            Response.Redirect("~/Shared/Home.aspx");

        // When the licence for the session's financial year turns on write control for
        // acknowledgement numbers, only super admins keep Save and Submit enabled. Without that
        // flag the buttons keep whatever state the markup gives them.
        if (ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Access_AccNOWriteAccess])
        {
            if (!SessionHelper.Current.AuthenticationService.AuthenticatedUser.IsSuperAdmin)
            {
                btnSave.Enabled = false;
                btnSubmit.Enabled = false;
            }
            else
            {
                btnSave.Enabled = true;
                btnSubmit.Enabled = true;

            }

        }

        // Data loads only on the first request; on postbacks the boxes and hidden fields keep
        // their view-state values.
        if (!IsPostBack)
        {
            // The one-argument Redirect ends the response, so nothing below runs for a form the
            // licence does not include.
            if (!CheckLicenseForForm(_formType))
            {
                Response.Redirect("~/Shared/Home.aspx");
            }

            // Both a financial year and a selected branch must be in session; otherwise the user
            // is sent to login.
            if (!String.IsNullOrEmpty(SessionHelper.Current.FinYear) && SessionHelper.Current.SelectedBranchID != 0)
            {
                hdnFormType.Value = Convert.ToString(_formType);
                hdnFinYear.Value = SessionHelper.Current.FinYear;
                // When the financial year value is "2009", all four receipt-number boxes are
                // disabled.
                if (hdnFinYear.Value.Equals("2009"))
                {
                    txtQ1ReceiptNo.Enabled = false; txtQ2ReceiptNo.Enabled = false; txtQ3ReceiptNo.Enabled = false; txtQ4ReceiptNo.Enabled = false;
                }
                // May redirect to the deductor page before any acknowledgement data is read.
                IsDeductorAvailable();
                Master.PanelHeader = _formType + " -> Acknowledgment";
                // Must run before LoadControls, which decides the revise buttons from the RRR
                // boxes filled here.
                GetAcknowledgement();
                LoadControls();

            }
            else
            {
                Response.Redirect("~/Authentication/Login.aspx");
            }
        }
    }

    /// <summary>
    /// Opens the revised list for quarter 1. It switches to view 1, clears the entry boxes, stores
    /// the quarter's AckID as the parent and binds that parent's revised rows. The next three
    /// handlers do the same for their own quarters.
    /// </summary>
    protected void btnRevQuarter1_Click(object sender, EventArgs e)
    {
        mvwAcknowledgeNumer.ActiveViewIndex = 1;
        txtRevRRNo.Text = string.Empty; dateRevRRNo.Text = string.Empty;
        hdnAckID.Value = hdnQuarter1.Value;
        GetRevAcknowledgement(Common.ConvertToInt(hdnAckID.Value));

    }

    protected void btnRevQuarter2_Click(object sender, EventArgs e)
    {
        mvwAcknowledgeNumer.ActiveViewIndex = 1;
        txtRevRRNo.Text = string.Empty; dateRevRRNo.Text = string.Empty;
        hdnAckID.Value = hdnQuarter2.Value;
        GetRevAcknowledgement(Convert.ToInt32(hdnAckID.Value));
    }

    protected void btnRevQuarter3_Click(object sender, EventArgs e)
    {
        mvwAcknowledgeNumer.ActiveViewIndex = 1;
        txtRevRRNo.Text = string.Empty; dateRevRRNo.Text = string.Empty;
        hdnAckID.Value = hdnQuarter3.Value;
        GetRevAcknowledgement(Convert.ToInt32(hdnAckID.Value));
    }

    protected void btnRevQuarter4_Click(object sender, EventArgs e)
    {
        mvwAcknowledgeNumer.ActiveViewIndex = 1;
        txtRevRRNo.Text = string.Empty; dateRevRRNo.Text = string.Empty;
        hdnAckID.Value = hdnQuarter4.Value;
        GetRevAcknowledgement(Convert.ToInt32(hdnAckID.Value));
    }

    /// <summary>
    /// Handles the repeater commands Edit and DeleteData; the command argument is the revised row's
    /// id, and an empty argument is ignored.
    /// </summary>
    protected void rptAckNO_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandArgument.ToString() != string.Empty)
        {
            if (e.CommandName.Equals("Edit"))
            {
                AcknowledgementFacade objAckFacade = new AcknowledgementFacade();
                // Loads the revised row by id from the store; a null result leaves the entry boxes
                // and hidden ids unchanged.
                AcknowledgementDetails acknowledgementDetails = objAckFacade.GetRevisedAckDetail(Common.ConvertToInt(e.CommandArgument.ToString()));
                if (acknowledgementDetails != null)
                {
                    // From here the next Submit sends this row's id instead of -1, and the parent
                    // id is taken from the row itself.
                    hdnRevAckID.Value = e.CommandArgument.ToString();
                    hdnAckID.Value = acknowledgementDetails.AckID.ToString();
                    txtRevRRNo.Text = acknowledgementDetails.RevRRNO;

                    // DateTime.MinValue formats as 01/01/0001, so an unset revised date shows as
                    // an empty box.
                    if (acknowledgementDetails.RevRRDate.ToString("dd/MM/yyyy").Equals("01/01/0001"))
                        dateRevRRNo.Text = null;
                    else
                        dateRevRRNo.Text = acknowledgementDetails.RevRRDate.ToString("dd/MM/yyyy");
                }
            }
            else if (e.CommandName.Equals("DeleteData"))
            {
                // On success this also clears the entry boxes, rebinds the list and resets
                // hdnRevAckID.
                DeleteData(Common.ConvertToInt(e.CommandArgument.ToString()));
            }
        }
    }

    /// <summary>
    /// Only Item and AlternatingItem rows carry the delete link, so header and footer rows are
    /// skipped before FindControl.
    /// </summary>
    protected void rptAckNO_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        if (e.Item.ItemType.Equals(ListItemType.Item) || e.Item.ItemType.Equals(ListItemType.AlternatingItem))
        {
            LinkButton lnkDelete = (LinkButton)e.Item.FindControl("lnkDelete");
            // Same licence rule as Save: under write control, users who are not super admins get a
            // disabled delete link. Everyone else gets an onclick that returns the OnDelete
            // script's result, so a false answer cancels the postback.
            if (ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Access_AccNOWriteAccess])
            {
                if (!SessionHelper.Current.AuthenticationService.AuthenticatedUser.IsSuperAdmin)
                    lnkDelete.Enabled = false;
                else
                    lnkDelete.Attributes.Add("onclick", "return OnDelete('Are you sure you want to delete record?')");

            }
            else
                lnkDelete.Attributes.Add("onclick", "return OnDelete('Are you sure you want to delete record?')");
        }
    }

    /// <summary>
    /// Saves the quarter rows after three checks in order: no receipt number repeated across
    /// quarters on the page, no RRR number repeated across quarters, and no blank RRR number for a
    /// quarter whose stored row is uploaded. Any failure stops the save for all quarters. After
    /// that each quarter is checked against stored receipt numbers and saved on its own, and the
    /// boxes are reloaded.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        AcknowledgementFacade acknowledgementFacade = new AcknowledgementFacade();
        Acknowledgement acknowledgement = new Acknowledgement();
        // isValid is set to true when a duplicate is found; false lets the save continue.
        Boolean isValid = false;

        //check for Duplicate Entry
        if (txtQ1ReceiptNo.Text != "" && ((txtQ1ReceiptNo.Text.Equals(txtQ2ReceiptNo.Text)) || (txtQ1ReceiptNo.Text.Equals(txtQ3ReceiptNo.Text)) || (txtQ1ReceiptNo.Text.Equals(txtQ4ReceiptNo.Text))))
        {
            // Pairs are tested in this order: Q1 against Q2 to Q4, then Q2 against Q3 and Q4, then
            // Q3 against Q4. Blank values never count as a match. Example: Q1 "A", Q2 blank, Q3
            // "B", Q4 "B" passes the first two tests, then Q3 equals Q4, so the save stops with
            // the receipt message.
            isValid = true;

        }
        else if ((txtQ2ReceiptNo.Text.Equals(txtQ3ReceiptNo.Text)) || (txtQ2ReceiptNo.Text.Equals(txtQ4ReceiptNo.Text)))
        {
            if (txtQ2ReceiptNo.Text != "")
            {
                isValid = true;
            }
            else
            {
                isValid = false;
            }
        }
        else if (txtQ3ReceiptNo.Text.Equals(txtQ4ReceiptNo.Text))
        {
            if (txtQ3ReceiptNo.Text != "")
            {
                isValid = true;
            }
            else
            {
                isValid = false;
            }
        }
        else
        {
            isValid = false;
        }

        //If no duplicate recipet no
        if (!isValid)
        {
            //reset isValid
            isValid = false;
            // Runs the same pairwise test on the RRR numbers, and only when the receipt numbers
            // passed.
            if (txtQ1AckNo.Text != "" && ((txtQ1AckNo.Text.Equals(txtQ2AckNo.Text)) || (txtQ1AckNo.Text.Equals(txtQ3AckNo.Text)) || (txtQ1AckNo.Text.Equals(txtQ4AckNo.Text))))
            {
                isValid = true;
            }
            else if ((txtQ2AckNo.Text.Equals(txtQ3AckNo.Text)) || (txtQ2AckNo.Text.Equals(txtQ4AckNo.Text)))
            {
                if (txtQ2AckNo.Text != "")
                {
                    isValid = true;
                }
                else
                {
                    isValid = false;
                }
            }
            else if (txtQ3AckNo.Text.Equals(txtQ4AckNo.Text))
            {
                if (txtQ3AckNo.Text != "")
                {
                    isValid = true;
                }
                else
                {
                    isValid = false;
                }
            }
            else
            {
                isValid = false;
            }

            //If no duplicate RRR no
            if (!isValid)
            {
                // Stored rows for this branch and form, used only to see whether a quarter with a
                // blank RRR number is already marked uploaded.
                List<Acknowledgement> listForm = acknowledgementFacade.GetAcknowledgementDetails(SessionHelper.Current.SelectedBranchID, (int)_formType);

                //Validate Conditions for Q1
                if (hdnQuarter1.Value != string.Empty)
                {
                    // A blank RRR number is refused only when the quarter has an AckID and its
                    // first stored row for that quarter is uploaded. A refusal shows a message,
                    // focuses the box and returns before any quarter is saved.
                    if (txtQ1AckNo.Text.Length.Equals(0))
                    {
                        var result = listForm.Where(item => item.QuarterID.Equals(1)).First();
                        if (result.IsUploaded)
                        {
                            ShowAlertMessage("Original RRR No.(PRN) cannot be empty.");
                            txtQ1AckNo.Focus();
                            return;
                        }
                    }
                }

                //Validate Conditions for Q2
                if (hdnQuarter2.Value != string.Empty)
                {
                    if (txtQ2AckNo.Text.Length.Equals(0))
                    {
                        var result = listForm.Where(item => item.QuarterID.Equals(2)).First();
                        if (result.IsUploaded)
                        {
                            ShowAlertMessage("Original RRR No.(PRN) cannot be empty.");
                            txtQ2AckNo.Focus();
                            return;
                        }
                    }
                }

                //Validate Conditions for Q3
                if (hdnQuarter3.Value != string.Empty)
                {
                    if (txtQ3AckNo.Text.Length.Equals(0))
                    {
                        var result = listForm.Where(item => item.QuarterID.Equals(3)).First();
                        if (result.IsUploaded)
                        {
                            ShowAlertMessage("Original RRR No.(PRN) cannot be empty.");
                            txtQ3AckNo.Focus();
                            return;
                        }
                    }

                }

                //Validate Conditions for Q4
                if (hdnQuarter4.Value != string.Empty)
                {
                    if (txtQ4AckNo.Text.Length.Equals(0))
                    {
                        var result = listForm.Where(item => item.QuarterID.Equals(4)).First();
                        if (result.IsUploaded)
                        {
                            ShowAlertMessage("Original RRR No.(PRN) cannot be empty.");
                            txtQ4AckNo.Focus();
                            return;
                        }
                    }

                }

                //Insert or update
                acknowledgement.BranchID = SessionHelper.Current.SelectedBranchID;
                // One Acknowledgement object is reused for every quarter. Each save first
                // overwrites QuarterID, ReceiptNo, RRNO, RRDate and AckID, while BranchID and
                // FormID stay the same.
                acknowledgement.FormID = (int)_formType;

                // Quarters with no AckID are skipped. A quarter whose receipt number is already
                // stored is skipped by the inner break, which only leaves the switch, so later
                // quarters still save. Example: if quarter 2's receipt is found stored, quarters
                // 1, 3 and 4 are still saved and quarter 2 only gets an alert.
                for (int i = 1; i <= 4; i++)
                {
                    acknowledgement.QuarterID = i;
                    switch (i)
                    {
                        case 1:
                            if (hdnQuarter1.Value != string.Empty)
                            {
                                // CheckRecieptNo shows its own alert when it finds a match.
                                if (CheckRecieptNo(i, txtQ1ReceiptNo.Text))
                                    break;

                                acknowledgement.ReceiptNo = txtQ1ReceiptNo.Text;
                                acknowledgement.RRNO = txtQ1AckNo.Text;
                                acknowledgement.RRDate = Common.ConvertToDateTime(txtQ1AckFiledDate.Text);
                                acknowledgement.AckID = Common.ConvertToInt(hdnQuarter1.Value);
                                acknowledgementFacade.SaveAcknowledgementDetail(acknowledgement);
                            }
                            break;
                        case 2:
                            if (hdnQuarter2.Value != string.Empty)
                            {
                                if (CheckRecieptNo(i, txtQ2ReceiptNo.Text))
                                    break;

                                acknowledgement.ReceiptNo = txtQ2ReceiptNo.Text;
                                acknowledgement.RRNO = txtQ2AckNo.Text;
                                acknowledgement.RRDate = Common.ConvertToDateTime(txtQ2AckFiledDate.Text);
                                acknowledgement.AckID = Common.ConvertToInt(hdnQuarter2.Value);
                                acknowledgementFacade.SaveAcknowledgementDetail(acknowledgement);
                            }
                            break;
                        case 3:
                            if (hdnQuarter3.Value != string.Empty)
                            {
                                if (CheckRecieptNo(i, txtQ3ReceiptNo.Text))
                                    break;

                                acknowledgement.ReceiptNo = txtQ3ReceiptNo.Text;
                                acknowledgement.RRNO = txtQ3AckNo.Text;
                                acknowledgement.RRDate = Common.ConvertToDateTime(txtQ3AckFiledDate.Text);
                                acknowledgement.AckID = Common.ConvertToInt(hdnQuarter3.Value);
                                acknowledgementFacade.SaveAcknowledgementDetail(acknowledgement);
                            }
                            break;
                        case 4:
                            if (hdnQuarter4.Value != string.Empty)
                            {
                                if (CheckRecieptNo(i, txtQ4ReceiptNo.Text))
                                    break;

                                acknowledgement.ReceiptNo = txtQ4ReceiptNo.Text;
                                acknowledgement.RRNO = txtQ4AckNo.Text;
                                acknowledgement.RRDate = Common.ConvertToDateTime(txtQ4AckFiledDate.Text);
                                acknowledgement.AckID = Common.ConvertToInt(hdnQuarter4.Value);
                                acknowledgementFacade.SaveAcknowledgementDetail(acknowledgement);
                            }
                            break;
                    }
                }
                // Reloads the boxes from the store; LoadControls is not run again, so the revise
                // buttons keep their earlier state.
                GetAcknowledgement();
            }
            else
            {
                // Nothing has been saved for any quarter at this point.
                ShowAlertMessage("Duplicate of RRR NO. Cannot Save");
            }
        }
        else
        {
            // Nothing has been saved for any quarter at this point.
            ShowAlertMessage("Duplicate of Reciept NO. Cannot Save..");
        }
    }

    /// <summary>
    /// Asks the store for rows that already hold this receipt number for the branch, form and
    /// quarter; any row counts as a clash. The alert uses the first row's branch code, FORMID and
    /// quarter. FORMID 1 shows as 24Q, 2 as 26Q, 4 as 27EQ and any other value as 27Q.
    /// </summary>
    private bool CheckRecieptNo(int intQuarter, string ReceiptNo)
    {
        AcknowledgementFacade acknowledgementFacade = new AcknowledgementFacade();

        DataTable dtResult = acknowledgementFacade.CheckDuplicateReceiptNo(SessionHelper.Current.SelectedBranchID, (int)_formType, intQuarter, ReceiptNo);
        if (dtResult.Rows.Count > 0)
        {
            ShowAlertMessage("Receipt No." + ReceiptNo + "is already present in \\nBranchCode - " + dtResult.Rows[0]["BRANCHCODE"].ToString()
                + ", Form Type - " + (dtResult.Rows[0]["FORMID"].ToString().Equals("1") ? "24Q" : dtResult.Rows[0]["FORMID"].ToString().Equals("2") ? "26Q" : dtResult.Rows[0]["FORMID"].ToString().Equals("4") ? "27EQ" : "27Q")
                + " & Quarter - Quarter" + dtResult.Rows[0]["QUARTER"].ToString());
        }
        return dtResult.Rows.Count > 0;
    }

    /// <summary>
    /// Saves one revised RRR number under the parent in hdnAckID. The number is trimmed and checked
    /// against stored revised numbers, and it is saved only when the check returns no rows.
    /// </summary>
    protected void btnSubmit_Click(object sender, EventArgs e)
    {

        AcknowledgementFacade acknowledgementFacade = new AcknowledgementFacade();
        AcknowledgementDetails acknowledgementDetails = new AcknowledgementDetails();

        // The "-1" marker is passed straight through; any other value goes through
        // Common.ConvertToInt.
        if (hdnRevAckID.Value.Equals("-1"))
        {
            acknowledgementDetails.RevAckID = -1;
        }
        else
        {
            acknowledgementDetails.RevAckID = Common.ConvertToInt(hdnRevAckID.Value);
        }
        acknowledgementDetails.AckID = Common.ConvertToInt(hdnAckID.Value);
        acknowledgementDetails.RevRRNO = txtRevRRNo.Text.Trim();
        acknowledgementDetails.RevRRDate = Common.ConvertToDateTime(dateRevRRNo.Text);

        DataTable dt = acknowledgementFacade.CheckDuplicateRevRRNo(acknowledgementDetails);
        // Any returned row means the number is already used. Its branch, form and quarter are
        // shown with the same FORMID mapping as CheckRecieptNo, and nothing is saved.
        if (dt.Rows.Count != 0)
        {
            ShowAlertMessage("Revised RRR No.(PRN) is already present in \\nBranchCode- " + dt.Rows[0]["BRANCHCODE"].ToString() + ", Form Type - " + (dt.Rows[0]["FORMID"].ToString().Equals("1") ? "24Q" : dt.Rows[0]["FORMID"].ToString().Equals("2") ? "26Q" : dt.Rows[0]["FORMID"].ToString().Equals("4") ? "27EQ" : "27Q")
                                + " & Quarter - Quarter" + dt.Rows[0]["QUARTER"].ToString());
            return;
        }
        else
        {
            // A positive return counts as success: the list is rebound and the entry boxes and
            // hdnRevAckID are reset for a fresh entry. A zero or negative return leaves the boxes
            // as typed and shows no message.
            if (acknowledgementFacade.SaveRevAcknowledgementDetail(acknowledgementDetails) > 0)
            {
                GetRevAcknowledgement(Common.ConvertToInt(hdnAckID.Value));
                hdnRevAckID.Value = "-1";
                txtRevRRNo.Text = ""; dateRevRRNo.Text = "";
            }
        }

    }

    /// <summary>
    /// Returns to the quarter view; the revised entry boxes are not cleared here, but they are
    /// cleared when a quarter's list is opened again.
    /// </summary>
    protected void btnClosed_Click(object sender, EventArgs e)
    {
        mvwAcknowledgeNumer.ActiveViewIndex = 0;
    }

    #region Private Method
    /// <summary>
    /// Sends the user to the deductor page when the branch has no deductors; the count is taken
    /// with the licence's deductor-export flag for the session year.
    /// </summary>
    private void IsDeductorAvailable()
    {
        DeductorFacade deductorFacade = new DeductorFacade();
        Boolean IsExport = Convert.ToBoolean(ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Access_AccDeductorExport] ? true : false);

        if (deductorFacade.GetDeductorCount(SessionHelper.Current.SelectedBranchID, IsExport).Equals(0))
        {
            Response.Redirect("~/Deductor/Deductor.aspx");
        }
    }

    /// <summary>
    /// A quarter's revise button is enabled only when its RRR box holds text, so revised numbers
    /// can only be added under a quarter that has an original number. Called only on the first
    /// request.
    /// </summary>
    private void LoadControls()
    {
        //Load RevQuarter status
        if (txtQ1AckNo.Text.Equals(string.Empty))
        {
            btnRevQuarter1.Enabled = false;
        }
        else
        {
            btnRevQuarter1.Enabled = true;
        }

        if (txtQ2AckNo.Text.Equals(string.Empty))
        {
            btnRevQuarter2.Enabled = false;
        }
        else
        {
            btnRevQuarter2.Enabled = true;
        }
        if (txtQ3AckNo.Text.Equals(string.Empty))
        {
            btnRevQuarter3.Enabled = false;
        }
        else
        {
            btnRevQuarter3.Enabled = true;
        }

        if (txtQ4AckNo.Text.Equals(string.Empty))
        {
            btnRevQuarter4.Enabled = false;
        }
        else
        {
            btnRevQuarter4.Enabled = true;
        }
    }

    /// <summary>
    /// For each quarter, the first stored row with IsValid true fills the hidden AckID, the three
    /// boxes and the hidden RRR copy. A quarter without such a row has its three boxes disabled,
    /// and its hidden AckID keeps whatever value it had.
    /// </summary>
    private void GetAcknowledgement()
    {
        AcknowledgementFacade acknowledgementFacade = new AcknowledgementFacade();
        List<Acknowledgement> acknowledgements = acknowledgementFacade.GetAcknowledgementDetails(SessionHelper.Current.SelectedBranchID, (int)_formType);

        if (acknowledgements.Count >= 0)
        {
            Int32 index = 0;
            for (int quarter = 1; quarter <= 4; quarter++)
            {
                switch (quarter)
                {
                    case 1:
                        // FindIndex runs at once inside the same iteration, so the captured
                        // quarter variable holds the current loop value.
                        index = acknowledgements.FindIndex(item => item.QuarterID.Equals(quarter)
                            && item.IsValid == true);
                        if (index != -1)
                        {
                            hdnQuarter1.Value = Convert.ToString(acknowledgements[index].AckID);
                            txtQ1ReceiptNo.Text = acknowledgements[index].ReceiptNo;
                            txtQ1AckNo.Text = acknowledgements[index].RRNO;
                            hdnQ1RRRNo.Value = acknowledgements[index].RRNO;
                            // An RRR date equal to Common.DefaultDate shows as an empty box
                            // instead of a formatted date.
                            txtQ1AckFiledDate.Text = ((acknowledgements[index].RRDate != Common.DefaultDate) ? acknowledgements[index].RRDate.ToString("dd/MM/yyyy") : "");
                            // The e-return date is formatted as it is, with no default-date check.
                            hdnQuarter1EreturnDate.Value = acknowledgements[index].EReturnGeneratedDate.ToString("dd/MM/yyyy");
                        }
                        else
                        {
                            txtQ1ReceiptNo.Enabled = false;
                            txtQ1AckNo.Enabled = false;
                            txtQ1AckFiledDate.Enabled = false;
                        }
                        break;
                    case 2:
                        index = acknowledgements.FindIndex(item => item.QuarterID.Equals(quarter)
                        && item.IsValid == true);
                        if (index != -1)
                        {
                            hdnQuarter2.Value = Convert.ToString(acknowledgements[index].AckID);
                            txtQ2ReceiptNo.Text = acknowledgements[index].ReceiptNo;
                            txtQ2AckNo.Text = acknowledgements[index].RRNO;
                            hdnQ2RRRNo.Value = acknowledgements[index].RRNO;
                            txtQ2AckFiledDate.Text = ((acknowledgements[index].RRDate != Common.DefaultDate) ? acknowledgements[index].RRDate.ToString("dd/MM/yyyy") : "");
                            hdnQuarter2EreturnDate.Value = acknowledgements[index].EReturnGeneratedDate.ToString("dd/MM/yyyy");
                        }
                        else
                        {
                            txtQ2ReceiptNo.Enabled = false;
                            txtQ2AckNo.Enabled = false;
                            txtQ2AckFiledDate.Enabled = false;
                        }
                        break;
                    case 3:
                        index = acknowledgements.FindIndex(item => item.QuarterID.Equals(quarter)
                        && item.IsValid == true);
                        if (index != -1)
                        {
                            hdnQuarter3.Value = Convert.ToString(acknowledgements[index].AckID);
                            txtQ3ReceiptNo.Text = acknowledgements[index].ReceiptNo;
                            txtQ3AckNo.Text = acknowledgements[index].RRNO;
                            hdnQ3RRRNo.Value = acknowledgements[index].RRNO;
                            txtQ3AckFiledDate.Text = ((acknowledgements[index].RRDate != Common.DefaultDate) ? acknowledgements[index].RRDate.ToString("dd/MM/yyyy") : "");
                            hdnQuarter3EreturnDate.Value = acknowledgements[index].EReturnGeneratedDate.ToString("dd/MM/yyyy");
                        }
                        else
                        {
                            txtQ3ReceiptNo.Enabled = false;
                            txtQ3AckNo.Enabled = false;
                            txtQ3AckFiledDate.Enabled = false;
                        }
                        break;
                    case 4:
                        index = acknowledgements.FindIndex(item => item.QuarterID.Equals(quarter)
                        && item.IsValid == true);
                        if (index != -1)
                        {
                            hdnQuarter4.Value = Convert.ToString(acknowledgements[index].AckID);
                            txtQ4ReceiptNo.Text = acknowledgements[index].ReceiptNo;
                            txtQ4AckNo.Text = acknowledgements[index].RRNO;
                            hdnQ4RRRNo.Value = acknowledgements[index].RRNO;
                            txtQ4AckFiledDate.Text = ((acknowledgements[index].RRDate != Common.DefaultDate) ? acknowledgements[index].RRDate.ToString("dd/MM/yyyy") : "");
                            hdnQuarter4EreturnDate.Value = acknowledgements[index].EReturnGeneratedDate.ToString("dd/MM/yyyy");
                        }
                        else
                        {
                            txtQ4ReceiptNo.Enabled = false;
                            txtQ4AckNo.Enabled = false;
                            txtQ4AckFiledDate.Enabled = false;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        else
            hdnRevAckID.Value = "-1";
    }

    /// <summary>
    /// Loads the revised rows for one parent id and binds them as anonymous rows, with the date as
    /// dd/MM/yyyy text, or null when the date is DateTime.MinValue. With fewer than five rows the
    /// list panel is set to 250 pixels high; with five or more its height is left unchanged.
    /// </summary>
    private void GetRevAcknowledgement(int acknowledgementID)
    {
        AcknowledgementFacade acknowledgementFacade = new AcknowledgementFacade();
        List<AcknowledgementDetails> revDetails = acknowledgementFacade.GetRevAcknoledgementDetails(acknowledgementID);
        var fullResult = from revDetail in revDetails
                         select new
                         {
                             RevAckID = revDetail.RevAckID,
                             AckID = revDetail.AckID,
                             RevRRNO = revDetail.RevRRNO,
                             RevRRDate = (revDetail.RevRRDate.ToString("dd/MM/yyyy").Equals("01/01/0001"))
                             ? null : revDetail.RevRRDate.ToString("dd/MM/yyyy")
                         };
        rptAckNO.DataSource = fullResult;
        rptAckNO.DataBind();

        if (revDetails.Count < 5)
        {
            navPanel.Height = 250;
        }
    }

    /// <summary>
    /// A false result from the facade is reported as correction having started for the row. On
    /// success the entry boxes clear, the list rebinds for hdnAckID and editing resets to "-1".
    /// </summary>
    private void DeleteData(int revisedAckID)
    {
        AcknowledgementFacade acknowledgementFacade = new AcknowledgementFacade();
        if (acknowledgementFacade.DeleteRevAcknoledgementDetail(revisedAckID))
        {
            txtRevRRNo.Text = string.Empty;
            dateRevRRNo.Text = string.Empty;
            GetRevAcknowledgement(Common.ConvertToInt(hdnAckID.Value));
            hdnRevAckID.Value = "-1";
        }
        else
            ShowAlertMessage("Correction has been started. Record cannot be deleted.");
    }
    /// <summary>
    /// Returns the licence flag for the given form type under the session's financial year; any
    /// other form type counts as unlicensed.
    /// </summary>
    private bool CheckLicenseForForm(FormType formType)
    {
        switch (formType)
        {
            case FormType.Form24Q:
                return ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Access_IsForm24QPresent];
            case FormType.Form26Q:
                return ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Access_IsForm26QPresent];
            case FormType.Form27Q:
                return ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Access_IsForm27QPresent];
            case FormType.Form27EQ:
                return ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Access_IsForm27EQPresent];
            default:
                return false;
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the application instance.
    /// </summary>
    /// <value>The application instance.</value>
    protected new ASP.global_asax ApplicationInstance
    {
        // Typed view of the running application instance.
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }
    /// <summary>
    /// Gets the profile.
    /// </summary>
    /// <value>The profile.</value>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)base.Context.Profile; }
    }
    /// <summary>
    /// Gets the master.
    /// </summary>
    /// <value>The master.</value>
    public SaralTDS Master
    {
        // Casts the base master to the site's master class so Page_Load can set PanelHeader.
        get { return (SaralTDS)base.Master; }
    }
    #endregion



}
