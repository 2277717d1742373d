namespace Zalvario.Meep.Connector
{
    ///<summary>The status of a payment file</summary>
    public enum FileStatus
    {
        /// <summary>
        /// Stored as a number in MEEP_FileStatus and read back as a short, so members must keep
        /// their order: Sent is 2 and SendingFailed 8.
        /// </summary>
        Created = 1,
        Sent,
        Processed,
        ValidationFailed,
        Posted,
        Abandoned,
        Voided,
        SendingFailed,
    }
}
