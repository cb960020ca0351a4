// Host data standing in for the catalog's system dialogs and the system dictionary.
using Siemens.Automation.Edd.Base.EddlApiWrapper;

namespace Siemens.Automation.Edd.Base.CatalogManagerWrapper
{
    internal static partial class Catalog
    {
        private static readonly string[] s_FolderSettings =
        {
            "pdm_FILENAME_ExportXSLT", "Export XSLT file",
            "pdm_FOLDER_Export", "Export folder",
            "pdm_FOLDER_ExportAsset", "Asset folder",
            "pdm_FOLDER_Documents", "Documents folder",
            "pdm_FOLDER_Archives", "Archives folder",
            "pdm_FOLDER_MessageProtocol", "Message protocol folder",
            "pdm_FOLDER_CompareLog", "Compare log folder",
            "pdm_FOLDER_CalibrationProtocol", "Calibration protocol folder",
        };

        private static void AddSystemDialogs()
        {
            var settings = Dialog("pdm_SystemDialog_Settings");
            var entries = new System.Collections.Generic.List<string> { "WorkingDirectory" };
            settings.Variable("WorkingDirectory", VT_TYPES.VT_ASCII, string.Empty, "Working directory");
            for(int i = 0; i < s_FolderSettings.Length; i += 2)
            {
                settings.Variable(s_FolderSettings[i], VT_TYPES.VT_ASCII, string.Empty, s_FolderSettings[i + 1]);
                entries.Add(s_FolderSettings[i]);
            }
            settings.Variable("pdm_SuppressMessageLog", VT_TYPES.VT_BOOLEAN, false, "Suppress message log");
            entries.Add("pdm_SuppressMessageLog");
            settings.Menu("menu_Settings", "Settings", "PDM.System.Dialog", entries.ToArray());

            Dialog("pdm_SystemDialog_Empty");

            Dictionary["msg_COMMAND_SUCCESS"] = "The command was executed successfully.";
            Dictionary["msg_COMMAND_ERROR_method_not_found"] = "The command method was not found.";
            Dictionary["msg_COMMAND_ERROR_invalid_object"] = "The object is not valid for this command.";
            Dictionary["msg_ACTION_FAILED_ProjectSpecificWriteProtection"] = "The action failed: the object is write-protected.";
            Dictionary["pdm_button_ok"] = "OK";
            Dictionary["pdm_button_cancel"] = "Cancel";
        }
    }
}
