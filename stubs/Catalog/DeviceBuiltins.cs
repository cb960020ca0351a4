// Host data standing in for the items that a device's EDD holds for the interpreter's builtins
// on device variables (display, get_dev_var_value), and the display_dynamics dialog.
using System;
using System.Linq;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;

namespace Siemens.Automation.Edd.Base.CatalogManagerWrapper
{
    internal static partial class Catalog
    {
        private const int DISPLAY_SLOTS = 8;

        /// <summary>The name of the edit variable for the type, such as var_PDM_Edit_float.</summary>
        private static string EditVariable(string prefix, VT_TYPES type)
        {
            return prefix + type.ToString().Substring(3).ToLowerInvariant();
        }

        private static void AddDeviceBuiltins(EddDescription device)
        {
            device.Variable("var_PDM_Prompt", VT_TYPES.VT_ASCII, string.Empty, "Prompt", handling: EDDL_HANDLING.r_READ);
            device.Variable("var_PDM_DialogTitle", VT_TYPES.VT_ASCII, string.Empty, "Title");
            device.Variable("var_PDM_VarToDisplayCollection", VT_TYPES.VT_INTEGER32, 0, "Variables shown");
            var slots = Enumerable.Range(1, DISPLAY_SLOTS).Select(i => "var_PDM_VarToDisplay_" + i).ToArray();
            foreach(var slot in slots)
            {
                device.Variable(slot, VT_TYPES.VT_ASCII, string.Empty, "Variable shown");
            }
            device.List("list_PDM_VarsToDisplay", "var_PDM_VarToDisplayCollection", slots);
            device.Menu("DIALOG__display", "Display", null, "var_PDM_Prompt", "list_PDM_VarsToDisplay").TitleVariable = "var_PDM_DialogTitle";

            device.Variable("var_PDM_OldValue", VT_TYPES.VT_ASCII, string.Empty, "Variable edited");
            device.Variable("var_PDM_EditVariable", VT_TYPES.VT_ASCII, string.Empty, "Edit variable");
            var entries = new System.Collections.Generic.List<string> { "var_PDM_Prompt" };
            foreach(var type in s_EditTypes)
            {
                string name = EditVariable("var_PDM_Edit_", type);
                device.Variable(name, type, null, "Value", handling: EDDL_HANDLING.r_READ).Validity = h => Convert.ToString(Get(h, "var_PDM_EditVariable")) == name;
                entries.Add(name);
            }
            device.Menu("DIALOG__GET_DEV_VAR_VALUE", "Edit value", null, entries.ToArray()).TitleVariable = "var_PDM_DialogTitle";
            device.Method("method_PDM_AddItem", "Add item", null, AddItem);
            device.Method("method_PDM_DeleteItem", "Delete item", null, h => CEddOMApiWrapper.EDD_SetAttribute(h, "var_PDM_EditVariable", string.Empty));

            BuiltinDialog("pdm_BuiltinDialog__display_dynamics", "Builtin_prompt")
                .Variable("Builtin_prompt", VT_TYPES.VT_ASCII, string.Empty, "Prompt", handling: EDDL_HANDLING.r_READ);
        }

        /// <summary>
        /// Names in var_PDM_EditVariable the edit variable for the type of the variable that the
        /// default value of var_PDM_OldValue names.
        /// </summary>
        private static int AddItem(uint hEddObject)
        {
            IntPtr root = Pdm.Common.EddAccess.EddManager.GetMetaRoot(hEddObject);
            var oldValue = CEddlApiWrapper.EDDL_GetObject(root, "var_PDM_OldValue", hEddObject);
            var variable = CEddlApiWrapper.Item(CEddlApiWrapper.EDDL_GetObject(root, Convert.ToString(CEddlApiWrapper.EDDL_GetAttrValue(oldValue, EDDL_ATTRID._DEFAULT_VALUE, hEddObject)), hEddObject));
            if(variable?.ClassId != EDDL_CLASSID.CLASSID_VARIABLE)
            {
                return (int)mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
            }
            return CEddOMApiWrapper.EDD_SetAttribute(hEddObject, "var_PDM_EditVariable", EditVariable("var_PDM_Edit_", variable.Type == VT_TYPES.VT_ENUMERATED ? VT_TYPES.VT_INTEGER32 : variable.Type));
        }
    }
}
