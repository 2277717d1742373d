using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Me.Micr.Company
{
    /// <summary>
    /// Pending check audit log: one record per queue, checkbook, batch and user, with the check
    /// count and total of the batch, the stubs it printed with and its approvers. MoveToHistory
    /// moves it and the rows of its log to the history twins.
    /// </summary>
    [Table("ME240458")]
    public class MeCheckAudit : MeCheckAuditColumns
    {
        /// <summary>
        /// Swap helper for the attachment slots, in the style of MeGlobalSetup: stores the value in
        /// slot 1 to 6 and returns what was there before. Any other index throws before anything
        /// changes.
        /// </summary>
        public string MeAttachmentIds(int index, string value)
        {
            switch (index)
            {
                case 1: string mai1 = MeAttachmentIds_1; MeAttachmentIds_1 = value; return mai1;
                case 2: string mai2 = MeAttachmentIds_2; MeAttachmentIds_2 = value; return mai2;
                case 3: string mai3 = MeAttachmentIds_3; MeAttachmentIds_3 = value; return mai3;
                case 4: string mai4 = MeAttachmentIds_4; MeAttachmentIds_4 = value; return mai4;
                case 5: string mai5 = MeAttachmentIds_5; MeAttachmentIds_5 = value; return mai5;
                case 6: string mai6 = MeAttachmentIds_6; MeAttachmentIds_6 = value; return mai6;
                default: throw new IndexOutOfRangeException();
            }
        }
    }
}
