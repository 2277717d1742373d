namespace Zalvario.Meep.Connector
{
    /// <summary>
    /// VCARD Account Type.
    /// </summary>
    public enum VcardAccountType
    {
        /// <summary>
        /// No account type defined.
        /// </summary>
        None = 1,

        /// <summary>
        /// Pre-funded account type.
        /// </summary>
        PreFunded,

        /// <summary>
        /// Credit account type.
        /// </summary>
        Credit
    }
    
    /// <summary>
    /// Payment Method Type.
    /// </summary>
    public enum PaymentMethod
    {
        /// <summary>
        /// Check.
        /// </summary>
        Check = 1,

        /// <summary>
        /// Eft.
        /// </summary>
        Eft,

        /// <summary>
        /// VCard.
        /// </summary>
        VCard,

        /// <summary>
        /// Wire.
        /// </summary>
        Wire,

        /// <summary>
        /// International.
        /// </summary>
        International,
    }

    /// <summary>
    /// Remote VCARD status. Numbering starts at zero, unlike the other enums here that start at
    /// one, so an unassigned field or default(RemoteVcardStatus) reads as Invalid.
    /// </summary>
    public enum RemoteVcardStatus
    {
        /// <summary>
        /// No status defined.
        /// </summary>
        Invalid,
        /// <summary>
        /// Expired is 1 and Cancelled is 2 only by position, so inserting or reordering members
        /// shifts these numbers and changes their meaning wherever the values are kept or compared
        /// as integers.
        /// </summary>
        Expired,
        /// <summary>
        /// Cancelled status. Adding new members after this one keeps the existing numbers fixed.
        /// </summary>
        Cancelled,
    }

    /// <summary>
    /// VCARD Invoice Status.
    /// </summary>
    public enum VcardsInvoiceStatus
    {
        /// <summary>
        /// Pending to Create Invoice Batch.
        /// </summary>
        Pending,

        /// <summary>
        /// Invoice Batch is Ready.
        /// </summary>
        Ready,

        /// <summary>
        /// Invoice Batch has been processed.
        /// </summary>
        Processed,

        /// <summary>
        /// Invoice Batch has been posted.
        /// </summary>
        Posted,

        /// <summary>
        /// Invoice Batch voided.
        /// </summary>
        Voided,
    }

    /// <summary>
    /// VCARD Status Type.
    /// </summary>
    public enum VcardStatus
    {
        /// <summary>
        /// Issued.
        /// </summary>
        Issued = 1,

        /// <summary>
        /// Used.
        /// </summary>
        Used,

        /// <summary>
        /// Drained.
        /// </summary>
        Drained,

        /// <summary>
        /// Voided.
        /// </summary>
        Voided
    }

    /// <summary>
    /// Vendor Performance Management Account Status.
    /// </summary>
    public enum VendorStatus
    {
        /// <summary>
        /// Pending Status.
        /// </summary>
        Pending,

        /// <summary>
        /// Excluded Status.
        /// </summary>
        Excluded,

        /// <summary>
        /// Enrolled Status.
        /// </summary>
        Enrolled
    }
}
