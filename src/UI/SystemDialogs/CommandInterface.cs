/*
 * Runs object commands on EDD objects identified by uint handles. Each command except
 * PdmObjectDelete creates a temporary dialog object from a named template. It then gets the
 * argument collection through BuildArgumentDictionary, writes its inputs into that collection by
 * attribute name, runs the matching EDD method through ExecuteCommandMethod and reads any outputs
 * back from the same collection. The dialog object is deleted in a finally block, so it is
 * released even when a KeyNotFoundException is caught. Every command starts from EDD_FAILED and
 * traces its message whenever the final status is below mEDDSTATUS_OK, while PdmObjectDelete calls
 * the delete utilities directly without a dialog object.
 */
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Siemens.Automation.Pdm.UI.SystemDialogs
{
    /// <summary>
    /// Stateless holder of static commands; each public method returns an mEDD_STATUS where values
    /// at or above mEDDSTATUS_OK count as success, and fills an out message that may be empty when
    /// the dialog object could not be created.
    /// </summary>
    public class CommandInterface
    {
        /// <summary>
        /// Generic failure status
        /// </summary>
        private const mEDD_STATUS EDD_FAILED = unchecked((mEDD_STATUS)(-1876951039));

        /// <summary>
        /// Define Commands for the CommandInterface
        /// </summary>
        public enum Command : uint
        {
            /// <summary>
            /// Zero value, so a default-initialized Command is None.
            /// </summary>
            None = 0,

            /// <summary>
            /// Members take implicit values from 1 (PdmObjectCreate) to 10
            /// (PdmObjectUpdateDiagnostics) in declaration order; inserting or reordering a member
            /// shifts the numbers of every member after it.
            /// </summary>
            PdmObjectCreate,
            PdmObjectDelete,
            PdmObjectNameChange,
            PdmObjectAddressChange,
            PdmNetAssignInterface,
            PdmObjectExport,
            PdmObjectImport,
            PdmObjectLoadToPC,
            PdmObjectLoadToDevice,
            PdmObjectUpdateDiagnostics,
        }

        /// <summary>
        /// Create Object
        /// </summary>
        /// <param name="hEddObjParent">Eddl Object of parent</param>
        /// <param name="sComponentPath">eddl path of component to create</param>
        /// <param name="sObjectName">name of created object</param>
        /// <param name="nAddress">address of created object</param>
        /// <param name="hEddObject">created eddl object</param>
        /// <param name="sMessage">message that can be used for feedback</param>
        public static mEDD_STATUS PdmObjectCreate(uint hEddObjParent, ref string sComponentPath, ref string sObjectName, uint nAddress, out uint hEddObject, out string sMessage)
        {
            // Stays EDD_FAILED if the dialog object cannot be created, so the caller then gets a
            // failure, an empty message and a zero handle.
            mEDD_STATUS retValue = EDD_FAILED;

            // Out parameters are set up front so they hold defined values on every return path;
            // hEddObject stays 0 unless the command succeeds.
            hEddObject = 0;
            sMessage = string.Empty;
            // Obtained once per call and used both to create and to delete the temporary dialog
            // object.
            DialogManager dialogManager = DialogManager.GetInstance();

            // The temporary dialog object is built from the add-component template under the
            // parent; its EddObject carries the argument collection that the command method reads
            // and writes.
            DialogObject vDialogObject = dialogManager.CreateDialogObject("pdm_SystemDialog_AddComponent", hEddObjParent);
            if (vDialogObject != null)
            {
                // Built once and reused for every Set and Get call below, so all of them address
                // the same collection.
                StringDictionary argumentDict = BuildArgumentDictionary(vDialogObject.EddObject);
                try
                {
                    // Inputs must be written before ExecuteCommandMethod runs, since the EDD
                    // method reads them from the collection.
                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "ComponentPath", sComponentPath);
                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "Name", sObjectName);
                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "Address", nAddress);

                    // Blocks until the EDD method finishes; the returned status already reflects
                    // the collection's Result attribute and has UserCanceled folded into
                    // EDD_FAILED.
                    retValue = ExecuteCommandMethod(vDialogObject.EddObject, argumentDict, out sMessage);

                    if (retValue >= mEDD_STATUS.mEDDSTATUS_OK)
                    {
                        // Outputs are read back only on success; the new handle comes from
                        // NewObject and the name is read back into the ref parameter, so the
                        // caller sees the name as the collection holds it after the method ran.
                        hEddObject = Convert.ToUInt32(Utilities.GetCollectionAttribute(vDialogObject.EddObject, argumentDict, "NewObject"));
                        sObjectName = Convert.ToString(Utilities.GetCollectionAttribute(vDialogObject.EddObject, argumentDict, "Name"));
                    }
                }
                catch (KeyNotFoundException e)
                {
                    // A missing attribute key anywhere in the try block turns the whole command
                    // into a failure, even if ExecuteCommandMethod had already reported success.
                    retValue = EDD_FAILED;
                    TraceWrapper.TraceError("CommandInterface.PdmObjectCreate", "failed with {0}: {1}", e.GetType(), e.Message);
                }
                finally
                {
                    // Runs whether the try block completes or throws, releasing the temporary
                    // dialog object created above.
                    dialogManager.DeleteDialogObject(vDialogObject);
                }
            }

            // Failures are traced with the message collected so far, which is empty when the
            // dialog object could not be created.
            if (retValue < mEDD_STATUS.mEDDSTATUS_OK)
            {
                TraceWrapper.TraceError("CommandInterface.PdmObjectCreate", sMessage);
            }

            return retValue;
        }

        /// <summary>
        /// Delete object
        /// </summary>
        /// <param name="sMessage">message that can be used for feedback</param>
        public static mEDD_STATUS PdmObjectDelete(uint hEddObject, out string sMessage)
        {
            // No dialog object is involved; the object is deleted directly through Utilities once
            // CanDeleteObject allows it.
            mEDD_STATUS retValue = EDD_FAILED;

            // Check if Object is locked or write protected
            if (Utilities.CanDeleteObject(hEddObject, false))
            {
                retValue = Utilities.DeleteObject(hEddObject, true);
            }

            // The message is always derived from the status through GetErrorInfo; when
            // CanDeleteObject returns false, it describes the generic EDD_FAILED code rather than
            // a specific reason.
            sMessage = Utilities.GetErrorInfo(retValue);

            if (retValue < mEDD_STATUS.mEDDSTATUS_OK)
            {
                TraceWrapper.TraceError("CommandInterface.PdmObjectDelete", sMessage);
            }

            return retValue;
        }

        /// <summary>
        /// Change name
        /// </summary>
        /// <param name="sMessage">message that can be used for feedback</param>
        public static mEDD_STATUS PdmObjectNameChange(uint hEddObject, string sNewObjectName, out string sMessage)
        {
            mEDD_STATUS retValue = EDD_FAILED;

            sMessage = string.Empty;
            DialogManager dialogManager = DialogManager.GetInstance();
            // The component-properties template takes both Name and Address, so the current
            // address is read first and written back unchanged alongside the new name.
            DialogObject vDialogObject = dialogManager.CreateDialogObject("pdm_SystemDialog_ComponentProperties", hEddObject);
            if (vDialogObject != null)
            {
                uint address = Convert.ToUInt32(Utilities.GetAddress(hEddObject));
                StringDictionary argumentDict = BuildArgumentDictionary(vDialogObject.EddObject);
                try
                {
                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "Name", sNewObjectName);
                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "Address", address);

                    // Status and message come straight from the command method; no output
                    // attribute is read back.
                    retValue = ExecuteCommandMethod(vDialogObject.EddObject, argumentDict, out sMessage);
                }
                catch (KeyNotFoundException e)
                {
                    retValue = EDD_FAILED;
                    TraceWrapper.TraceError("CommandInterface.PdmObjectNameChange", "failed with {0}: {1}", e.GetType(), e.Message);
                }
                finally
                {
                    dialogManager.DeleteDialogObject(vDialogObject);
                }
            }

            if (retValue < mEDD_STATUS.mEDDSTATUS_OK)
            {
                TraceWrapper.TraceError("CommandInterface.PdmObjectNameChange", sMessage);
            }

            return retValue;
        }

        /// <summary>
        /// Change Address
        /// </summary>
        /// <param name="sMessage">message that can be used for feedback</param>
        public static mEDD_STATUS PdmObjectAddressChange(uint hEddObject, uint nNewAddress, out string sMessage)
        {
            mEDD_STATUS retValue = EDD_FAILED;

            sMessage = string.Empty;
            DialogManager dialogManager = DialogManager.GetInstance();
            // Mirrors PdmObjectNameChange with the same template: the current name is read and
            // resubmitted so that only Address changes.
            DialogObject vDialogObject = dialogManager.CreateDialogObject("pdm_SystemDialog_ComponentProperties", hEddObject);
            if (vDialogObject != null)
            {
                string name = Utilities.GetObjectName(hEddObject);
                StringDictionary argumentDict = BuildArgumentDictionary(vDialogObject.EddObject);
                try
                {
                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "Name", name);
                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "Address", nNewAddress);

                    retValue = ExecuteCommandMethod(vDialogObject.EddObject, argumentDict, out sMessage);
                }
                catch (KeyNotFoundException e)
                {
                    retValue = EDD_FAILED;
                    TraceWrapper.TraceError("CommandInterface.PdmObjectAddressChange", "failed with {0}: {1}", e.GetType(), e.Message);
                }
                finally
                {
                    dialogManager.DeleteDialogObject(vDialogObject);
                }
            }

            if (retValue < mEDD_STATUS.mEDDSTATUS_OK)
            {
                TraceWrapper.TraceError("CommandInterface.PdmObjectAddressChange", sMessage);
            }

            return retValue;
        }

        /// <summary>
        /// Assign interface to network
        /// </summary>
        /// <param name="sMessage">message that can be used for feedback</param>
        public static mEDD_STATUS PdmNetAssignInterface(uint hEddObjectNet, uint hEddObjectInterface, out string sMessage)
        {
            mEDD_STATUS retValue = EDD_FAILED;

            sMessage = string.Empty;
            DialogManager dialogManager = DialogManager.GetInstance();
            // This dialog object serves only as the lookup context for the localized error text
            // below; arguments and the command method come from the interface object itself.
            DialogObject vDialogObject = dialogManager.CreateDialogObject("pdm_SystemDialog_Empty", hEddObjectInterface);
            if (vDialogObject != null)
            {
                // The collection and the method are looked up on hEddObjectInterface, not on
                // vDialogObject.EddObject as in the other commands.
                StringDictionary argumentDict = BuildArgumentDictionary(hEddObjectInterface);
                try
                {
                    // validate interface object
                    if (Utilities.CheckIsPCInterface(hEddObjectInterface))
                    {
                        // Reached only when the interface passes CheckIsPCInterface; the network
                        // handle is written to TargetNetwork before the interface's command method
                        // runs.
                        Utilities.SetCollectionAttribute(hEddObjectInterface, argumentDict, "TargetNetwork", hEddObjectNet);

                        retValue = ExecuteCommandMethod(hEddObjectInterface, argumentDict, out sMessage);
                    }
                    else
                    {
                        // When the check fails, retValue stays EDD_FAILED, so this message is
                        // traced here and again by the trace after the finally block.
                        sMessage = Utilities.GetDictionaryString("msg_COMMAND_ERROR_invalid_object", vDialogObject.EddObject);
                        TraceWrapper.TraceError("CommandInterface.PdmNetAssignInterface", sMessage);
                    }
                }
                catch (KeyNotFoundException e)
                {
                    retValue = EDD_FAILED;
                    TraceWrapper.TraceError("CommandInterface.PdmNetAssignInterface", "failed with {0}: {1}", e.GetType(), e.Message);
                }
                finally
                {
                    dialogManager.DeleteDialogObject(vDialogObject);
                }
            }

            if (retValue < mEDD_STATUS.mEDDSTATUS_OK)
            {
                TraceWrapper.TraceError("CommandInterface.PdmNetAssignInterface", sMessage);
            }

            return retValue;
        }

        /// <summary>
        /// Export Object
        /// </summary>
        /// <param name="sMessage">message that can be used for feedback</param>
        public static mEDD_STATUS PdmObjectExport(uint hEddObject, uint depth, string sExportFolder, bool bExportParameters, bool bExportDiagnosis, bool bExportDocManager, out string sExportFilePath, out string sMessage)
        {
            mEDD_STATUS retValue = EDD_FAILED;

            sExportFilePath = string.Empty;
            sMessage = string.Empty;
            DialogManager dialogManager = DialogManager.GetInstance();

            DialogObject vDialogObject = dialogManager.CreateDialogObject("pdm_SystemDialog_Export", hEddObject);
            if (vDialogObject != null)
            {
                StringDictionary argumentDict = BuildArgumentDictionary(vDialogObject.EddObject);
                try
                {
                    // Combines the three booleans into an ExportType flag set; for example
                    // parameters true, diagnosis false and doc manager true gives
                    // PARAMETER_SELECTION_PARAMETER | PARAMETER_SELECTION_DOC_MNGR, and all false
                    // leaves PARAMETER_SELECTION_NONE.
                    ExportType nParameterSelection = bExportParameters ? ExportType.PARAMETER_SELECTION_PARAMETER : ExportType.PARAMETER_SELECTION_NONE;
                    nParameterSelection |= bExportDiagnosis ? ExportType.PARAMETER_SELECTION_DIAGNOSIS : ExportType.PARAMETER_SELECTION_NONE;
                    nParameterSelection |= bExportDocManager ? ExportType.PARAMETER_SELECTION_DOC_MNGR : ExportType.PARAMETER_SELECTION_NONE;
                    // The uint is cast directly, so its numeric value reaches the Selection
                    // attribute unchanged.
                    ActionDepth eDepth = (ActionDepth)depth;

                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "Selection", eDepth);
                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "ExportType", nParameterSelection);
                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "ExportFolder", sExportFolder);

                    retValue = ExecuteCommandMethod(vDialogObject.EddObject, argumentDict, out sMessage);

                    if (retValue >= mEDD_STATUS.mEDDSTATUS_OK)
                    {
                        // The produced file path comes from the ExportFile attribute and is read
                        // only on success; otherwise sExportFilePath stays empty.
                        sExportFilePath = Convert.ToString(Utilities.GetCollectionAttribute(vDialogObject.EddObject, argumentDict, "ExportFile"));
                    }
                }
                catch (KeyNotFoundException e)
                {
                    retValue = EDD_FAILED;
                    TraceWrapper.TraceError("CommandInterface.PdmObjectExport", "failed with {0}: {1}", e.GetType(), e.Message);
                }
                finally
                {
                    dialogManager.DeleteDialogObject(vDialogObject);
                }
            }

            if (retValue < mEDD_STATUS.mEDDSTATUS_OK)
            {
                TraceWrapper.TraceError("CommandInterface.PdmObjectExport", sMessage);
            }

            return retValue;
        }

        /// <summary>
        /// Import Object
        /// </summary>
        /// <param name="sMessage">message that can be used for feedback</param>
        public static mEDD_STATUS PdmObjectImport(uint hEddObject, string sImportFileName, bool bOverwriteCompatibleParams, bool bImportParameters, bool bImportIdentData, out string sMessage)
        {
            mEDD_STATUS retValue = EDD_FAILED;

            sMessage = string.Empty;
            DialogManager dialogManager = DialogManager.GetInstance();
            DialogObject vDialogObject = dialogManager.CreateDialogObject("pdm_SystemDialog_Import", hEddObject);
            if (vDialogObject != null)
            {
                StringDictionary argumentDict = BuildArgumentDictionary(vDialogObject.EddObject);
                try
                {
                    // The first flag picks one of two replacement modes instead of NONE, so the
                    // result starts from DEV_REPLACE_ALL_PARAM or DEV_REPLACE_NON_COMPATIBLE; for
                    // example overwrite false, parameters true and ident false gives
                    // DEV_REPLACE_NON_COMPATIBLE | DEV_REPLACE_PARAMETER.
                    ImportType nDeviceReplacementType = bOverwriteCompatibleParams ? ImportType.DEV_REPLACE_ALL_PARAM : ImportType.DEV_REPLACE_NON_COMPATIBLE;
                    nDeviceReplacementType |= bImportParameters ? ImportType.DEV_REPLACE_PARAMETER : ImportType.DEV_REPLACE_NONE;
                    nDeviceReplacementType |= bImportIdentData ? ImportType.DEV_REPLACE_IDENT : ImportType.DEV_REPLACE_NONE;

                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "ImportType", nDeviceReplacementType);
                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "ImportFile", sImportFileName);

                    retValue = ExecuteCommandMethod(vDialogObject.EddObject, argumentDict, out sMessage);
                }
                catch (KeyNotFoundException e)
                {
                    retValue = EDD_FAILED;
                    TraceWrapper.TraceError("CommandInterface.PdmObjectImport", "failed with {0}: {1}", e.GetType(), e.Message);
                }
                finally
                {
                    dialogManager.DeleteDialogObject(vDialogObject);
                }
            }

            if (retValue < mEDD_STATUS.mEDDSTATUS_OK)
            {
                TraceWrapper.TraceError("CommandInterface.PdmObjectImport", sMessage);
            }

            return retValue;
        }

        /// <summary>
        /// Load Object to PC
        /// </summary>
        /// <param name="sMessage">message that can be used for feedback</param>
        public static mEDD_STATUS PdmObjectLoadToPC(uint hEddObject, uint depth, out string sMessage)
        {
            mEDD_STATUS retValue = EDD_FAILED;

            sMessage = string.Empty;
            DialogManager dialogManager = DialogManager.GetInstance();
            DialogObject vDialogObject = dialogManager.CreateDialogObject("pdm_SystemDialog_LoadToPC", hEddObject);
            if (vDialogObject != null)
            {
                StringDictionary argumentDict = BuildArgumentDictionary(vDialogObject.EddObject);
                try
                {
                    ActionDepth eDepth = (ActionDepth)depth;

                    // Only the Selection depth is passed, and no output is read back, so the
                    // caller sees just the status and message.
                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "Selection", eDepth);

                    retValue = ExecuteCommandMethod(vDialogObject.EddObject, argumentDict, out sMessage);
                }
                catch (KeyNotFoundException e)
                {
                    retValue = EDD_FAILED;
                    TraceWrapper.TraceError("CommandInterface.PdmObjectLoadToPC", "failed with {0}: {1}", e.GetType(), e.Message);
                }
                finally
                {
                    dialogManager.DeleteDialogObject(vDialogObject);
                }
            }

            if (retValue < mEDD_STATUS.mEDDSTATUS_OK)
            {
                TraceWrapper.TraceError("CommandInterface.PdmObjectLoadToPC", sMessage);
            }

            return retValue;
        }

        /// <summary>
        /// Load Object to Device
        /// </summary>
        /// <param name="sMessage">message that can be used for feedback</param>
        public static mEDD_STATUS PdmObjectLoadToDevice(uint hEddObject, uint depth, bool bIncremental, out string sMessage)
        {
            mEDD_STATUS retValue = EDD_FAILED;

            sMessage = string.Empty;
            DialogManager dialogManager = DialogManager.GetInstance();
            DialogObject vDialogObject = dialogManager.CreateDialogObject("pdm_SystemDialog_LoadToDevice", hEddObject);
            if (vDialogObject != null)
            {
                StringDictionary argumentDict = BuildArgumentDictionary(vDialogObject.EddObject);
                try
                {
                    ActionDepth eDepth = (ActionDepth)depth;

                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "Selection", eDepth);
                    // Incremental is stored as the raw bool next to the Selection depth.
                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "Incremental", bIncremental);

                    retValue = ExecuteCommandMethod(vDialogObject.EddObject, argumentDict, out sMessage);
                }
                catch (KeyNotFoundException e)
                {
                    retValue = EDD_FAILED;
                    TraceWrapper.TraceError("CommandInterface.PdmObjectLoadToDevice", "failed with {0}: {1}", e.GetType(), e.Message);
                }
                finally
                {
                    dialogManager.DeleteDialogObject(vDialogObject);
                }
            }

            if (retValue < mEDD_STATUS.mEDDSTATUS_OK)
            {
                TraceWrapper.TraceError("CommandInterface.PdmObjectLoadToDevice", sMessage);
            }

            return retValue;
        }

        /// <summary>
        /// Update Diagnostics
        /// </summary>
        /// <param name="sMessage">message that can be used for feedback</param>
        public static mEDD_STATUS PdmObjectUpdateDiagnostics(uint hEddObject, uint depth, out string sMessage)
        {
            mEDD_STATUS retValue = EDD_FAILED;

            sMessage = string.Empty;
            DialogManager dialogManager = DialogManager.GetInstance();
            // Same shape as PdmObjectLoadToPC with the device-diagnosis template: only Selection
            // is set and nothing is read back.
            DialogObject vDialogObject = dialogManager.CreateDialogObject("pdm_SystemDialog_DeviceDiagnosis", hEddObject);
            if (vDialogObject != null)
            {
                StringDictionary argumentDict = BuildArgumentDictionary(vDialogObject.EddObject);
                try
                {
                    ActionDepth eDepth = (ActionDepth)depth;

                    Utilities.SetCollectionAttribute(vDialogObject.EddObject, argumentDict, "Selection", eDepth);

                    retValue = ExecuteCommandMethod(vDialogObject.EddObject, argumentDict, out sMessage);
                }
                catch (KeyNotFoundException e)
                {
                    retValue = EDD_FAILED;
                    TraceWrapper.TraceError("CommandInterface.PdmObjectUpdateDiagnostics", "failed with {0}: {1}", e.GetType(), e.Message);
                }
                finally
                {
                    dialogManager.DeleteDialogObject(vDialogObject);
                }
            }

            if (retValue < mEDD_STATUS.mEDDSTATUS_OK)
            {
                TraceWrapper.TraceError("CommandInterface.PdmObjectUpdateDiagnostics", sMessage);
            }

            return retValue;
        }

        /// <summary>
        /// BuildArgumentDictionary
        /// </summary>
        internal static StringDictionary BuildArgumentDictionary(uint hEddObject)
        {
            // Looks for collection meta objects carrying the command-interface purpose string;
            // exactly one match is required.
            string[] arrCommandInterface = Utilities.FindMetaObjectByPurpose(hEddObject, EDDL_CLASSID.CLASSID_COLLECTION, "PDM.System.CommandInterface");
            if (arrCommandInterface.Length != 1)
            {
                // Zero or several matches yield an empty dictionary, so ExecuteCommandMethod finds
                // no Result key and keeps the raw method status.
                return new StringDictionary();
            }

            // The dictionary maps attribute names to entries of the single matching collection;
            // callers pass it to every later Set and Get and to ExecuteCommandMethod so they all
            // address that collection.
            return Utilities.BuildCollectionDictionary(hEddObject, arrCommandInterface[0]);
        }

        /// <summary>
        /// ExecuteCommandMethod
        /// </summary>
        internal static mEDD_STATUS ExecuteCommandMethod(uint hEddObject, StringDictionary dicCollection, out string sMessage)
        {
            mEDD_STATUS retValue = EDD_FAILED;

            // The method is found the same way as the collection, by purpose string but with the
            // method class ID, and again exactly one match is required.
            string[] arrCommandInterface = Utilities.FindMetaObjectByPurpose(hEddObject, EDDL_CLASSID.CLASSID_METHOD, "PDM.System.CommandInterface");
            if (arrCommandInterface.Length == 1)
            {
                DLG_DoMethod methodDelegate = DoMethod;
                // BeginInvoke runs DoMethod on a thread-pool thread and EndInvoke blocks until it
                // returns, so the call is synchronous for the caller and an exception thrown
                // inside DoMethod surfaces at EndInvoke.
                var result = methodDelegate.BeginInvoke(hEddObject, arrCommandInterface[0], null, null);
                retValue = methodDelegate.EndInvoke(result);

                // determine result status value
                if ((retValue >= mEDD_STATUS.mEDDSTATUS_OK) && dicCollection.ContainsKey("Result"))
                {
                    // When the method succeeded and the collection has a Result attribute, that
                    // value overrides the method status.
                    object oResult = Utilities.GetCollectionAttribute(hEddObject, dicCollection, "Result");
                    // Result counts only if it is a boxed int that matches a defined mEDD_STATUS
                    // member; null, a string or an undefined number makes the outcome EDD_FAILED.
                    if ((oResult is int) && Enum.IsDefined(typeof(mEDD_STATUS), oResult))
                    {
                        // Trace: the method returns UserCanceled while Result holds mEDDSTATUS_OK,
                        // so the cancel wins and EDD_FAILED results; if the method returns OK and
                        // Result holds a defined failure code, that code becomes the return value.
                        if ((retValue == mEDD_STATUS.mEDDSTATUS_UserCanceled) && ((mEDD_STATUS)oResult >= mEDD_STATUS.mEDDSTATUS_OK))
                        {
                            retValue = EDD_FAILED; // if method is canceled, but results return sucess, we filter method status for proper result
                        }
                        else
                        {
                            retValue = (mEDD_STATUS)oResult;
                        }
                    }
                    else
                    {
                        retValue = EDD_FAILED;
                    }
                }

                // Message is read whatever the status; an empty or null value is replaced by the
                // success text only for exactly mEDDSTATUS_OK, and every other status, including
                // success codes above OK, gets GetErrorInfo text.
                sMessage = Convert.ToString(Utilities.GetCollectionAttribute(hEddObject, dicCollection, "Message"));
                if (string.IsNullOrEmpty(sMessage))
                {
                    sMessage = (retValue == mEDD_STATUS.mEDDSTATUS_OK) ? Utilities.GetDictionaryString("msg_COMMAND_SUCCESS", hEddObject) : Utilities.GetErrorInfo(retValue);
                }
            }
            else
            {
                // Without exactly one command method nothing runs, retValue stays EDD_FAILED and
                // the message reports that the method was not found.
                sMessage = Utilities.GetDictionaryString("msg_COMMAND_ERROR_method_not_found", hEddObject);
            }

            // UserCanceled is never returned: a cancel reaching this line, for example when the
            // collection has no Result key, is reported as EDD_FAILED.
            return (retValue != mEDD_STATUS.mEDDSTATUS_UserCanceled) ? retValue : EDD_FAILED; // filter UserCanceled with generic failure
        }

        /// <summary>
        /// EDD-Method delegate
        /// </summary>
        private delegate mEDD_STATUS DLG_DoMethod(uint hEddObject, string sMethodName);

        /// <summary>
        /// EDD-Method call execution
        /// </summary>
        private static mEDD_STATUS DoMethod(uint hEddObject, string sMethodName)
        {
            // Casts the wrapper's raw return value to mEDD_STATUS; sMethodName is the meta object
            // name that ExecuteCommandMethod found.
            return (mEDD_STATUS)CEddOMApiWrapper.EDD_DoMethod(hEddObject, sMethodName);
        }
    }
}
