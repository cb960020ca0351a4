/*
 * Drives ViewActionManager's user prompts and object actions end to end. Prompt tests answer the
 * real message boxes and dialogs through UiDriver: each answer starts before the blocking call and
 * is awaited afterwards, so the captured text or entered values can be checked. Action tests build
 * device objects with the CommandInterfaceTests helpers and run export, import, both loads and the
 * diagnosis update with OnProgress as the callback. They then check the copied values and the
 * progress entries recorded in m_Progress. xUnit creates a new instance for each test, so every
 * test starts with its own manager and an empty progress list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.UI.SystemDialogs;
using Xunit;
using static SystemDialogs.Tests.CommandInterfaceTests;

namespace SystemDialogs.Tests
{
    public class ViewActionTests : FormTests
    {
        private readonly ViewActionManager m_Manager = new ViewActionManager();
        /// <summary>
        /// Each entry is one progress callback as message, percent value and result; tests read the
        /// last entry for the final state.
        /// </summary>
        private readonly List<Tuple<string, int, ProgressResult>> m_Progress = new List<Tuple<string, int, ProgressResult>>();

        private void OnProgress(string message, int value, ProgressResult result)
        {
            // Every add takes the lock, so callbacks arriving on any thread append one at a time.
            lock(m_Progress)
            {
                m_Progress.Add(Tuple.Create(message, value, result));
            }
        }

        private static string NewFolder()
        {
            // A random name under the temp path gives each export its own empty folder.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public async Task AcknowledgmentShowsCaptionAndPromptAndFailsOnCancel()
        {
            // AnswerMessageBox captures the box's text before clicking, so the prompt can be
            // compared once the call has returned.
            var shown = UiDriver.AnswerMessageBox("Check", "OK");
            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, m_Manager.PdmShowAcknowledgment("Check", "Continue?"));
            Assert.Equal("Continue?", await shown);

            var answer = UiDriver.Answer("Check", form => UiDriver.Click(form, "Cancel"));
            // Answering Cancel makes the acknowledgment return a negative status instead of OK.
            Assert.True(m_Manager.PdmShowAcknowledgment("Check", "Continue?") < 0);
            await answer;
        }

        [Fact]
        public async Task PriorityCheckListsAtMostTenNames()
        {
            var shown = UiDriver.AnswerMessageBox("Export", "OK");
            // Twelve names TT1 to TT12, each followed by a semicolon, the last one included.
            var names = string.Join(";", Enumerable.Range(1, 12).Select(i => "TT" + i)) + ";";
            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, m_Manager.PdmPriorityCheckAskForContinue(ViewActionManager.Command.PdmObjectExport, names));
            // Only the first ten names are listed, one per line, followed by an ellipsis line
            // standing for TT11 and TT12.
            var expected = string.Concat(Enumerable.Range(1, 10).Select(i => "TT" + i + Environment.NewLine)) + "..." + Environment.NewLine;
            // With several names the prompt uses the plural header, and the Export command gives
            // the box its caption.
            Assert.Equal("Prioritized objects were found:\n" + expected + "\nDo you want to continue?", await shown);

            shown = UiDriver.AnswerMessageBox("Load to PC", "OK");
            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, m_Manager.PdmPriorityCheckAskForContinue(ViewActionManager.Command.PdmObjectLoadToPC, "TT1"));
            // A single name switches to the singular header, and the LoadToPC command gives the
            // caption Load to PC.
            Assert.Equal("A prioritized object was found:\nTT1" + Environment.NewLine + "\nDo you want to continue?", await shown);
        }

        [Fact]
        public void PriorityCheckWithoutNamesAndCommentForAnUndefinedCommandAreRejected()
        {
            // An empty name list is rejected with an argument error; no answer is started, so no
            // box is expected.
            Assert.Equal(mEDD_STATUS.EDD_STS_ERR_ARGUMENT, m_Manager.PdmPriorityCheckAskForContinue(ViewActionManager.Command.PdmObjectExport, ""));
            // Casting 99 gives a Command with no named member; it is rejected and the comment
            // comes back as an empty string, not null.
            Assert.Equal(mEDD_STATUS.EDD_STS_ERR_ARGUMENT, m_Manager.PdmChangeLogAskForUserComment((ViewActionManager.Command)99, out string comment));
            Assert.Equal("", comment);
        }

        [Fact]
        public async Task ChangeLogCommentReturnsTheTypedText()
        {
            // The caption follows the LoadToDevice command passed below, and the text of the
            // var_UserComment field becomes the returned comment.
            var answer = UiDriver.Answer("Load to device", form =>
            {
                UiDriver.Field(form, "var_UserComment").Text = "Calibrated";
                UiDriver.Click(form, "OK");
            });
            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, m_Manager.PdmChangeLogAskForUserComment(ViewActionManager.Command.PdmObjectLoadToDevice, out string comment));
            await answer;
            Assert.Equal("Calibrated", comment);
        }

        [Fact]
        public async Task PrepareDialogsReturnWhatWasEnteredOnlyOnOK()
        {
            var answer = UiDriver.Answer("Export", form =>
            {
                UiDriver.Field(form, "var_ExportFolder").Text = "/data/export";
                UiDriver.Field(form, "var_ExportXSLT").Text = "/data/export.xsl";
                // The export type is typed as the text 3 and must come back as the two
                // parameter-selection flags combined.
                UiDriver.Field(form, "var_ExportType").Text = "3";
                UiDriver.Click(form, "OK");
            });
            // On OK the prepare call returns the folder, XSLT path and parsed export type from the
            // dialog's fields.
            Assert.Equal(mEDD_STATUS.EDD_STS_OK, m_Manager.PdmObjectExportPrepare(out string folder, out string xslt, out ExportType exportType));
            await answer;
            Assert.Equal("/data/export", folder);
            Assert.Equal("/data/export.xsl", xslt);
            Assert.Equal(ExportType.PARAMETER_SELECTION_PARAMETER | ExportType.PARAMETER_SELECTION_DIAGNOSIS, exportType);

            answer = UiDriver.Answer("Import", form =>
            {
                UiDriver.Field(form, "var_ImportFile").Text = "/data/FT1.xml";
                // The import type is typed as the text 260 and must come back as
                // DEV_REPLACE_PARAMETER combined with EXT_XMLEX.
                UiDriver.Field(form, "var_ImportType").Text = "260";
                UiDriver.Click(form, "OK");
            });
            Assert.Equal(mEDD_STATUS.EDD_STS_OK, m_Manager.PdmObjectImportPrepare(out string file, out ImportType importType));
            await answer;
            Assert.Equal("/data/FT1.xml", file);
            Assert.Equal(ImportType.DEV_REPLACE_PARAMETER | ImportType.EXT_XMLEX, importType);

            answer = UiDriver.Answer("Export", form =>
            {
                UiDriver.Field(form, "var_ExportFolder").Text = "/data/other";
                // The folder typed before Cancel must not leak out: the call fails with an
                // argument error and resets the outputs to an empty folder and ExportType.None.
                UiDriver.Click(form, "Cancel");
            });
            Assert.Equal(mEDD_STATUS.EDD_STS_ERR_ARGUMENT, m_Manager.PdmObjectExportPrepare(out folder, out xslt, out exportType));
            await answer;
            Assert.Equal("", folder);
            Assert.Equal(ExportType.None, exportType);
        }

        [Fact]
        public void ExportAndImportReportTheirProgressAndTheImportKeepsTheName()
        {
            // The source gets a PV value that the import into a second object is expected to carry
            // over.
            uint hSource = Create(Device, "FT201");
            Set(hSource, "PV", 4.25f);
            string folder = NewFolder();

            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, m_Manager.PdmObjectExport(hSource, ActionDepth.Object, folder, "", ExportType.PARAMETER_SELECTION_PARAMETER, "", OnProgress));
            // The last progress entry must be Finished at 100 with OK, and an earlier entry names
            // the exported object.
            Assert.Equal(Tuple.Create("Finished", 100, ProgressResult.OK), m_Progress.Last());
            Assert.Contains(m_Progress, p => p.Item1 == "Exporting FT201");

            uint hTarget = Create(Device, "FT202");
            // Cleared so that Last() below sees only the import's progress.
            m_Progress.Clear();
            // The export wrote its file under the source object's name, so the import reads
            // FT201.xml from the same folder.
            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, m_Manager.PdmObjectImport(hTarget, Path.Combine(folder, "FT201.xml"), ImportType.DEV_REPLACE_PARAMETER | ImportType.EXT_XMLEX, "", OnProgress));
            Assert.Equal(Tuple.Create("Finished", 100, ProgressResult.OK), m_Progress.Last());
            Assert.Equal(4.25f, Get(hTarget, "PV"));
            // The import copies the parameter but keeps the target's own EDD_ObjectName.
            Assert.Equal("FT202", Get(hTarget, "EDD_ObjectName"));
        }

        [Fact]
        public void ProgressArrivingWhileUnregisteringIsDropped()
        {
            // A real Export dialog object supplies the handle whose var_Message attribute both
            // notifications below watch.
            var dialog = DialogManager.GetInstance().CreateDialogObject("pdm_SystemDialog_Export");
            uint hDialog = dialog.EddObject;
            // This notify removes the progress callback when var_Message changes; it is registered
            // before the progress callback.
            DLG_AttributeChangedNotify unregister = () => m_Manager.UnregisterProgressChangedNotifiy(hDialog);
            CEddOMApiWrapper.EDD_RegisterAttributeChangedNotify(unregister, hDialog, "var_Message");
            m_Manager.RegisterProgressChangedNotify(hDialog, OnProgress);

            // Changing var_Message raises both notifications, and m_Progress must stay empty, so
            // progress that arrives while unregistering is dropped.
            Set(hDialog, "var_Message", "Cancelled");
            // The extra notify is removed and the dialog deleted so that no handler stays
            // registered after the test.
            CEddOMApiWrapper.EDD_UnregisterAttributeChangedNotify(unregister, hDialog, "var_Message");
            DialogManager.GetInstance().DeleteDialogObject(dialog);
            Assert.Empty(m_Progress);
        }

        [Fact]
        public void LoadsAndDiagnosisReportTheirProgress()
        {
            uint hDevice = Create(Device, "FT203");
            // PV is set on the online object, so the load to the PC has a value to copy into the
            // offline one.
            Set(Online(hDevice), "PV", 7.5f);

            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, m_Manager.PdmObjectLoadToPC(hDevice, ActionDepth.Object, "", OnProgress));
            Assert.Equal(7.5f, Get(hDevice, "PV"));
            Assert.Contains(m_Progress, p => p.Item1 == "Loading FT203 to the PC");
            // The final message counts the loaded values, 4 here, at 100 percent with OK.
            Assert.Equal(Tuple.Create("4 values loaded to the PC", 100, ProgressResult.OK), m_Progress.Last());

            Set(hDevice, "TAG", "TT-203");
            // Only TAG was changed offline, so the load to the device writes it online and the
            // final message reports 1 value.
            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, m_Manager.PdmObjectLoadToDevice(hDevice, ActionDepth.Object, true, "", OnProgress));
            Assert.Equal("TT-203", Get(Online(hDevice), "TAG"));
            Assert.Equal(Tuple.Create("1 values loaded to the device", 100, ProgressResult.OK), m_Progress.Last());

            // A diagnosis message set on the online object must appear offline after the update.
            Set(Online(hDevice), "PDM_Diag_Rule_Message", "Sensor break");
            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, m_Manager.PdmObjectUpdateDiagnostics(hDevice, ActionDepth.Object, "", OnProgress));
            Assert.Equal("Sensor break", Get(hDevice, "PDM_Diag_Rule_Message"));
            Assert.Contains(m_Progress, p => p.Item1 == "Reading the diagnosis of FT203");
        }
    }
}
