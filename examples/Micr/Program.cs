/*
 * Checks which audit fields a check stub holds, and can write one batch's check audit log. The
 * stub file beside the program is loaded into a StubCache, and each field that MicrAuditLog lists
 * is reported as held or not. Given a connection string and a batch number, it runs the audit
 * log's steps in order: load batch, load stub files, load detail and commit. Each step runs only
 * while the message from the steps before it is still empty.
 */
using System;
using System.IO;
using Me.Micr.Company;
using Micr.BatchProcessing.Classes;
using Micr.Company;
using Zalvario.Purchasing;
using ZalvarioPE;

namespace MicrExample
{
    /// <summary>
    /// Loads a stub's field list into StubCache and prints which audit fields the stub holds;
    /// given a connection string and a batch number, writes that batch's check audit log.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The stub print engine reads this file as one "Category:Field" line per field.
            var stubFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "check-stub.txt");
            var cache = new StubCache(new ElravioMain(), QueueType.PmBatch);
            cache.AddStubFields(stubFile);
            foreach (var field in MicrAuditLog.CheckAuditDocumentDetailFieldNames)
            {
                // Only the text before the first '|' is looked up, so an entry "A|B" is tested as
                // "A".
                var name = field.Item2.Split('|')[0];
                Console.WriteLine((cache.HasField(field.Item1, name) ? "on stub:  " : "not held: ") + field.Item1 + ":" + field.Item2);
            }

            if (args.Length > 1)
            {
                string message;
                var auditLog = new MicrAuditLog(args[0], QueueType.PmBatch, out message);
                // Each step's out message gates the next step; the first failure's text is what
                // gets printed.
                if (message == string.Empty)
                    auditLog.LoadBatch("XPM_Cchecks", args[1], DocumentState.Batch, (int)DocumentType.Check, string.Empty, out message);
                if (message == string.Empty)
                    auditLog.LoadDefaultStubFilesFormCheckbook("PUR", out message);
                if (message == string.Empty)
                    auditLog.LoadAuditDetail(out message);
                if (message == string.Empty)
                    auditLog.Commit(out message);
                Console.WriteLine(message == string.Empty ? "Audit log written for batch " + args[1] : "Audit log: " + message);
            }
        }
    }
}
