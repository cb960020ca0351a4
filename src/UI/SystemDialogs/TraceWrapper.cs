namespace Siemens.Automation.Pdm.UI.SystemDialogs
{
	using Siemens.Automation.Edd.Base.TraceWrapper;
	using System;
	using System.Reflection;

	#region TraceWrapper

	/// <summary>
	/// Log* methods write diagnostic entries for a device object, and Trace* methods write trace
	/// lines tagged with ModuleName.
	/// </summary>
	internal static class TraceWrapper
	{
        #region Properties
        private static string s_ModuleName;

        internal static string ModuleName
        {
            get
            {
                // The name is worked out on first use and then cached, so it is only recomputed
                // while the cached value is still null or empty.
                if (string.IsNullOrEmpty(s_ModuleName))
                {
                    s_ModuleName = Assembly.GetExecutingAssembly().GetName().Name;
                    // Keeps only the text after the last dot, e.g. "A.B.Dialogs" becomes
                    // ".Dialogs" and then "Dialogs". The assembly name must contain a dot, because
                    // LastIndexOf returns -1 otherwise and Substring(-1) throws.
                    s_ModuleName = s_ModuleName.Substring(s_ModuleName.LastIndexOf('.')).Trim('.');
                }
                return s_ModuleName;
            }
        }
        #endregion

        #region Logging

        public static void LogError(uint hEddObject, string sMessage)
		{
			// Error maps to High priority, warning to Medium and info to Low. All three use the
			// Diagnostic log type.
			CTraceWrapper.Log(hEddObject, String.Empty, mEDD_LogType.EDD_LogType_Diagnostic,
				mEDD_LogPriority.EDD_LogPriority_High, sMessage);
		}

		public static void LogWarning(uint hEddObject, string sMessage)
		{
			CTraceWrapper.Log(hEddObject, String.Empty, mEDD_LogType.EDD_LogType_Diagnostic,
				mEDD_LogPriority.EDD_LogPriority_Medium, sMessage);
		}

		public static void LogInfo(uint hEddObject, string sMessage)
		{
			CTraceWrapper.Log(hEddObject, String.Empty, mEDD_LogType.EDD_LogType_Diagnostic,
				mEDD_LogPriority.EDD_LogPriority_Low, sMessage);
		}
		#endregion Logging

		#region Tracing
		/// <summary>
		/// Writes a the given template and a list of arguements to the trace at the level Error
		/// </summary>
		public static void TraceError(string sFunctionName, string sFormatString, params object[] args)
		{
			CTraceWrapper.TraceMessage(mEDD_Trace_Level.EDD_Trace_Level_Error, mEDD_Trace_FunctionType.EDD_Trace_Firmware, ModuleName, sFunctionName, sFormatString, args);
		}

		/// <summary>
		/// Writes a the given template and a list of arguements to the trace at the level Warning
		/// </summary>
		public static void TraceWarning(string sFunctionName, string sFormatString, params object[] args)
		{
			CTraceWrapper.TraceMessage(mEDD_Trace_Level.EDD_Trace_Level_Warning, mEDD_Trace_FunctionType.EDD_Trace_Firmware, ModuleName, sFunctionName, sFormatString, args);
		}

		/// <summary>
		/// Writes a the given template and a list of arguements to the trace at the level detail
		/// </summary>
		public static void TraceDetail(string sFunctionName, string sFormatString, params object[] args)
		{
			CTraceWrapper.TraceMessage(mEDD_Trace_Level.EDD_Trace_Level_Detail, mEDD_Trace_FunctionType.EDD_Trace_Firmware, ModuleName, sFunctionName, sFormatString, args);
		}

		/// <summary>
		/// Writes the method start and the given template and a list of arguements to the trace at the level Detail
		/// </summary>
		public static void MethodBegin(string sFunctionName, string sFormatString, params object[] args)
		{
			// The prefix is joined onto the format string itself, so placeholders such as {0}
			// still refer to args from index 0.
			CTraceWrapper.TraceMessage(mEDD_Trace_Level.EDD_Trace_Level_Detail, mEDD_Trace_FunctionType.EDD_Trace_Firmware, ModuleName, sFunctionName, "BEGIN: " + sFormatString, args);
		}

		/// <summary>
		/// Writes the method start to the trace at the level Detail
		/// </summary>
		public static void MethodBegin(string sFunctionName)
		{
			// "---" stands in as the message so that a bare begin marker still has text after
			// "BEGIN: ".
			MethodBegin(sFunctionName, "---");
		}

		/// <summary>
		/// Writes the method end and the given template and a list of arguements to the trace at the level Detail
		/// </summary>
		public static void MethodEnd(string sFunctionName, string sFormatString, params object[] args)
		{
			CTraceWrapper.TraceMessage(mEDD_Trace_Level.EDD_Trace_Level_Detail, mEDD_Trace_FunctionType.EDD_Trace_Firmware, ModuleName, sFunctionName, "END: " + sFormatString, args);
		}

		/// <summary>
		/// Writes the method end to the trace at the level Detail
		/// </summary>
		public static void MethodEnd(string sFunctionName)
		{
			// Same as the begin overload, this writes "END: ---".
			MethodEnd(sFunctionName, "---");
		}
		#endregion
	}

	#endregion TraceWrapper
}
