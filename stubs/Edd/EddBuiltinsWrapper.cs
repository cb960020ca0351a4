// Stand-in for the EDD interpreter's builtin support: the builtin-dialog callback that the
// interpreter calls, and the prompt builder.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;

namespace Siemens.Automation.Edd.Base.EddBuiltinsWrapper
{
    public delegate int DLG_BuiltinDialog(uint hObject, string strIdentifier, bool bIsAbortMethod,
        string strBuiltInName, bool bRequiresChangeStateCall, int iCountInParameters, string[] pInParameterNames,
        object[] pInParameterValues, int iCountOutParameters, string[] pOutParameterNames,
        ref object[] pOutParameterValues, ref object value);

    public static class CBuiltinWrapper
    {
        private static DLG_BuiltinDialog s_BuiltinDialog;

        public static void RegisterBuiltinDialog(DLG_BuiltinDialog callback)
        {
            s_BuiltinDialog = callback;
        }

        /// <summary>
        /// The interpreter's side of a builtin that needs a dialog: calls the registered callback
        /// for the method identifier on the object and returns the builtin's result code.
        /// </summary>
        public static int EDDB_CallBuiltinDialog(uint hObject, string strIdentifier, bool bIsAbortMethod, string strBuiltInName,
            string[] inNames, object[] inValues, string[] outNames, ref object[] outValues)
        {
            object value = null;
            s_BuiltinDialog(hObject, strIdentifier, bIsAbortMethod, strBuiltInName, false, inValues.Length, inNames, inValues,
                outValues.Length, outNames, ref outValues, ref value);
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Replaces each %{n} or %[format]{n} of the template with the current value of variable n:
        /// item handle ids[n] of object objs[n]. The format is a printf one such as ".2f" or "d".
        /// </summary>
        public static int EDDB_MakePromptFromParams(uint hEddObject, ref string strPrompt, ref string strTemplate, object[] ids, object[] objs)
        {
            strPrompt = Regex.Replace(strTemplate ?? string.Empty, @"%(?:\[([^\]]*)\])?\{(\d+)\}", m =>
            {
                int n = int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
                if(ids == null || n >= ids.Length)
                {
                    return m.Value;
                }
                uint h = (objs != null && n < objs.Length) ? Convert.ToUInt32(objs[n]) : hEddObject;
                object value = null;
                CEddOMApiWrapper.EDD_GetAttribute(h, CEddlApiWrapper.EDDL_GetObjectName((IntPtr)Convert.ToInt32(ids[n])), ref value);
                return Format(m.Groups[1].Value, value);
            });
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        private static string Format(string format, object value)
        {
            var m = Regex.Match(format, @"^\d*(?:\.(\d+))?([dfxs])$");
            if(!m.Success || value == null)
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            switch(m.Groups[2].Value)
            {
            case "f":
                return Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("F" + (m.Groups[1].Success ? m.Groups[1].Value : "6"), CultureInfo.InvariantCulture);
            case "d":
                return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            case "x":
                return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString("x", CultureInfo.InvariantCulture);
            default:
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
