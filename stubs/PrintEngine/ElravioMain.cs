// Stand-in for the check print engine (ZalvarioPE), native code that renders checks and stubs.
// It reads a stub's field list from the stub file that it is given, one "Category:Field" line
// each, and "prints" a check copy as the plain text of what was sent: it is not a PDF writer.
using System.Collections.Generic;
using System.IO;

namespace ZalvarioPE
{
    public class ElravioMain
    {
        private string[] stubFieldNames = new string[0];

        private List<string> checkLines = new List<string>();

        public bool Initialize(string traceFileName, string traceLevel, string automatedTesting, bool includeProcessId)
        {
            return true;
        }

        public void SetCredentials(string systemDatabase, string companyDatabase, string server, string userId, string password)
        {
        }

        /// <summary>
        /// Loads the field list of the stub file and returns the number of fields.
        /// </summary>
        public int LoadStbxForParse(short queueType, string stubFile)
        {
            stubFieldNames = File.ReadAllLines(stubFile);
            return stubFieldNames.Length;
        }

        /// <summary>
        /// Returns field 1 to the number of fields of the loaded stub.
        /// </summary>
        public string GetStbxFieldName(int fieldNumber)
        {
            return stubFieldNames[fieldNumber - 1];
        }

        public void BeginCheck(int queueId, int checkId)
        {
            checkLines = new List<string>();
        }

        public void SendCategory(string category)
        {
            checkLines.Add(category);
        }

        public void SendFieldValue(string fieldName, string value)
        {
            checkLines.Add(fieldName + ": " + value);
        }

        public void SendFieldDateValue(string fieldName, string month, string day, string year)
        {
            checkLines.Add(fieldName + ": " + month + "/" + day + "/" + year);
        }

        public void SendAmountFormat(string currencySymbol, bool symbolBefore, bool includeSpace, int decimalPlaces, string decimalSymbol,
            string thousandsSymbol, string negativeSymbol, bool negativeSymbolBefore, bool negativeSymbolInside)
        {
        }

        /// <summary>
        /// Writes the check's categories and fields, as sent, to folder\fileName.pdf.
        /// </summary>
        public bool PrintCopyToPDF(int queueId, int checkId, string series, string folder, string fileName,
            string checkStubAttachmentId, string overflowStubAttachmentId, string nonNegotiableWord)
        {
            File.WriteAllLines(Path.Combine(folder, fileName + ".pdf"), checkLines);
            return true;
        }

        public bool PrintQueue(int queueId)
        {
            return true;
        }
    }
}
