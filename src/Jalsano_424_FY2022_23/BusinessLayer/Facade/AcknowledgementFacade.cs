using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// The e-returns' acknowledgement numbers and their revised RRR nos.
    /// </summary>
    public class AcknowledgementFacade : FacadeBase
    {
        /// <summary>Branch code, form and quarter of the e-return, as the duplicate checks answer.</summary>
        private const string SelectHolder = "SELECT b.branch_code AS BRANCHCODE, a.form_id AS FORMID, a.quarter_id AS QUARTER FROM ereturn_acknowledgement a JOIN branch b ON b.branch_id = a.branch_id ";

        /// <summary>The branch's e-returns of the form, valid or not: by quarter, the valid one first.</summary>
        public List<Acknowledgement> GetAcknowledgementDetails(int branchID, int formID)
        {
            // is_valid DESC puts a quarter's valid return ahead of its invalid ones. ack_id then
            // fixes the order among equal rows.
            return GetTable("SELECT * FROM ereturn_acknowledgement WHERE branch_id = @p0 AND form_id = @p1 ORDER BY quarter_id, is_valid DESC, ack_id", branchID, formID)
                .Rows.Cast<DataRow>().Select(row => new Acknowledgement
                {
                    AckID = (int)row["ack_id"],
                    BranchID = (int)row["branch_id"],
                    FormID = (int)row["form_id"],
                    QuarterID = (int)row["quarter_id"],
                    ReceiptNo = Convert.ToString(row["receipt_no"]),
                    RRNO = Convert.ToString(row["rr_no"]),
                    RRDate = ToDate(row["rr_date"]),
                    EReturnGeneratedDate = ToDate(row["ereturn_generated_date"]),
                    IsValid = (bool)row["is_valid"],
                    IsUploaded = (bool)row["is_uploaded"]
                }).ToList();
        }

        /// <summary>
        /// Only the receipt no., RRR no. and date are written. A date of Common.DefaultDate is
        /// stored as NULL; quarter, validity and upload flags stay as stored.
        /// </summary>
        public void SaveAcknowledgementDetail(Acknowledgement acknowledgement)
        {
            Execute("UPDATE ereturn_acknowledgement SET receipt_no = @p1, rr_no = @p2, rr_date = @p3 WHERE ack_id = @p0",
                acknowledgement.AckID, acknowledgement.ReceiptNo, acknowledgement.RRNO, acknowledgement.RRDate);
        }

        /// <summary>The e-returns of other branches, forms or quarters that hold the same receipt no.</summary>
        public DataTable CheckDuplicateReceiptNo(int branchID, int formID, int quarter, string receiptNo)
        {
            // The `@p3 <> ''` test keeps an empty receipt no. from matching every other empty one.
            // A null receipt no. matches no row. The NOT (...) leaves out the return itself.
            return GetTable(SelectHolder + "WHERE a.receipt_no = @p3 AND @p3 <> '' AND NOT (a.branch_id = @p0 AND a.form_id = @p1 AND a.quarter_id = @p2)",
                branchID, formID, quarter, receiptNo);
        }

        public List<AcknowledgementDetails> GetRevAcknoledgementDetails(int ackID)
        {
            // In rev_ack_id order.
            return GetRevised("ack_id = @p0 ORDER BY rev_ack_id", ackID);
        }

        /// <summary>The revised entry, or null.</summary>
        public AcknowledgementDetails GetRevisedAckDetail(int revAckID)
        {
            return GetRevised("rev_ack_id = @p0", revAckID).FirstOrDefault();
        }

        /// <summary>The other revised entries that hold the same revised RRR no.</summary>
        public DataTable CheckDuplicateRevRRNo(AcknowledgementDetails details)
        {
            // Leaves out the entry itself by rev_ack_id, so saving an entry unchanged does not
            // report the entry as its own duplicate.
            return GetTable(SelectHolder + "JOIN revised_acknowledgement r ON r.ack_id = a.ack_id WHERE r.rev_rr_no = @p0 AND r.rev_ack_id <> @p1",
                details.RevRRNO, details.RevAckID);
        }

        /// <summary>Adds the entry when its RevAckID is -1, else updates it; above 0 when stored.</summary>
        public int SaveRevAcknowledgementDetail(AcknowledgementDetails details)
        {
            // Both statements get all four values. The INSERT ignores @p0 and the UPDATE ignores
            // @p1, so an update never moves an entry to another return. An update of an unknown
            // rev_ack_id gives 0.
            return Execute(details.RevAckID == -1
                ? "INSERT INTO revised_acknowledgement (ack_id, rev_rr_no, rev_rr_date) VALUES (@p1, @p2, @p3)"
                : "UPDATE revised_acknowledgement SET rev_rr_no = @p2, rev_rr_date = @p3 WHERE rev_ack_id = @p0",
                details.RevAckID, details.AckID, details.RevRRNO, details.RevRRDate);
        }

        /// <summary>Deletes the entry; false, and nothing deleted, once a correction has started on it.</summary>
        public bool DeleteRevAcknoledgementDetail(int revAckID)
        {
            // correction_started is tested in the same statement as the delete. An unknown id also
            // gives false.
            return Execute("DELETE FROM revised_acknowledgement WHERE rev_ack_id = @p0 AND NOT correction_started", revAckID) > 0;
        }

        private List<AcknowledgementDetails> GetRevised(string where, int id)
        {
            return GetTable("SELECT * FROM revised_acknowledgement WHERE " + where, id)
                .Rows.Cast<DataRow>().Select(row => new AcknowledgementDetails
                {
                    RevAckID = (int)row["rev_ack_id"],
                    AckID = (int)row["ack_id"],
                    RevRRNO = Convert.ToString(row["rev_rr_no"]),
                    RevRRDate = ToDate(row["rev_rr_date"])
                }).ToList();
        }
    }
}
