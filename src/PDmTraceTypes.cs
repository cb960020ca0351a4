/*
 * Defines trace function-type flag values, cast from integers into the trace wrapper's
 * mEDD_Trace_FunctionType, plus four-character name strings for the component categories.
 */
using Siemens.Automation.Edd.Base.TraceWrapper;

namespace Siemens.Automation.Pdm
{
	class PDmTraceTypes
	{

	  internal const mEDD_Trace_FunctionType None = (mEDD_Trace_FunctionType)0;
	  /// <summary>
	  /// Each category is a separate single bit from 0x10000 up to 0x1000000, so categories combine
	  /// with bitwise OR, and All, with every bit of 0xFFFFFFFF set, also covers the low Private
	  /// and Api bits.
	  /// </summary>
	  internal const mEDD_Trace_FunctionType App = (mEDD_Trace_FunctionType)0x10000;
	  internal const mEDD_Trace_FunctionType Pom = (mEDD_Trace_FunctionType)0x20000;
	  internal const mEDD_Trace_FunctionType UI = (mEDD_Trace_FunctionType)0x40000;
	  internal const mEDD_Trace_FunctionType Syd = (mEDD_Trace_FunctionType)0x80000;
	  internal const mEDD_Trace_FunctionType Prt = (mEDD_Trace_FunctionType)0x100000;
	  internal const mEDD_Trace_FunctionType IE = (mEDD_Trace_FunctionType)0x200000;
	  internal const mEDD_Trace_FunctionType MP = (mEDD_Trace_FunctionType)0x400000;
	  internal const mEDD_Trace_FunctionType Web = (mEDD_Trace_FunctionType)0x800000;
	  internal const mEDD_Trace_FunctionType FExt = (mEDD_Trace_FunctionType)0x1000000;
	  internal const mEDD_Trace_FunctionType All = (mEDD_Trace_FunctionType)0xFFFFFFFF;

	  internal const mEDD_Trace_FunctionType Private = (mEDD_Trace_FunctionType)1;
	  internal const mEDD_Trace_FunctionType Api = (mEDD_Trace_FunctionType)2;

	  
	  /// <summary>
	  /// Every name is exactly four characters, padded with trailing spaces for UI, IE and MP, so
	  /// the names have equal width.
	  /// </summary>
	  internal const string AppName = "APP ";
	  internal const string PomName = "POM ";
	  internal const string UIName = "UI  ";
	  internal const string SydName = "SYD ";
	  internal const string PrtName = "PRT ";
	  internal const string IEName = "IE  ";
	  internal const string MPName = "MP  ";
	  internal const string WebName = "Web ";
	}
}
