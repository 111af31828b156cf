using System;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public class DeductorFacade : FacadeBase
    {
        /// <summary>The number of the branch's deductors; with isExport, of those marked for export.</summary>
        public int GetDeductorCount(int branchID, bool isExport)
        {
            // With isExport false, `NOT @p1` is true and every deductor counts. count(*) comes
            // back as a bigint, hence Convert.ToInt32.
            return Convert.ToInt32(GetTable("SELECT count(*) FROM deductor WHERE branch_id = @p0 AND (is_export OR NOT @p1)", branchID, isExport).Rows[0][0]);
        }
    }
}
