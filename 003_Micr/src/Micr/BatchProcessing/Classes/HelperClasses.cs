/*
 * Provides SqlEmptyDateTime, 1 January 1900. Each read builds a new DateTime, and the empty
 * constructor does nothing.
 */
using System;
using ZalvarioPE;

namespace Micr.BatchProcessing.Classes
{
    public class HelperClasses
    {
        #region Constructor

        public HelperClasses()
        {
        }

        #endregion

        #region Properties

        public static DateTime SqlEmptyDateTime
        {
            get { return new DateTime(1900, 1, 1); }
        }

        #endregion
    }
}
