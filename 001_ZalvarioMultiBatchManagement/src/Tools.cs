using System;
using System.Diagnostics;

namespace Zalvario.MultiBatchManagement
{
    public class Tools
    {
        public const string CRLF = "\r\n";
        public const string NOW_DATETIME = @"yyyy-MM-dd HH:mm:ss.ffff";
        public const string CONFIG_SIMULATE_PROCESSING_MODE = "MMM_Simulate_Processing_Mode";
        public const string CONFIG_TRACING = "MMM_Tracing";

        /// <summary>
        /// Uses local time, not UTC.
        /// </summary>
        public static string ME_NowDateTime()
        {
            return DateTime.Now.ToString(NOW_DATETIME);
        }

        /// <summary>
        /// Start is traced on entry and End before each return, so the two must stay paired.
        /// </summary>
        public enum TraceIndent
        {
            Start = 0,
            End = 1
        };

        /// <summary>
        /// Marks the start or end of a traced block.
        /// </summary>
        /// <param name="inIndentLevel"></param>
        public static void ME_Trace(TraceIndent inIndentLevel)
        {
            // Frame 1 is the method whose block is marked.
            var methodName = new StackFrame(1).GetMethod().Name;
            if (inIndentLevel == TraceIndent.End)
            {
                Trace.Unindent();
            }
            ME_Trace(inIndentLevel.ToString(), methodName);
            if (inIndentLevel == TraceIndent.Start)
            {
                Trace.Indent();
            }
        }

        /// <summary>
        /// Builds a tab separated trace row.
        /// </summary>
        public static void ME_Trace(params string[] traceText)
        {
            // A call with only strings binds here rather than to the Boolean overload, because a
            // candidate needing no default argument is preferred. It forwards with flushTrace
            // true.
            ME_Trace(true, traceText);
        }

        /// <summary>
        /// Writes a tab separated trace row, after the time.
        /// </summary>
        public static void ME_Trace(Boolean flushTrace = true, params string[] traceText)
        {
            var CSV_Row = string.Empty;

            for (var i = 0; i < traceText.Length; ++i)
            {
                // Every entry is followed by a tab, e.g. ("a","b") gives "a\tb\t".
                CSV_Row += traceText[i] + '\t';   // tab
            }

            Trace.WriteLine(ME_NowDateTime() + '\t' + CSV_Row);
            if (flushTrace)
            {
                Trace.Flush();
            }
        }

        /// <summary>
        /// Builds a tab separated trace row.
        /// </summary>
        public static void ME_Trace(DateTime previousTime, params string[] traceText)
        {
            var CSV_Row = string.Empty;

            for (var i = 0; i < traceText.Length; ++i)
            {
                CSV_Row += traceText[i] + '\t';   // tab
            }
        }
    }
}
