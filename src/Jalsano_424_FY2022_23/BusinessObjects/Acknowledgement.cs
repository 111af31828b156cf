using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A quarter's e-return of a form: its receipt no., RRR no. (PRN) and filed date.
    /// </summary>
    public class Acknowledgement
    {
        public int AckID { get; set; }
        public int BranchID { get; set; }
        public int FormID { get; set; }
        public int QuarterID { get; set; }
        public string ReceiptNo { get; set; }
        public string RRNO { get; set; }
        /// <summary>
        /// Common.DefaultDate when no date is stored.
        /// </summary>
        public DateTime RRDate { get; set; }
        /// <summary>
        /// Common.DefaultDate when no date is stored.
        /// </summary>
        public DateTime EReturnGeneratedDate { get; set; }
        public bool IsValid { get; set; }
        public bool IsUploaded { get; set; }
    }

    /// <summary>
    /// A revised RRR no. (PRN) of an e-return.
    /// </summary>
    public class AcknowledgementDetails
    {
        /// <summary>
        /// -1 marks an entry not yet stored; SaveRevAcknowledgementDetail inserts it.
        /// </summary>
        public int RevAckID { get; set; }
        public int AckID { get; set; }
        public string RevRRNO { get; set; }
        public DateTime RevRRDate { get; set; }
    }
}
