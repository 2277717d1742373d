using System;

namespace Zalvario.Common
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The message of the exception and of each inner exception, one per line, outermost
        /// first.
        /// </summary>
        public static string GetMessageRecursively(this Exception ex)
        {
            return ex.InnerException == null
                ? ex.Message
                : ex.Message + Environment.NewLine + ex.InnerException.GetMessageRecursively();
        }
    }
}
