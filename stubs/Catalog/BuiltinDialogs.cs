// Host data standing in for the catalog's dialogs of the EDD interpreter's builtins that ask for
// input: a local value, a choice from a list, and the delays.
using System;
using System.Linq;
using Siemens.Automation.Edd.Base.EddlApiWrapper;

namespace Siemens.Automation.Edd.Base.CatalogManagerWrapper
{
    internal static partial class Catalog
    {
        private static readonly VT_TYPES[] s_EditTypes =
        {
            VT_TYPES.VT_ASCII, VT_TYPES.VT_INTEGER8, VT_TYPES.VT_UNSIGNED_INTEGER8, VT_TYPES.VT_INTEGER32, VT_TYPES.VT_UNSIGNED_INTEGER32,
            VT_TYPES.VT_INTEGER64, VT_TYPES.VT_UNSIGNED_INTEGER64, VT_TYPES.VT_FLOAT, VT_TYPES.VT_DOUBLE, VT_TYPES.VT_BOOLEAN,
        };

        /// <summary>A builtin's dialog with its title, prompt and abort context, and a menu over the entries.</summary>
        private static EddDescription BuiltinDialog(string name, params string[] entries)
        {
            var dialog = Dialog(name);
            dialog.Variable("var_DialogTitle", VT_TYPES.VT_ASCII, string.Empty, "Title");
            dialog.Variable("var_Prompt", VT_TYPES.VT_ASCII, string.Empty, "Prompt", handling: EDDL_HANDLING.r_READ);
            dialog.Variable("var_ContextAbortMethod", VT_TYPES.VT_BOOLEAN, false, "Abort method");
            dialog.Menu("menu_Dialog", name, "PDM.System.Dialog", entries).TitleVariable = "var_DialogTitle";
            return dialog;
        }

        private static void AddBuiltinDialogs()
        {
            var editNames = s_EditTypes.Select(t => EditVariable("var_EditValue_", t)).ToArray();
            var local = BuiltinDialog("pdm_BuiltinDialog__GET_LOCAL_VAR_VALUE", new[] { "var_Prompt", "var_OldValue" }.Concat(editNames).ToArray());
            local.Variable("var_Type", VT_TYPES.VT_INTEGER32, (int)VT_TYPES.VT_ASCII, "Type");
            local.Variable("var_OldValue", VT_TYPES.VT_ASCII, string.Empty, "Old value", handling: EDDL_HANDLING.r_READ);
            for(int i = 0; i < s_EditTypes.Length; i++)
            {
                int type = (int)s_EditTypes[i];
                local.Variable(editNames[i], s_EditTypes[i], null, "New value").Validity = h => Convert.ToInt32(Get(h, "var_Type")) == type;
            }

            var list = BuiltinDialog("pdm_BuiltinDialog__SELECT_FROM_LIST", "var_Prompt", "var_List");
            list.Variable("var_OptionList", VT_TYPES.VT_ASCII, string.Empty, "Options");
            list.Variable("var_List", VT_TYPES.VT_ENUMERATED, 0, "Choice").OptionsVariable = "var_OptionList";

            foreach(var name in new[] { "pdm_BuiltinDialog__DELAY", "pdm_BuiltinDialog__delayfor" })
            {
                var delay = BuiltinDialog(name, "var_Prompt");
                delay.Variable("var_DelayVariable", VT_TYPES.VT_INTEGER32, 0, "Delay");
                delay.Items["menu_Dialog"].CloseAfterVariable = "var_DelayVariable";
            }

            Dictionary["msg_NOTE"] = "Note:";
            Dictionary["msg_METHOD_ABORTED"] = "The method was aborted.";
        }
    }
}
