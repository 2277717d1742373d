/*
 * Declares four enums stored as short. StubCache casts QueueType to short for the print engine, so
 * renumbering a member changes the value the engine receives.
 */
namespace Me.Micr.Company
{
    public enum AttachmentType : short
    {
        Payables = 1,
        Payroll = 2,
        ThirdParty = 3,
        CanadianPayroll = 4
    }

    public enum MeEftOptions : short
    {
        DynamicsGpReportWriter = 1,
        CheckFaceOverflowStub = 2,
        EftRemittanceFormat = 3
    }

    /// <summary>
    /// Values come in groups with gaps: 1 to 7, 10 to 13, 40 to 42, 50 to 53, then 99.
    /// </summary>
    public enum QueueType : short
    {
        PmBatch = 1,
        PmTransaction = 2,
        PmTest = 3,
        PmRemittance = 4,
        PmReprint = 5,
        PmBlankCheck = 6,
        PmMiscellaneous = 7,
        UprPrint = 10,
        UprTest = 11,
        UprBlankCheck = 12,
        UprReprint = 13,
        PmRemittanceSend = 40,
        PmRemittancePrint = 41,
        PmRemittancePrintSend = 42,
        CdnBatch = 50,
        CdnTest = 51,
        CdnBlankCheck = 52,
        CdnReprint = 53,
        Review = 99
    }

    /// <summary>
    /// Unlike the other enums, this one starts at 0, so default(SecurityModel) is User.
    /// </summary>
    public enum SecurityModel : short
    {
        User = 0,
        Signature = 1,
        None = 2,
        Threshold = 3
    }
}
