/*
 * Exercises the system-dialog layer through the PdmShowSystemDialog feature-extension export, the
 * DialogManager's dialog-type table and builtin callback, and dialog objects created by name or by
 * logical path. Each test calls DialogManager.GetInstance before using the export, builtin or
 * dialog objects. Tests that show a window start a UiDriver answer on a background thread before
 * the blocking call, then await it afterwards. Raw EDD handles are read through the OM API wrapper
 * to check what survives when a dialog object is deleted.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.EddBuiltinsWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.FeatureExtensions;
using Siemens.Automation.Pdm.UI.SystemDialogs;
using Xunit;

namespace SystemDialogs.Tests
{
    public class SystemDialogTests : FormTests
    {
        /// <summary>
        /// Reads a handle's component path through the OM API; the call's status is ignored, so the
        /// path is returned as the wrapper leaves it.
        /// </summary>
        private static string ComponentPath(uint hEddObject)
        {
            string path = null;
            CEddOMApiWrapper.EDD_GetComponentPath(hEddObject, ref path);
            return path;
        }

        /// <summary>
        /// Unlike ComponentPath, fails the test unless the attribute read returns a non-negative
        /// status.
        /// </summary>
        private static object Attribute(uint hEddObject, string name)
        {
            object value = null;
            Assert.True(CEddOMApiWrapper.EDD_GetAttribute(hEddObject, name, ref value) >= 0);
            return value;
        }

        [Fact]
        public async Task ShowSystemDialogExportShowsTheDialogAndReturnsItsResult()
        {
            DialogManager.GetInstance();
            // The answer is started first because CallExtensionMethod blocks while the Settings
            // window is open; the driver clicks OK on the window's own thread.
            var answer = UiDriver.Answer("Settings", form => UiDriver.Click(form, "OK"));

            int result = FeatureExtensionManager.GetInstance().CallExtensionMethod("PdmShowSystemDialog", 0, "pdm_SystemDialog_Settings");

            await answer;
            // The export hands back the dialog result as an int, so it is compared with
            // (int)DialogResult.OK.
            Assert.Equal((int)DialogResult.OK, result);
        }

        [Fact]
        public void ShowSystemDialogExportRejectsAnUnknownDialogAndIsRemovedByUnregister()
        {
            DialogManager.GetInstance();
            var manager = FeatureExtensionManager.GetInstance();
            // An unknown dialog name makes the export return -1 rather than throw.
            Assert.Equal(-1, manager.CallExtensionMethod("PdmShowSystemDialog", 0, "pdm_SystemDialog_Unknown"));

            // Single also asserts that exactly one FeatureExtension is registered with the
            // manager.
            var extension = manager.Extensions.OfType<FeatureExtension>().Single();
            extension.UnregisterExports(manager);
            Assert.False(manager.HasExtensionMethod("PdmShowSystemDialog"));
            // Registering again restores the export, because the manager is a shared singleton
            // that later tests call into.
            extension.RegisterExports(manager);
        }

        [Fact]
        public void DialogManagerListsTheDialogTypesAndRegistersTheBuiltinCallback()
        {
            DialogManager.GetInstance();

            // DialogTypes maps each dialog name to its component path under /SYSTEM/DIALOGS.
            Assert.Equal("/SYSTEM/DIALOGS/pdm_SystemDialog_Settings", DialogManager.DialogTypes["pdm_SystemDialog_Settings"]);
            Assert.Equal("/SYSTEM/DIALOGS/pdm_SystemDialog_Empty", DialogManager.DialogTypes["pdm_SystemDialog_Empty"]);
            var outValues = new object[0];
            Assert.Equal(-1, CBuiltinWrapper.EDDB_CallBuiltinDialog(1, "", false, "DISPLAY", new[] { "prompt" }, new object[] { "a", "b" }, new string[0], ref outValues));
        }

        [Fact]
        public async Task SettingsDialogWritesTheAnsweredValuesBackAndKeepsItsObject()
        {
            var manager = DialogManager.GetInstance();
            var dialog = manager.CreateDialogObject("pdm_SystemDialog_Settings");
            // The first Settings object is expected to wrap EDD handle 1, which Attribute reads
            // again after deletion.
            Assert.Equal(1u, dialog.EddObject);
            var answer = UiDriver.Answer("Settings", form =>
            {
                UiDriver.Field(form, "pdm_FOLDER_Documents").Text = "/data/documents";
                UiDriver.Click(form, "OK");
            });

            Assert.Equal(DialogResult.OK, dialog.Show());
            await answer;
            // GetAttribute returns 0 on success and hands out the value the dialog wrote back.
            Assert.Equal(0, dialog.GetAttribute("pdm_FOLDER_Documents", out object documents));
            Assert.Equal("/data/documents", documents);

            manager.DeleteDialogObject(dialog);
            // Handle 1 still holds the answered value after DeleteDialogObject, so the Settings
            // object outlives its wrapper.
            Assert.Equal("/data/documents", Attribute(1, "pdm_FOLDER_Documents"));
        }

        [Fact]
        public void DialogObjectByLogPathHasItsParentAndIsDeleted()
        {
            var manager = DialogManager.GetInstance();
            var dialog = manager.CreateDialogObject("/SYSTEM/DIALOGS/pdm_SystemDialog_Empty/", 7u, null);
            uint hDialog = dialog.EddObject;

            // The trailing slash given at creation does not appear in the component path.
            Assert.Equal("/SYSTEM/DIALOGS/pdm_SystemDialog_Empty", ComponentPath(hDialog));
            Assert.Equal(0, dialog.GetAttributeNames(out var names));
            Assert.Contains("var_ParentObject", names);
            // The Empty dialog returns DialogResult.None from Show without any window being
            // answered.
            Assert.Equal(DialogResult.None, dialog.Show());

            manager.DeleteDialogObject(dialog);
            object value = null;
            // The negative status from the old handle shows this dialog's EDD object was deleted,
            // unlike the Settings object above.
            Assert.True(CEddOMApiWrapper.EDD_GetAttribute(hDialog, "var_ParentObject", ref value) < 0);
            // Creating by an unknown name returns null instead of throwing.
            Assert.Null(manager.CreateDialogObject("pdm_SystemDialog_Unknown", 7u));
        }
    }
}
