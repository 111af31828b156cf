/*
 * Exercises the Acknowledgement Number page against the TDS database. Each test inserts rows with
 * plain SQL, builds a page through AckPage, calls its loaders and handlers, and checks the
 * controls, the registered alert and the tables. The first test instead requests the running site
 * over HTTP. Identities restart on each truncate, so the ack_id and rev_ack_id values the tests
 * pass or expect follow the order of the inserts.
 */
using System;
using System.Linq;
using System.Net;
using System.Web.UI;
using System.Web.UI.WebControls;
using Xunit;

/// <summary>
/// The jobs of the Acknowledgement Number page on PostgreSQL, with rows as the other parts of the program write them.
/// The tables are emptied before each test.
/// </summary>
public class AcknowledgementNumberTests
{
    public AcknowledgementNumberTests()
    {
        // RESTART IDENTITY gives the three branches the ids 1, 2 and 3 and numbers later rows from
        // 1 again; CASCADE also clears rows that reference these tables.
        AckPage.Sql("TRUNCATE branch, deductor, ereturn_acknowledgement, revised_acknowledgement RESTART IDENTITY CASCADE");
        // Branch 3 gets no deductor, which the redirect check at the end of the showing test
        // relies on.
        AckPage.Sql("INSERT INTO branch (branch_code) VALUES ('B1'), ('B2'), ('B3'); INSERT INTO deductor (branch_id) VALUES (1), (2)");
    }

    [Fact]
    public void Opening_on_the_site_sends_home_without_a_form_the_licence_grants()
    {
        // Tries no query, a plain value and an encrypted value; the licence's AccessControls
        // answer false for every access, so each request is expected to end at the home page.
        foreach (string query in new[] { "", "?Form=Form24", "?Form=" + AckPage.Encrypt("Form24") })
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:8080/TDS_Masters/Acknowledgement_Number_e_Return_Acknowledgement_Number.aspx" + query);
            // Without this the 302 would be followed and its Location header lost.
            request.AllowAutoRedirect = false;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                Assert.Equal("/Shared/Home.aspx", response.Headers["Location"]);
            }
        }
    }

    [Fact]
    public void Showing_fills_each_quarter_from_its_valid_return()
    {
        // Branch 1, form 1: quarter 1 has an invalid row before its valid one, quarter 2 has no
        // RRR no or date, and quarter 3 is only invalid; the last two rows belong to another form
        // or branch and must not show.
        AckPage.Sql(@"INSERT INTO ereturn_acknowledgement (branch_id, form_id, quarter_id, receipt_no, rr_no, rr_date, is_valid) VALUES
            (1, 1, 1, 'OLD1', 'OLDP1', '2022-07-01', false), (1, 1, 1, 'R1', 'P1', '2022-07-31', true), (1, 1, 2, 'R2', NULL, NULL, true),
            (1, 1, 3, 'R3', 'P3', NULL, false), (1, 2, 4, 'R4', 'P4', NULL, true), (2, 1, 4, 'R5', 'P5', NULL, true)");
        AckPage page = new AckPage(1);
        page.Call("IsDeductorAvailable");
        page.Call("GetAcknowledgement");
        page.Call("LoadControls");

        Assert.Null(page.Context.Response.RedirectLocation);
        // 2 is the ack_id of quarter 1's valid row, not of the invalid row inserted before it.
        Assert.Equal("2", page.Get<HiddenField>("hdnQuarter1").Value);
        // R1 wins over OLD1 because valid rows sort first within a quarter; NULLs show as empty
        // text and the date as dd/MM/yyyy.
        Assert.Equal(new[] { "R1", "P1", "31/07/2022", "R2", "", "" }, new[] { "Q1ReceiptNo", "Q1AckNo", "Q1AckFiledDate", "Q2ReceiptNo", "Q2AckNo", "Q2AckFiledDate" }.Select(field => page.Text("txt" + field)));
        Assert.Equal(new[] { true, true, false, false }, new[] { "Q1", "Q2", "Q3", "Q4" }.Select(quarter => page.Get<TextBox>("txt" + quarter + "ReceiptNo").Enabled));
        Assert.Equal(new[] { "", "" }, new[] { "Q3", "Q4" }.Select(quarter => page.Text("txt" + quarter + "AckNo")));
        // Only quarter 1 has a valid return with an RRR no, so only its revision button is
        // expected to be enabled.
        Assert.Equal(new[] { true, false, false, false }, Enumerable.Range(1, 4).Select(quarter => page.Get<Button>("btnRevQuarter" + quarter).Enabled));

        AckPage withoutDeductors = new AckPage(3);
        withoutDeductors.Call("IsDeductorAvailable");
        Assert.Equal("/Deductor/Deductor.aspx", withoutDeductors.Context.Response.RedirectLocation);
    }

    /// <summary>
    /// Fills quarters 1 to 3 of branch 1 and saves, with a filed date on quarter 1 only; each call
    /// uses a new page, so a refused save leaves nothing behind for the next one.
    /// </summary>
    static AckPage Save(string[] receiptNos, string[] rrNos)
    {
        AckPage page = new AckPage(1);
        page.Call("GetAcknowledgement");
        for (int quarter = 1; quarter <= 3; quarter++)
        {
            page.Type("txtQ" + quarter + "ReceiptNo", receiptNos[quarter - 1]);
            page.Type("txtQ" + quarter + "AckNo", rrNos[quarter - 1]);
        }
        page.Type("txtQ1AckFiledDate", "31/07/2022");
        page.Click("btnSave_Click");
        return page;
    }

    /// <summary>
    /// concat_ws skips NULLs but keeps empty strings, so an untouched row reads as its quarter
    /// alone and an empty receipt no gives a double space, as in 2  P2.
    /// </summary>
    static string Stored => (string)AckPage.Sql("SELECT string_agg(concat_ws(' ', quarter_id, receipt_no, rr_no, rr_date), ', ' ORDER BY ack_id) FROM ereturn_acknowledgement WHERE branch_id = 1");

    /// <summary>
    /// ack_ids 1 to 6 in order: row 1 is an invalid, uploaded quarter 3; rows 2 to 4 are branch 1's
    /// valid quarters 1 to 3, with quarter 2 uploaded; row 5 has an empty receipt no in branch 2;
    /// row 6 holds HELD in branch 2, form 4, quarter 3.
    /// </summary>
    const string Returns = @"INSERT INTO ereturn_acknowledgement (branch_id, form_id, quarter_id, receipt_no, is_uploaded, is_valid) VALUES
        (1, 1, 3, NULL, true, false), (1, 1, 1, NULL, false, true), (1, 1, 2, NULL, true, true), (1, 1, 3, NULL, false, true), (2, 1, 2, '', false, true), (2, 4, 3, 'HELD', false, true)";

    [Fact]
    public void Saving_stores_each_present_quarter_and_tells_of_a_receipt_no_another_branch_holds()
    {
        AckPage.Sql(Returns);
        AckPage page = Save(new[] { "R1", "", "HELD" }, new[] { "P1", "P2", "" });

        // Row 1 is invalid and untouched. Quarter 2 keeps its empty receipt no without matching
        // row 5, because empty receipt nos are never compared. HELD is not stored, so quarter 3
        // stays empty.
        Assert.Equal("3, 1 R1 P1 2022-07-31, 2  P2, 3", Stored);
        // Form 4 is named 27EQ, and branch 2 appears by its code B2.
        Assert.Equal("alert('Receipt No.HELDis already present in \\nBranchCode - B2, Form Type - 27EQ & Quarter - Quarter3');", page.Alert);
    }

    [Fact]
    public void Saving_refuses_repeated_numbers_and_an_uploaded_return_without_RRR_no()
    {
        AckPage.Sql(Returns);
        // Each save is refused: a receipt no repeated across quarters, a repeated RRR no, the
        // uploaded quarter 2 left without an RRR no, and the two repeats again with quarter 1
        // empty.
        Assert.Equal("alert('Duplicate of Reciept NO. Cannot Save..');", Save(new[] { "R1", "R2", "R1" }, new[] { "P1", "P2", "P3" }).Alert);
        Assert.Equal("alert('Duplicate of RRR NO. Cannot Save');", Save(new[] { "R1", "R2", "R3" }, new[] { "P1", "P2", "P2" }).Alert);
        Assert.Equal("alert('Original RRR No.(PRN) cannot be empty.');", Save(new[] { "R1", "R2", "R3" }, new[] { "P1", "", "P3" }).Alert);
        Assert.Equal("alert('Duplicate of Reciept NO. Cannot Save..');", Save(new[] { "", "R2", "R2" }, new[] { "P1", "P2", "P3" }).Alert);
        Assert.Equal("alert('Duplicate of RRR NO. Cannot Save');", Save(new[] { "R1", "R2", "R3" }, new[] { "", "P2", "P2" }).Alert);
        // Every row is as inserted, so none of the refused saves wrote anything.
        Assert.Equal("3, 1, 2, 3", Stored);
    }

    /// <summary>
    /// Lists each revised entry as its number and date; the tests expect dd/MM/yyyy text, and
    /// nothing for an entry without a date.
    /// </summary>
    static string Listed(AckPage page) =>
        string.Join(", ", page.Get<Repeater>("rptAckNO").Items.Cast<RepeaterItem>().Select(item => DataBinder.Eval(item.DataItem, "RevRRNO") + " " + DataBinder.Eval(item.DataItem, "RevRRDate")));

    /// <summary>
    /// Raises the repeater command with no item or source, passing the rev_ack_id as text in the
    /// argument.
    /// </summary>
    static void Command(AckPage page, string name, object revAckID) =>
        page.Call("rptAckNO_ItemCommand", page.Get<Repeater>("rptAckNO"), new RepeaterCommandEventArgs(null, null, new CommandEventArgs(name, revAckID)));

    [Fact]
    public void Revised_numbers_of_a_quarter_are_added_edited_and_checked_for_duplicates()
    {
        // rev_ack_id 1, REV-B2, belongs to branch 2's return (ack_id 2), so the entry added below
        // gets rev_ack_id 2.
        AckPage.Sql("INSERT INTO ereturn_acknowledgement (branch_id, form_id, quarter_id, rr_no) VALUES (1, 1, 1, 'P1'), (2, 4, 2, 'P2'); INSERT INTO revised_acknowledgement (ack_id, rev_rr_no) VALUES (2, 'REV-B2')");
        AckPage page = new AckPage(1);
        page.Call("GetAcknowledgement");
        // Opens the revised view for quarter 1's return, ack_id 1, which has no revised entries
        // yet.
        page.Click("btnRevQuarter1_Click");
        Assert.Equal(1, page.Get<MultiView>("mvwAcknowledgeNumer").ActiveViewIndex);
        Assert.Equal("", Listed(page));

        page.Type("txtRevRRNo", "REV1");
        page.Type("dateRevRRNo", "01/09/2022");
        page.Click("btnSubmit_Click");
        Assert.Equal("REV1 01/09/2022", Listed(page));
        // A successful submit clears both fields.
        Assert.Equal(new[] { "", "" }, new[] { page.Text("txtRevRRNo"), page.Text("dateRevRRNo") });

        // Edit loads entry 2 into the fields; the next submit updates it instead of adding one,
        // and the hidden id then returns to -1.
        Command(page, "Edit", "2");
        Assert.Equal(new[] { "REV1", "01/09/2022" }, new[] { page.Text("txtRevRRNo"), page.Text("dateRevRRNo") });
        // An empty date is stored as NULL and listed as nothing.
        page.Type("dateRevRRNo", "");
        page.Click("btnSubmit_Click");
        Assert.Equal("REV1 ", Listed(page));
        Assert.Equal("-1", page.Get<HiddenField>("hdnRevAckID").Value);

        // REV-B2 is held by another return's entry, so the submit is refused, the alert names that
        // return's branch, form and quarter, and the row count stays at 2.
        page.Type("txtRevRRNo", "REV-B2");
        page.Click("btnSubmit_Click");
        Assert.Equal("alert('Revised RRR No.(PRN) is already present in \\nBranchCode- B2, Form Type - 27EQ & Quarter - Quarter2');", page.Alert);
        Assert.Equal(2L, AckPage.Sql("SELECT count(*) FROM revised_acknowledgement"));

        page.Click("btnClosed_Click");
        Assert.Equal(0, page.Get<MultiView>("mvwAcknowledgeNumer").ActiveViewIndex);
    }

    [Fact]
    public void Deleting_a_revised_number_is_refused_once_its_correction_started()
    {
        // rev_ack_id 1 has its correction started and rev_ack_id 2 does not.
        AckPage.Sql("INSERT INTO ereturn_acknowledgement (branch_id, form_id, quarter_id, rr_no) VALUES (1, 1, 1, 'P1'); INSERT INTO revised_acknowledgement (ack_id, rev_rr_no, correction_started) VALUES (1, 'REV1', true), (1, 'REV2', false)");
        AckPage page = new AckPage(1);
        page.Call("GetAcknowledgement");
        page.Click("btnRevQuarter1_Click");
        // The bound delete link asks for confirmation through OnDelete before it posts.
        Assert.Equal("return OnDelete('Are you sure you want to delete record?')", ((LinkButton)page.Get<Repeater>("rptAckNO").Items[1].FindControl("lnkDelete")).Attributes["onclick"]);

        Command(page, "DeleteData", "2");
        Assert.Equal("REV1 ", Listed(page));
        Command(page, "DeleteData", "1");
        Assert.Equal("alert('Correction has been started. Record cannot be deleted.');", page.Alert);
        Assert.Equal("REV1", AckPage.Sql("SELECT string_agg(rev_rr_no, ', ') FROM revised_acknowledgement"));
    }

    [Fact]
    public void Decrypt_Query_String_Master_gives_the_text_of_an_encrypted_value_else_null()
    {
        AckPage page = new AckPage(1);
        Assert.Equal("Form27E", page.Call("Decrypt_Query_String_Master", AckPage.Encrypt("Form27E")));
        // Form24 does not decode to a token of at least 32 bytes, so the result is null.
        Assert.Null(page.Call("Decrypt_Query_String_Master", "Form24"));
        // new object[] { null } passes one null argument; a bare null would make the params array
        // itself null.
        Assert.Null(page.Call("Decrypt_Query_String_Master", new object[] { null }));
    }
}
