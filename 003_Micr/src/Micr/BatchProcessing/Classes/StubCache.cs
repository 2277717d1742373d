/*
 * Indexes a stub layout's fields by category. AddStubFields has the print engine load the layout
 * for the queue type and attachment, then files each field label under its category, and HasField
 * answers lookups against that index. Repeated calls add to the same dictionary, so fields from
 * several attachments accumulate and duplicates are kept.
 */
using System;
using System.Collections.Generic;
using ZalvarioPE;
using Me.Micr.Company;

namespace Micr.BatchProcessing.Classes
{
    public class StubCache
    {
        #region Private Fields

        private readonly Dictionary<string, List<string>> StubFields;

        private readonly ElravioMain PrintEngine;

        private readonly QueueType QueueType;

        #endregion

        #region Public Constructors

        public StubCache(ElravioMain printEngine, QueueType queueType)
        {
            StubFields = new Dictionary<string, List<string>>();
            this.PrintEngine = printEngine;
            this.QueueType = queueType;
        }

        #endregion

        #region Public Methods

        public void AddStubFields(string attachmentId)
        {
            // The returned count drives a 1-based loop, so a zero or negative count adds nothing.
            var numberOfFields = this.PrintEngine.LoadStbxForParse((short)this.QueueType, attachmentId);
            for (var fieldNumber = 1; fieldNumber <= numberOfFields; fieldNumber++)
            {
                var stbxOut = this.PrintEngine.GetStbxFieldName(fieldNumber);
                var stbxOutFields = stbxOut.Split(':');
                var category = stbxOutFields[0];
                // Only labels with exactly one colon are kept: "Vendor:Vendor ID" files "Vendor
                // ID" under "Vendor", while "Vendor" or "A:B:C" are skipped.
                var fieldName = stbxOutFields.Length == 2 ? stbxOutFields[1] : null;
                if (fieldName != null)
                {
                    List<string> fields;
                    if (StubFields.TryGetValue(category, out fields))
                    {
                        fields.Add(fieldName);
                    }
                    else
                    {
                        StubFields.Add(category, new List<string> { fieldName });
                    }
                }
            }
        }

        public bool HasField(string category, string fieldName)
        {
            List<string> fields;
            // Both lookups use default string comparison, so the category and name must match
            // exactly, including case.
            return StubFields.TryGetValue(category, out fields) && fields.Contains(fieldName);
        }

        #endregion Public Methods
    }
}
