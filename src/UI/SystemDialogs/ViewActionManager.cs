/*
 * Shows modal system dialogs and runs device or object actions through the EDD object model, each
 * described by a dialog object that DialogManager creates from a template name. Every public
 * method follows the same steps: create the dialog object, build its argument dictionary, write
 * arguments into it, then either show the dialog or execute its command method. It then reads
 * results back, unregisters progress notifications and deletes the dialog object. Status values
 * below EDD_STS_OK count as failure and are traced. The action methods can forward progress to a
 * caller's delegate, using a callback and dialog handle kept on the instance between
 * RegisterProgressChangedNotify and UnregisterProgressChangedNotifiy.
 */
using System;
using System.Text;

using Siemens.Automation.Edd.Base.EddOMApiWrapper;

namespace Siemens.Automation.Pdm.UI.SystemDialogs
{
    /// <summary>
    /// Holds at most one progress registration at a time, because the callback and the dialog
    /// handle are stored in single instance properties that each registration overwrites.
    /// </summary>
    public class ViewActionManager
    {
        /// <summary>
        /// Dictionary keys that Utilities.GetDictionaryString resolves against a dialog's EDD
        /// object to get the caption text for an action.
        /// </summary>
        public struct ActionLabel
        {
            public const string DEVICE_DIAGNOSIS = "diag_execute";
            public const string LOAD_TO_PC = "load_to_PC";
            public const string LOAD_TO_DEVICE = "load_to_device";
            public const string LOAD_SCHEDULE_TO_DEVICE = "load_schedule_to_device";
            public const string IMPORT = "import";
            public const string EXPORT = "export";
            public const string SYNCHRONIZE = "synchronize";
        }

        /// <summary>
        /// Identifies a system dialog or action. The priority-check and change-log methods map only
        /// the five object action values (export, import, load to PC, load to device, update
        /// diagnostics) to a caption. Any other value yields no caption.
        /// </summary>
        public enum Command : uint
        {
            None = 0x00000000,
            PdmShowAcknowledgment = 0x00000001,
            PdmPriorityCheckAskForContinue = 0x00000002,
            PdmChangeLogAskForUserComment = 0x00000003,
            PdmObjectExportPrepare = 0x00000004,
            PdmObjectImportPrepare = 0x00000005,
            PdmObjectExport = 0x00000006,
            PdmObjectImport = 0x00000007,
            PdmObjectLoadToPC = 0x00000008,
            PdmObjectLoadToDevice = 0x00000009,
            PdmObjectUpdateDiagnostics = 0x0000000A,
        }

        /// <summary>
        /// Receives a full snapshot of the three progress attributes whenever any one of them
        /// changes on the registered dialog object.
        /// </summary>
        public delegate void DLG_ProgressInfoChangedNotify(string sProgressMessage, int nProgressValue, ProgressResult progressResult);

        private struct Defines
        {
            /// <summary>
            /// Upper limit on how many priority object names are listed in the prompt before the
            /// list is cut off with "...".
            /// </summary>
            public const Int32 MAX_NUMBER_OF_ENTRIES = 10;
        }

        /// <summary>
        /// Names of the dialog attributes that carry progress. They are used both to register
        /// change notifications and to read the current values.
        /// </summary>
        public struct ProgressInfo
        {
            public const string MESSAGE = "var_Message";
            public const string VALUE = "var_OrderProgressValue";
            public const string RESULT = "var_OrderResult";
        }

        /// <summary>
        /// Caller's progress delegate; null means no notification is currently registered, and
        /// UnregisterProgressChangedNotifiy uses that to decide whether to do anything.
        /// </summary>
        private DLG_ProgressInfoChangedNotify Callback_ProgressInfoChangedNotify { get; set; }

        /// <summary>
        /// Handle of the dialog object whose progress attributes Callback_ProgressValue reads; set
        /// only by RegisterProgressChangedNotify.
        /// </summary>
        private UInt32 EddObjectDialog { get; set; }

        public ViewActionManager()
        {
        }

        /// <summary>
        /// Shows an acknowledgment dialog with an optional caption and a prompt by executing the
        /// dialog's command method. Returns EDD_STS_ERR_ARGUMENT if the dialog object cannot be
        /// created or an argument key is missing.
        /// </summary>
        public mEDD_STATUS PdmShowAcknowledgment(string sCaption, string sPrompt)
        {
            var nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
            string sInternalErrorText = "Invalid parameters";

            // The acknowledgment dialog is created with object handle 0 because it is not tied to
            // any EDD object.
            var dialogManager = DialogManager.GetInstance();
            var dialogAcknowledgment = dialogManager.CreateDialogObject("pdm_SystemDialog_Acknowledgment", 0);
            if (dialogAcknowledgment != null)
            {
                // The argument dictionary is built from the dialog object. The attribute names set
                // below, such as Caption and Prompt, must exist in it, or SetCollectionAttribute
                // can raise KeyNotFoundException.
                var narguments = CommandInterface.BuildArgumentDictionary(dialogAcknowledgment.EddObject);
                try
                {
                    //  Set the caption, if a caption is specified.
                    if (!string.IsNullOrEmpty(sCaption))
                    {
                        Utilities.SetCollectionAttribute(dialogAcknowledgment.EddObject, narguments, "Caption", sCaption);
                    }

                    //  Set the info text.
                    Utilities.SetCollectionAttribute(dialogAcknowledgment.EddObject, narguments, "Prompt", sPrompt);

                    //  Execute the dialog.
                    nStatus = CommandInterface.ExecuteCommandMethod(dialogAcknowledgment.EddObject, narguments, out sInternalErrorText);
                }
                catch (System.Collections.Generic.KeyNotFoundException exp)
                {
                    nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
                    TraceWrapper.TraceError("ViewActionManager.PdmShowAcknowledgement", "failed with {0}: {1}", exp.GetType(), exp.Message);
                }
                // The dialog object is deleted once the command has run or the argument lookup has
                // failed, so each call creates a new one.
                dialogManager.DeleteDialogObject(dialogAcknowledgment);
            }

            // sInternalErrorText starts as "Invalid parameters", so a failure to create the dialog
            // object is still traced with a message.
            if (nStatus < mEDD_STATUS.EDD_STS_OK)
            {
                TraceWrapper.TraceError("ViewActionManager.PdmShowAcknowledgement", sInternalErrorText);
            }
            return nStatus;
        }

        /// <summary>
        /// Asks the user whether to continue an action while prioritized objects are present.
        /// sPriorityObjects is a ';'-separated name list, and an empty or null list skips the
        /// dialog and returns EDD_STS_ERR_ARGUMENT. The caption comes from the command, and the
        /// prompt lists up to ten names.
        /// </summary>
        public mEDD_STATUS PdmPriorityCheckAskForContinue(Command command, string sPriorityObjects)
        {
            var nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
            string sInternalErrorText = "Invalid parameters";
            if (!string.IsNullOrEmpty(sPriorityObjects))
            {
                //  trim the final ';'
                string[] sPriorityObjectList = sPriorityObjects.Trim(';').Split(';');

                //  take care, not to generate too large dialogs
                var priorityObjectNames = new StringBuilder();

                // Counts array entries, empty ones included, because the increment comes before
                // the emptiness test. The count after the loop picks the single or multi prompt.
                Int32 iPriorityObjects = 0;
                foreach (var sPriorityObject in sPriorityObjectList)
                {
                    ++iPriorityObjects;
                    // With twelve names, the first ten are appended, and the eleventh raises the
                    // count to 11, adds "..." and ends the loop, so the count ends at 11, not 12.
                    if(iPriorityObjects > Defines.MAX_NUMBER_OF_ENTRIES)
                    {
                        // To many entries, so break this loop here.
                        priorityObjectNames.AppendLine("...");
                        break;
                    }
                    if(!string.IsNullOrEmpty(sPriorityObject))
                    {
                        priorityObjectNames.AppendLine(sPriorityObject);
                    }
                }

                var dialogManager = DialogManager.GetInstance();
                var dialogAcknowledgment = dialogManager.CreateDialogObject("pdm_SystemDialog_Acknowledgment", 0);
                if (dialogAcknowledgment != null)
                {
                    // Figure out the action label.

                    string internalActionLabel = string.Empty;
                    // Commands outside these five cases leave the label empty, so the dialog keeps
                    // its template caption.
                    switch(command)
                    {
                    case Command.PdmObjectExport:
                        internalActionLabel = Utilities.GetDictionaryString(ActionLabel.EXPORT, dialogAcknowledgment.EddObject);
                        break;
                    case Command.PdmObjectImport:
                        internalActionLabel = Utilities.GetDictionaryString(ActionLabel.IMPORT, dialogAcknowledgment.EddObject);
                        break;
                    case Command.PdmObjectLoadToPC:
                        internalActionLabel = Utilities.GetDictionaryString(ActionLabel.LOAD_TO_PC, dialogAcknowledgment.EddObject);
                        break;
                    case Command.PdmObjectLoadToDevice:
                        internalActionLabel = Utilities.GetDictionaryString(ActionLabel.LOAD_TO_DEVICE, dialogAcknowledgment.EddObject);
                        break;
                    case Command.PdmObjectUpdateDiagnostics:
                        internalActionLabel = Utilities.GetDictionaryString(ActionLabel.DEVICE_DIAGNOSIS, dialogAcknowledgment.EddObject);
                        break;
                    }

                    //  Arguments
                    var narguments = CommandInterface.BuildArgumentDictionary(dialogAcknowledgment.EddObject);
                    try
                    {
                        //  Set the caption, if a caption is specified.
                        if (!string.IsNullOrEmpty(internalActionLabel))
                        {
                            Utilities.SetCollectionAttribute(dialogAcknowledgment.EddObject, narguments, "Caption", internalActionLabel);
                        }

                        //  Set the info text, if a info text is specified.;
                        if (iPriorityObjects > 0)
                        {
                            // Figure out the prompt label.
                            string dialogPromptText;
                            // Only an exact count of one chooses the single-object text. Both
                            // texts get the collected name list as a format argument.
                            if (iPriorityObjects == 1)
                            {
                                dialogPromptText = Utilities.GetDictionaryString("ask_ACTION_EXECUTE_Single_PrioritizedObjectsFound", dialogAcknowledgment.EddObject, priorityObjectNames);
                            }
                            else
                            {
                                dialogPromptText = Utilities.GetDictionaryString("ask_ACTION_EXECUTE_Multi_PrioritizedObjectsFound", dialogAcknowledgment.EddObject, priorityObjectNames);
                            }
                            Utilities.SetCollectionAttribute(dialogAcknowledgment.EddObject, narguments, "Prompt", dialogPromptText);
                        }

                        //  Execute the dialog.
                        nStatus = CommandInterface.ExecuteCommandMethod(dialogAcknowledgment.EddObject, narguments, out sInternalErrorText);
                    }
                    catch (System.Collections.Generic.KeyNotFoundException exp)
                    {
                        nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
                        TraceWrapper.TraceError("ViewActionManager.PdmPriorityCheckAskForContinue", "failed with {0}: {1}", exp.GetType(), exp.Message);
                    }

                    // Nothing is registered for this dialog, so this call acts only if an earlier
                    // registration on this instance left a callback stored. In that case it clears
                    // that callback.
                    UnregisterProgressChangedNotifiy(dialogAcknowledgment.EddObject);
                    dialogManager.DeleteDialogObject(dialogAcknowledgment);
                }
            }

            if (nStatus < mEDD_STATUS.EDD_STS_OK)
            {
                TraceWrapper.TraceError("ViewActionManager.PdmPriorityCheckAskForContinue", sInternalErrorText);
            }
            return nStatus;
        }

        /// <summary>
        /// Asks the user for a change-log comment for the given action and returns it through
        /// sUserComment. The dialog runs only for the five object action commands. Any other value,
        /// even a defined one such as None, leaves the status at EDD_STS_ERR_ARGUMENT and the
        /// comment empty.
        /// </summary>
        public mEDD_STATUS PdmChangeLogAskForUserComment(Command command, out string sUserComment)
        {
            var nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
            sUserComment = string.Empty;
            string sInternalErrorText = string.Empty;
            // Rejects numeric values that are not Command members, such as a cast of 0x20, before
            // any dialog object is created.
            if (System.Enum.IsDefined(typeof(Command), command))
            {
                var dialogManager = DialogManager.GetInstance();
                var dialogChangeLog = dialogManager.CreateDialogObject("pdm_SystemDialog_ChangeLogUserComment", 0);
                if (dialogChangeLog != null)
                {
                    string internalActionLabel = string.Empty;
                    // The change-log action is passed to the dialog as the Action argument and
                    // stays UNKNOWN when no case matches. In that case the dialog is not run.
                    Siemens.Automation.Pdm.UI.UserActionManager.ChangeLogActions changeLogAction = Siemens.Automation.Pdm.UI.UserActionManager.ChangeLogActions.UNKNOWN;
                    switch (command)
                    {
                    case Command.PdmObjectExport:
                        internalActionLabel = Utilities.GetDictionaryString(ActionLabel.EXPORT, dialogChangeLog.EddObject);
                        changeLogAction = Siemens.Automation.Pdm.UI.UserActionManager.ChangeLogActions.EXPORT_FINISHED;
                        break;
                    case Command.PdmObjectImport:
                        internalActionLabel = Utilities.GetDictionaryString(ActionLabel.IMPORT, dialogChangeLog.EddObject);
                        changeLogAction = Siemens.Automation.Pdm.UI.UserActionManager.ChangeLogActions.IMPORT_FINISHED;
                        break;
                    case Command.PdmObjectLoadToPC:
                        internalActionLabel = Utilities.GetDictionaryString(ActionLabel.LOAD_TO_PC, dialogChangeLog.EddObject);
                        changeLogAction = Siemens.Automation.Pdm.UI.UserActionManager.ChangeLogActions.LOAD_TO_PC_FINISHED;
                        break;
                    case Command.PdmObjectLoadToDevice:
                        internalActionLabel = Utilities.GetDictionaryString(ActionLabel.LOAD_TO_DEVICE, dialogChangeLog.EddObject);
                        changeLogAction = Siemens.Automation.Pdm.UI.UserActionManager.ChangeLogActions.LOAD_TO_DEVICE_FINISHED;
                        break;
                    case Command.PdmObjectUpdateDiagnostics:
                        internalActionLabel = Utilities.GetDictionaryString(ActionLabel.DEVICE_DIAGNOSIS, dialogChangeLog.EddObject);
                        changeLogAction = Siemens.Automation.Pdm.UI.UserActionManager.ChangeLogActions.DEVICE_DIAGNOSIS_FINISHED;
                        break;
                    }

                    //  Arguments
                    var narguments = CommandInterface.BuildArgumentDictionary(dialogChangeLog.EddObject);
                    try
                    {
                        //  Set the caption, if a caption is specified.
                        if(!string.IsNullOrEmpty(internalActionLabel))
                        {
                            Utilities.SetCollectionAttribute(dialogChangeLog.EddObject, narguments, "Caption", internalActionLabel);
                            Utilities.SetCollectionAttribute(dialogChangeLog.EddObject, narguments, "Action", changeLogAction);

                            //  Execute the dialog.
                            nStatus = CommandInterface.ExecuteCommandMethod(dialogChangeLog.EddObject, narguments, out sInternalErrorText);
                            // The comment is read back from the argument collection only on
                            // success; on failure sUserComment stays empty.
                            if (nStatus >= mEDD_STATUS.EDD_STS_OK)
                            {
                                // Return the user comment.
                                sUserComment = Convert.ToString(Utilities.GetCollectionAttribute(dialogChangeLog.EddObject, narguments, "UserComment"));
                            }
                        }
                    }
                    catch (System.Collections.Generic.KeyNotFoundException exp)
                    {
                        nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
                        TraceWrapper.TraceError("ViewActionManager.PdmChangeLogAsksForUserComment", "failed with {0}: {1}", exp.GetType(), exp.Message);
                    }
                    dialogManager.DeleteDialogObject(dialogChangeLog);
                }
            }

            if (nStatus < mEDD_STATUS.EDD_STS_OK)
            {
                TraceWrapper.TraceError("ViewActionManager.PdmChangeLogAsksForUserComment", sInternalErrorText);
            }
            return nStatus;
        }

        /// <summary>
        /// Shows the export dialog so the user can choose a folder, an XSLT and an export type. It
        /// does not export anything. The choices are returned only when the dialog closes with OK.
        /// Any other result leaves the outputs empty or None and returns EDD_STS_ERR_ARGUMENT.
        /// </summary>
        public mEDD_STATUS PdmObjectExportPrepare(out string sExportFolder, out string sExportXSLT, out ExportType exportType)
        {
            var nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
            string sInternalErrorText = string.Empty;

            var dialogManager = DialogManager.GetInstance();
            // Handle 0 creates the dialog unbound to any EDD object; PdmObjectExport later creates
            // the same template bound to the target object.
            var dialogExport = dialogManager.CreateDialogObject("pdm_SystemDialog_Export", 0);

            sExportFolder = string.Empty;
            sExportXSLT = string.Empty;
            exportType = ExportType.None;

            if (dialogExport != null)
            {
                var narguments = CommandInterface.BuildArgumentDictionary(dialogExport.EddObject);
                try
                {
                    // This dialog will show no progress tree
                    Utilities.SetCollectionAttribute(dialogExport.EddObject, narguments, "ShowProgressTree", false);

                    // Show displays the dialog modally and returns a Windows Forms DialogResult.
                    // The command method is not executed here.
                    var dialogResult = dialogExport.Show();
                    if (dialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        sExportFolder = Convert.ToString(Utilities.GetCollectionAttribute(dialogExport.EddObject, narguments, "ExportFolder"));
                        sExportXSLT = Convert.ToString(Utilities.GetCollectionAttribute(dialogExport.EddObject, narguments, "ExportXSLT"));
                        // The stored export type is converted to an unsigned integer and cast to
                        // ExportType, so it has to hold a value Convert.ToUInt32 can convert.
                        exportType = (ExportType)Convert.ToUInt32(Utilities.GetCollectionAttribute(dialogExport.EddObject, narguments, "ExportType"));

                        nStatus = mEDD_STATUS.EDD_STS_OK;
                    }
                }
                catch (System.Collections.Generic.KeyNotFoundException exp)
                {
                    nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
                    TraceWrapper.TraceError("ViewActionManager.PdmObjectExportPrepare", "failed with {0}: {1}", exp.GetType(), exp.Message);
                }
                finally
                {
                    // Deleting the dialog in finally releases it on success, on cancel and after a
                    // missing-key exception alike.
                    UnregisterProgressChangedNotifiy(dialogExport.EddObject);
                    dialogManager.DeleteDialogObject(dialogExport);
                }
            }

            // On cancel, sInternalErrorText is still empty, so an empty message is traced with the
            // error status.
            if (nStatus < mEDD_STATUS.EDD_STS_OK)
            {
                TraceWrapper.TraceError("ViewActionManager.PdmObjectExportPrepare", sInternalErrorText);
            }
            return nStatus;
        }

        /// <summary>
        /// Shows the import dialog so the user can choose a file and an import type. It returns
        /// them only on OK. Otherwise the outputs stay empty or None and the status is
        /// EDD_STS_ERR_ARGUMENT.
        /// </summary>
        public mEDD_STATUS PdmObjectImportPrepare(out string sImportFilePath, out ImportType importType)
        {
            var nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
            string sInternalErrorText = string.Empty;

            var dialogManager = DialogManager.GetInstance();
            var dialogImport = dialogManager.CreateDialogObject("pdm_SystemDialog_Import", 0);

            sImportFilePath = string.Empty;
            importType = ImportType.None;

            if (dialogImport != null)
            {
                var narguments = CommandInterface.BuildArgumentDictionary(dialogImport.EddObject);
                try
                {
                    Utilities.SetCollectionAttribute(dialogImport.EddObject, narguments, "ShowProgressTree", false);

                    // Shown modally like the export dialog; the import itself is left to
                    // PdmObjectImport.
                    var dialogResult = dialogImport.Show();
                    if (dialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        sImportFilePath = Convert.ToString(Utilities.GetCollectionAttribute(dialogImport.EddObject, narguments, "ImportFile"));
                        // The import type is read as an unsigned integer and cast to the
                        // ImportType flags, which PdmObjectImport later tests for EXT_XMLEX.
                        importType = (ImportType)Convert.ToUInt32(Utilities.GetCollectionAttribute(dialogImport.EddObject, narguments, "ImportType"));
                        nStatus = mEDD_STATUS.EDD_STS_OK;
                    }
                }
                catch (System.Collections.Generic.KeyNotFoundException exp)
                {
                    nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
                    TraceWrapper.TraceError("ViewActionManager.PdmObjectImportPrepare", "failed with {0}: {1}", exp.GetType(), exp.Message);
                }
                finally
                {
                    UnregisterProgressChangedNotifiy(dialogImport.EddObject);
                    dialogManager.DeleteDialogObject(dialogImport);
                }
            }

            if (nStatus < mEDD_STATUS.EDD_STS_OK)
            {
                TraceWrapper.TraceError("ViewActionManager.PdmObjectImportPrepare", sInternalErrorText);
            }
            return nStatus;
        }

        /// <summary>
        /// Exports the EDD object given by hEddObject by executing the export dialog's command with
        /// the settings chosen in PdmObjectExportPrepare. Progress is reported to the optional
        /// callback while the command runs. Returns the command status, or EDD_STS_ERR_ARGUMENT if
        /// the dialog object cannot be created or an argument key is missing.
        /// </summary>
        public mEDD_STATUS PdmObjectExport(UInt32 hEddObject, ActionDepth depth, string sExportFolder, string sExportXSLT, ExportType exportType, string sUserComment, DLG_ProgressInfoChangedNotify callbackProgressInfoChangedNotify = null)
        {
            var nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
            string sInternalErrorText = string.Empty;

            var dialogManager = DialogManager.GetInstance();
            // Unlike the prepare step, the dialog is bound to hEddObject, so the command acts on
            // that object.
            var dialogExport = dialogManager.CreateDialogObject("pdm_SystemDialog_Export", hEddObject);
            if (dialogExport != null)
            {
                var narguments = CommandInterface.BuildArgumentDictionary(dialogExport.EddObject);
                try
                {
                    // depth is written as the Selection argument, the same name the load and
                    // diagnostics actions use.
                    Utilities.SetCollectionAttribute(dialogExport.EddObject, narguments, "Selection", depth);
                    Utilities.SetCollectionAttribute(dialogExport.EddObject, narguments, "ExportType", exportType);
                    Utilities.SetCollectionAttribute(dialogExport.EddObject, narguments, "ExportFolder", sExportFolder);
                    Utilities.SetCollectionAttribute(dialogExport.EddObject, narguments, "ExportXSLT", sExportXSLT);
                    Utilities.SetCollectionAttribute(dialogExport.EddObject, narguments, "UserComment", sUserComment);

                    // Registration comes after all arguments are set and before execution, so only
                    // progress changes made while the command runs reach the callback.
                    RegisterProgressChangedNotify(dialogExport.EddObject, callbackProgressInfoChangedNotify);

                    // sInternalErrorText is filled by the command and traced below if the status
                    // is an error.
                    nStatus = CommandInterface.ExecuteCommandMethod(dialogExport.EddObject, narguments, out sInternalErrorText);
                    if (nStatus >= mEDD_STATUS.EDD_STS_OK)
                    {
                       string eddo_exportFileName = Convert.ToString(Utilities.GetCollectionAttribute(dialogExport.EddObject, narguments, "ExportFile"));
                    }
                }
                catch (System.Collections.Generic.KeyNotFoundException exp)
                {
                    nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
                    TraceWrapper.TraceError("ViewActionManager.PdmObjectExport", "failed with {0}: {1}", exp.GetType(), exp.Message);
                }
                finally
                {
                    UnregisterProgressChangedNotifiy(dialogExport.EddObject);
                    dialogManager.DeleteDialogObject(dialogExport);
                }
            }

            if (nStatus < mEDD_STATUS.EDD_STS_OK)
            {
                TraceWrapper.TraceError("ViewActionManager.PdmObjectExport", sInternalErrorText);
            }
            return nStatus;
        }

        /// <summary>
        /// Imports sImportFileName into the EDD object given by hEddObject with the given flags and
        /// comment, and reports progress to the optional callback. When EXT_XMLEX is set, the
        /// object's name from before the import is written back afterwards.
        /// </summary>
        public mEDD_STATUS PdmObjectImport(UInt32 hEddObject, string sImportFileName, ImportType importType, string sUserComment, DLG_ProgressInfoChangedNotify callbackProgressInfoChangedNotify = null)
        {
            var nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
            string sInternalErrorText = string.Empty;

            var dialogManager = DialogManager.GetInstance();
            var dialogImport = dialogManager.CreateDialogObject("pdm_SystemDialog_Import", hEddObject);
            if (dialogImport != null)
            {
                var narguments = CommandInterface.BuildArgumentDictionary(dialogImport.EddObject);
                try
                {
                    Utilities.SetCollectionAttribute(dialogImport.EddObject, narguments, "ImportType", importType);
                    Utilities.SetCollectionAttribute(dialogImport.EddObject, narguments, "ImportFile", sImportFileName);
                    Utilities.SetCollectionAttribute(dialogImport.EddObject, narguments, "UserComment", sUserComment);

                    RegisterProgressChangedNotify(dialogImport.EddObject, callbackProgressInfoChangedNotify);

                    // The name is captured before executing the command. Without EXT_XMLEX it
                    // stays empty, and the restore step below is skipped.
                    string originalEddObjectName = (importType & ImportType.EXT_XMLEX) != 0 ? Utilities.GetObjectName(hEddObject) : string.Empty;

                    nStatus = CommandInterface.ExecuteCommandMethod(dialogImport.EddObject, narguments, out sInternalErrorText);

                    // The name is written back whatever status the import returned. It is skipped
                    // only if a missing argument key threw before this point.
                    if (!string.IsNullOrEmpty(originalEddObjectName))
                    {
                        //  Restore the name of original EDD object
                        Utilities.SetObjectName(hEddObject, originalEddObjectName);
                    }
                }
                catch (System.Collections.Generic.KeyNotFoundException exp)
                {
                    nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
                    TraceWrapper.TraceError("ViewActionManager.PdmObjectImport", "failed with {0}: {1}", exp.GetType(), exp.Message);
                }
                finally
                {
                    UnregisterProgressChangedNotifiy(dialogImport.EddObject);
                    dialogManager.DeleteDialogObject(dialogImport);
                }
            }

            if (nStatus < mEDD_STATUS.EDD_STS_OK)
            {
                TraceWrapper.TraceError("ViewActionManager.PdmObjectImport", sInternalErrorText);
            }
            return nStatus;
        }

        /// <summary>
        /// Loads the EDD object given by hEddObject to the PC at the given depth, executing the
        /// LoadToPC dialog command with the optional progress callback registered around it.
        /// </summary>
        public mEDD_STATUS PdmObjectLoadToPC(UInt32 hEddObject, ActionDepth depth, string sUserComment, DLG_ProgressInfoChangedNotify callbackProgressInfoChangedNotify = null)
        {
            var nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
            string sInternalErrorText = string.Empty;

            var dialogManager = DialogManager.GetInstance();
            var dialogLoadToPC = dialogManager.CreateDialogObject("pdm_SystemDialog_LoadToPC", hEddObject);
            if (dialogLoadToPC != null)
            {
                var narguments = CommandInterface.BuildArgumentDictionary(dialogLoadToPC.EddObject);
                try
                {
                    Utilities.SetCollectionAttribute(dialogLoadToPC.EddObject, narguments, "Selection", depth);
                    Utilities.SetCollectionAttribute(dialogLoadToPC.EddObject, narguments, "UserComment", sUserComment);

                    RegisterProgressChangedNotify(dialogLoadToPC.EddObject, callbackProgressInfoChangedNotify);

                    nStatus = CommandInterface.ExecuteCommandMethod(dialogLoadToPC.EddObject, narguments, out sInternalErrorText);
                }
                catch (System.Collections.Generic.KeyNotFoundException exp)
                {
                    nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
                    TraceWrapper.TraceError("ViewActionManager.PdmObjectLoadToPC", "failed with {0}: {1}", exp.GetType(), exp.Message);
                }
                finally
                {
                    UnregisterProgressChangedNotifiy(dialogLoadToPC.EddObject);
                    dialogManager.DeleteDialogObject(dialogLoadToPC);
                }
            }

            if (nStatus < mEDD_STATUS.EDD_STS_OK)
            {
                TraceWrapper.TraceError("ViewActionManager.PdmObjectLoadToPC", sInternalErrorText);
            }
            return nStatus;
        }

        /// <summary>
        /// Loads the EDD object given by hEddObject to the device at the given depth. bIncremental
        /// is passed to the dialog as the Incremental argument, and the optional progress callback
        /// is registered for the run.
        /// </summary>
        public mEDD_STATUS PdmObjectLoadToDevice(UInt32 hEddObject, ActionDepth depth, bool bIncremental, string sUserComment, DLG_ProgressInfoChangedNotify callbackProgressInfoChangedNotify = null)
        {
            var nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
            string sInternalErrorText = string.Empty;

            var dialogManager = DialogManager.GetInstance();
            var dialogLoadToDevice = dialogManager.CreateDialogObject("pdm_SystemDialog_LoadToDevice", hEddObject);
            if (dialogLoadToDevice != null)
            {
                var narguments = CommandInterface.BuildArgumentDictionary(dialogLoadToDevice.EddObject);
                try
                {
                    Utilities.SetCollectionAttribute(dialogLoadToDevice.EddObject, narguments, "Selection", depth);
                    Utilities.SetCollectionAttribute(dialogLoadToDevice.EddObject, narguments, "Incremental", bIncremental);
                    Utilities.SetCollectionAttribute(dialogLoadToDevice.EddObject, narguments, "UserComment", sUserComment);

                    RegisterProgressChangedNotify(dialogLoadToDevice.EddObject, callbackProgressInfoChangedNotify);

                    nStatus = CommandInterface.ExecuteCommandMethod(dialogLoadToDevice.EddObject, narguments, out sInternalErrorText);
                }
                catch (System.Collections.Generic.KeyNotFoundException exp)
                {
                    nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
                    TraceWrapper.TraceError("ViewActionManager.PdmObjectLoadToDevice", "failed with {0}: {1}", exp.GetType(), exp.Message);
                }
                finally
                {
                    UnregisterProgressChangedNotifiy(dialogLoadToDevice.EddObject);
                    dialogManager.DeleteDialogObject(dialogLoadToDevice);
                }
            }

            if (nStatus < mEDD_STATUS.EDD_STS_OK)
            {
                TraceWrapper.TraceError("ViewActionManager.PdmObjectLoadToDevice", sInternalErrorText);
            }
            return nStatus;
        }

        /// <summary>
        /// Runs the device diagnosis command for the EDD object given by hEddObject at the given
        /// depth, recording the comment and reporting progress through the optional callback.
        /// </summary>
        public mEDD_STATUS PdmObjectUpdateDiagnostics(UInt32 hEddObject, ActionDepth depth, string sUserComment, DLG_ProgressInfoChangedNotify callbackProgressInfoChangedNotify = null)
        {
            var nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
            string sInternalErrorText = string.Empty;

            var dialogManager = DialogManager.GetInstance();
            var dialogDeviceDiagnosis = dialogManager.CreateDialogObject("pdm_SystemDialog_DeviceDiagnosis", hEddObject);
            if (dialogDeviceDiagnosis != null)
            {
                var narguments = CommandInterface.BuildArgumentDictionary(dialogDeviceDiagnosis.EddObject);
                try
                {
                    Utilities.SetCollectionAttribute(dialogDeviceDiagnosis.EddObject, narguments, "Selection", depth);
                    Utilities.SetCollectionAttribute(dialogDeviceDiagnosis.EddObject, narguments, "UserComment", sUserComment);

                    RegisterProgressChangedNotify(dialogDeviceDiagnosis.EddObject, callbackProgressInfoChangedNotify);

                    nStatus = CommandInterface.ExecuteCommandMethod(dialogDeviceDiagnosis.EddObject, narguments, out sInternalErrorText);
                }
                catch (System.Collections.Generic.KeyNotFoundException exp)
                {
                    nStatus = mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
                    TraceWrapper.TraceError("ViewActionManager.PdmObjectUpdateDiagnostics", "failed with {0}: {1}", exp.GetType(), exp.Message);
                }
                finally
                {
                    UnregisterProgressChangedNotifiy(dialogDeviceDiagnosis.EddObject);
                    dialogManager.DeleteDialogObject(dialogDeviceDiagnosis);
                }
            }

            if (nStatus < mEDD_STATUS.EDD_STS_OK)
            {
                TraceWrapper.TraceError("ViewActionManager.PdmObjectUpdateDiagnostics", sInternalErrorText);
            }
            return nStatus;
        }

        /// <summary>
        /// Stores the callback and dialog handle and registers one change notification for each of
        /// the three progress attributes. A null callback registers nothing, so the action still
        /// runs without any progress reporting.
        /// </summary>
        public void RegisterProgressChangedNotify(UInt32 hEddObjectDialog, DLG_ProgressInfoChangedNotify callbackProgressInfoChangedNotify)
        {
            if (callbackProgressInfoChangedNotify != null)
            {
                // In case there is some progress notify callback then register to specifically monitor this
                Callback_ProgressInfoChangedNotify = callbackProgressInfoChangedNotify;
                // Saving the handle lets the notification handlers, which take no arguments, know
                // which dialog object to read.
                EddObjectDialog = hEddObjectDialog;

                // The message and result handlers both forward to Callback_ProgressValue, so a
                // change to any of the three attributes produces the same full report.
                CEddOMApiWrapper.EDD_RegisterAttributeChangedNotify(Callback_ProgressMessage, hEddObjectDialog, ProgressInfo.MESSAGE);
                CEddOMApiWrapper.EDD_RegisterAttributeChangedNotify(Callback_ProgressValue, hEddObjectDialog, ProgressInfo.VALUE);
                CEddOMApiWrapper.EDD_RegisterAttributeChangedNotify(Callback_ProgressResult, hEddObjectDialog, ProgressInfo.RESULT);
            }
        }

        /// <summary>
        /// Removes the three attribute notifications for the given dialog handle, but only if a
        /// callback is stored. After a registration with a null callback, this is therefore a
        /// no-op.
        /// </summary>
        public void UnregisterProgressChangedNotifiy(UInt32 hEddObjectDialog)
        {
            if (Callback_ProgressInfoChangedNotify != null)
            {
                // The callback is cleared before the three unregister calls so that a notification
                // arriving while unregistering finds it null and is dropped by Callback_ProgressValue.
                Callback_ProgressInfoChangedNotify = null; // must be before unregistering the notify

                CEddOMApiWrapper.EDD_UnregisterAttributeChangedNotify(Callback_ProgressMessage, hEddObjectDialog, ProgressInfo.MESSAGE);
                CEddOMApiWrapper.EDD_UnregisterAttributeChangedNotify(Callback_ProgressValue, hEddObjectDialog, ProgressInfo.VALUE);
                CEddOMApiWrapper.EDD_UnregisterAttributeChangedNotify(Callback_ProgressResult, hEddObjectDialog, ProgressInfo.RESULT);
            }
        }
        /// <summary>
        /// Handles a change to the message attribute by sending the full progress snapshot.
        /// </summary>
        private void Callback_ProgressMessage()
        {
            Callback_ProgressValue();
       }
   
        /// <summary>
        /// Handles a change to the result attribute by sending the full progress snapshot.
        /// </summary>
        private void Callback_ProgressResult()
        {
            Callback_ProgressValue();
        }

        /// <summary>
        /// Reads the message, progress value and result from the stored dialog object on every
        /// notification and passes them together to the caller's delegate.
        /// </summary>
        private void Callback_ProgressValue()
        {
            string var_OrderMessage = Utilities.GetAttributeAsString(EddObjectDialog, ProgressInfo.MESSAGE);
            // The progress value and the result are read as raw attributes and converted with
            // Convert.ToInt32; the result integer is then cast to ProgressResult.
            int var_OrderProgressValue = Convert.ToInt32(Utilities.GetAttribute(EddObjectDialog, ProgressInfo.VALUE));
            ProgressResult var_OrderResult = (ProgressResult)Convert.ToInt32(Utilities.GetAttribute(EddObjectDialog, ProgressInfo.RESULT));
            // The null-conditional call drops a notification that arrives after
            // UnregisterProgressChangedNotifiy has cleared the callback.
            Callback_ProgressInfoChangedNotify?.Invoke(var_OrderMessage, var_OrderProgressValue, var_OrderResult);
       }
    }
}
