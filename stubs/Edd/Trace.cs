// Stand-in for the EDD runtime's trace and log wrapper: one line per call on standard error.
using System;

namespace Siemens.Automation.Edd.Base.TraceWrapper
{
    public enum mEDD_LogType { EDD_LogType_Diagnostic }

    public enum mEDD_LogPriority { EDD_LogPriority_Low, EDD_LogPriority_Medium, EDD_LogPriority_High }

    public enum mEDD_Trace_Level { EDD_Trace_Level_Error, EDD_Trace_Level_Warning, EDD_Trace_Level_Detail }

    public enum mEDD_Trace_FunctionType : uint { EDD_Trace_Firmware = 0x8 }

    public static class CTraceWrapper
    {
        public static void Log(uint hEddObject, string sSource, mEDD_LogType type, mEDD_LogPriority priority, string sMessage)
        {
            Console.Error.WriteLine("LOG {0} {1} object {2}: {3}", type, priority, hEddObject, sMessage);
        }

        public static void TraceMessage(mEDD_Trace_Level level, mEDD_Trace_FunctionType functionType, string sModule, string sFunction, string sFormat, params object[] args)
        {
            // Messages may hold braces, so they are formatted only when arguments are given.
            string text = (args != null && args.Length > 0) ? string.Format(sFormat ?? string.Empty, args) : sFormat;
            Console.Error.WriteLine("TRACE {0} {1} {2}: {3}", level, sModule, sFunction, text);
        }
    }
}
