using System;

namespace Zalvario.Meep.Connector
{
    /// <summary>Acctions that can be requested by the user</summary>
    public enum BatchAction
    {
        /// <summary>
        /// Values start at 1 and follow in order: Reprocess 2, Post 3, Void 4.
        /// </summary>
        Resend = 1,
        Reprocess,
        Post,
        Void
    }
}
