// Host data standing in for the catalog's dialogs that ask the user: the acknowledgment and the
// change-log comment, whose command methods show a message box or a form.
using System;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.UI.Basics;
using Siemens.Automation.Pdm.UI.Factory;

namespace Siemens.Automation.Edd.Base.CatalogManagerWrapper
{
    internal static partial class Catalog
    {
        private static void AddViewDialogs()
        {
            var acknowledgment = CommandDialog("pdm_SystemDialog_Acknowledgment", "Acknowledgment", Acknowledgment, "Caption=var_Caption", "Prompt=var_Prompt");
            acknowledgment.Variable("var_Caption", VT_TYPES.VT_ASCII, "Acknowledgment", "Caption");
            acknowledgment.Variable("var_Prompt", VT_TYPES.VT_ASCII, string.Empty, "Prompt");

            var comment = CommandDialog("pdm_SystemDialog_ChangeLogUserComment", "Comment", ChangeLogUserComment,
                "Caption=var_Caption", "Action=var_Action", "UserComment=var_UserComment");
            comment.Variable("var_Caption", VT_TYPES.VT_ASCII, "Comment", "Caption");
            comment.Variable("var_Action", VT_TYPES.VT_INTEGER32, 0, "Action");
            comment.Variable("var_UserComment", VT_TYPES.VT_ASCII, string.Empty, "Comment");
            comment.Menu("menu_Dialog", "Comment", "PDM.System.Dialog", "var_UserComment").TitleVariable = "var_Caption";

            Dictionary["export"] = "Export";
            Dictionary["import"] = "Import";
            Dictionary["load_to_PC"] = "Load to PC";
            Dictionary["load_to_device"] = "Load to device";
            Dictionary["diag_execute"] = "Device diagnosis";
            Dictionary["ask_ACTION_EXECUTE_Single_PrioritizedObjectsFound"] = "A prioritized object was found:\n{0}\nDo you want to continue?";
            Dictionary["ask_ACTION_EXECUTE_Multi_PrioritizedObjectsFound"] = "Prioritized objects were found:\n{0}\nDo you want to continue?";
        }

        /// <summary>Sets the Result from the user's answer; Cancel gives UserCanceled.</summary>
        private static int Answered(uint hDialog, DialogResult answer)
        {
            var status = answer == DialogResult.OK ? mEDD_STATUS.mEDDSTATUS_OK : mEDD_STATUS.mEDDSTATUS_UserCanceled;
            Done(hDialog, status);
            return (int)status;
        }

        private static int Acknowledgment(uint hDialog)
        {
            return Answered(hDialog, MessageBoxService.GetInstance().ShowMessageBox(Convert.ToString(Get(hDialog, "var_Prompt")),
                Convert.ToString(Get(hDialog, "var_Caption")), hDialog, MessageBoxIcon.Question, MessageBoxButtons.OKCancel));
        }

        /// <summary>Shows the menu over the comment, with the caption as its title.</summary>
        private static int ChangeLogUserComment(uint hDialog)
        {
            return Answered(hDialog, UIFactory.GetInstance().CreateForm(EddItem.Create("menu_Dialog", hDialog), (IWin32Window)null).DialogResult);
        }
    }
}
