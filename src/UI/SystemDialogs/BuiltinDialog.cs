/*
 * Handles the builtin calls of the EDD interpreter that need the user: CallbackBuiltinDialog pairs
 * the parallel name and value arrays into dictionaries, checks their counts, then switches on the
 * builtin name. Depending on the name it shows a message box, writes a message log entry, or fills
 * and shows an EDD dialog object, and it writes results back into the out parameters. The
 * interpreter status goes back through the ref value, not the return value. Static state is shared
 * between calls: the lazily built message log, the cyclic read delegate, and s_eddWorkingObject,
 * which display_dynamics sets and CallbackCreateObject reads while its create notification is
 * registered.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.EddBuiltinsWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.Common.EddAccess.VariableInfo;
using Siemens.Automation.Pdm.Common.UiCore.ActionItems;
using Siemens.Automation.Pdm.Interfaces.Forms;
using Siemens.Automation.Pdm.Interfaces.MessageLog;
using Siemens.Automation.Pdm.UI.Basics;
using Siemens.Automation.Pdm.UI.Basics.Forms;
using Siemens.Automation.Pdm.UI.ControlAdapter;
using Siemens.Automation.Pdm.UI.Factory;
using ResourceService = Siemens.Automation.Pdm.Common.EddAccess.ResourceService.ResourceService;

#endregion

namespace Siemens.Automation.Pdm.UI.SystemDialogs
{
    /// <summary>
    /// Everything that does the work is static, so instances only carry the disposal flag; the
    /// dialog logic runs without any object being created.
    /// </summary>
    public class BuiltinDialog : IDisposable
    {
  
        #region Constants

        private const string TRACE_ModuleName = "DialogManager";
        #endregion

        #region Fields

        /// <summary>
        /// Shared by every message builtin call; it stays null until the first PUT_MESSAGE,
        /// put_message or display_message call creates it, and that one instance is then reused.
        /// </summary>
        private static IMessageLogManager s_MessageLog;
        /// <summary>
        /// Lets Dispose act only on its first call; later calls find it true and do nothing.
        /// </summary>
        private bool m_Disposed;

        /// <summary>
        /// Workaround to prevent using a wrong object in the communication callback for builtin dialogs
        /// </summary>
        private static uint s_eddWorkingObject;
        #endregion

        #region Constructors
        static BuiltinDialog()
        {
            s_MessageLog = null;
        }

        public BuiltinDialog(String dialogTypeID, uint hEddObjParent, System.Windows.Forms.IWin32Window wndOwner)
        {
            m_Disposed = false;
        }
        #endregion

        #region Methods

        #region Public Methods

        #region Callbacks
        
        /// <summary>
        /// The display and display_dynamics branches set this to OnCommunicationDataNotify and pass
        /// it to AddStartCyclicRead. Because it lives in a static field, the delegate stays
        /// reachable after the branch that started the read has returned.
        /// </summary>
        private static CyclicReadDelegate s_CallBack;
        /// <summary>
        /// The notification target handed to the cyclic read jobs that the display and
        /// display_dynamics branches start.
        /// </summary>
        static void OnCommunicationDataNotify(uint hEDDObject, ulong jobID)
        {

        }

        /// <summary>
        /// Called by Siemens.Automation.Edd module
        /// </summary>
        /// <returns>
        /// 0 (EDD_INTERP_OK) if execution was successful, 
        /// -1 (EDD_INTERP_DIAG_ERR) to close dialog box with DialogResult.Cancel, 
        /// -2 (EDD_INTERP_MEERR) to close dialog box with DialogResult.Abort, 
        /// </returns>
        internal static int CallbackBuiltinDialog(uint hObject, string strIdentifier, bool bIsAbortMethod, 
            string strBuiltInName, bool bRequiresChangeStateCall, int iCountInParameters, string[] pInParameterNames, 
            object[] pInParameterValues, int iCountOutParameters, string[] pOutParameterNames, 
            ref object[] pOutParameterValues, ref object value)
        {

            // Receives the job handle of the display_dynamics cyclic read and is passed to
            // AddStopCyclicRead for that same job; the display branch uses its own jobStandardID
            // instead.
            ulong jobID = 0;
            // Starting at -1 means that when either count check below fails, no branch runs and
            // the caller gets -1 through value.
            int iRet = -1; // EDD_INTERP_DIAG_ERR ... close dialog box with DialogResult.Cancel

            // Each name is paired with the value at the same position, so each branch looks up its
            // arguments by name, for example inArgs["prompt"].
            var inArgs = Utilities.SplitArguments(pInParameterNames, pInParameterValues);
            var outArgs = Utilities.SplitArguments(pOutParameterNames, pOutParameterValues);
            // Inside an abort method only OK is offered, so the user cannot cancel. The
            // acknowledge, error, status and response-code branches use this button set; the other
            // branches choose their own buttons.
            var btnSet = bIsAbortMethod ? MessageBoxButtons.OK : MessageBoxButtons.OKCancel;


            // A count mismatch is only traced. No dialog is shown and the status stays -1.
            if (inArgs.Count != iCountInParameters)
            {
                TraceWrapper.TraceError("BuiltinDialogs.CallbackBuiltinDialog", "Invalid parameters (IN parameters");
            }
            else if (outArgs.Count != iCountOutParameters)
            {
                TraceWrapper.TraceError("BuiltinDialogs.CallbackBuiltinDialog", "Invalid parameters (OUT parameters");
            }
            else
            {
                // When the identifier does not resolve to an item, the title is empty. Every
                // branch below uses this title.
                var objIdent = EddItem.Create(strIdentifier, hObject);
                string strDialogTitle = (objIdent == null) ? String.Empty : objIdent.Label;
                var dlgResult = System.Windows.Forms.DialogResult.None;

                // Matching is exact and case-sensitive, so both spellings of a builtin are listed
                // as separate labels; a name such as "Delay" would reach the default branch.
                switch (strBuiltInName)
                {
                    #region Dialog boxes

                    // Every message is always written to the log. The log window is opened only
                    // when the "pdm_SuppressMessageLog" setting is not true.
                    case "PUT_MESSAGE":
                    case "put_message":
                    case "display_message":
                        {
                            object objValue = null;
                            CEddOMApiWrapper.EDD_GetSettingsAttribute("pdm_SuppressMessageLog", ref objValue);

                            // Lazy creation: the first message builtin builds the manager and
                            // later calls reuse it.
                            if (s_MessageLog == null)
                            {
                                s_MessageLog = UIFactory.GetInstance().CreateMessageLogManager();
                            }

                            // The entry gets the current time as its timestamp, the item label as
                            // its title and the prompt argument as its text, at Information level.
                            s_MessageLog.WriteLog(DateTime.Now, strDialogTitle, inArgs["prompt"].ToString(), MessageLevel.Information);

                            // Convert.ToBoolean turns a null setting into false, so when the
                            // setting is missing the window is shown.
                            if (Convert.ToBoolean(objValue) == false)
                            {
                                s_MessageLog.ShowMessageWindow(null);
                            }
                            iRet = 0;   // EDD_INTERP_OK
                        }
                        break;

                    // The empty system dialog object is created only to look up dictionary texts
                    // in its EDD context. It is deleted once the box has closed. The user's answer
                    // is ignored and the status is 0.
                    case "abort":
                        {
                            var _manager = DialogManager.GetInstance();
                            var _dialog = _manager.CreateDialogObject("pdm_SystemDialog_Empty");
                            // Joins the two dictionary texts with one space between them, as in
                            // "<note text> <aborted text>".
                            string strMsg = String.Format("{0} {1}",
                                Utilities.GetDictionaryString("msg_NOTE", _dialog.EddObject),
                                Utilities.GetDictionaryString("msg_METHOD_ABORTED", _dialog.EddObject));

                            dlgResult = MessageBoxService.GetInstance().ShowMessageBox(
                                strMsg, strDialogTitle, hObject, MessageBoxIcon.Warning);
                            iRet = 0;   // EDD_INTERP_OK
                            _manager.DeleteDialogObject(_dialog);
                        }
                        break;

                    // OK gives 0 and Cancel gives -2. Any other result leaves the initial -1. When
                    // btnSet is only OK, Cancel can come only from closing the box.
                    case "ACKNOWLEDGE":
                    case "acknowledge":
                    case "get_acknowledgement":
                        dlgResult = MessageBoxService.GetInstance().ShowMessageBox(inArgs["prompt"].ToString(),
                            strDialogTitle, hObject, MessageBoxIcon.Information, btnSet);

                        if (dlgResult == System.Windows.Forms.DialogResult.OK)
                        {
                            iRet = 0;   // EDD_INTERP_OK
                        }
                        else if (dlgResult == System.Windows.Forms.DialogResult.Cancel)
                        {
                            iRet = -2;  // EDD_INTERP_MEERR ... close dialog box with DialogResult.Abort
                        }
                        break;

                    // Writes the prompt, the title and the number of ids into variables of
                    // hObject. It fills each child of list_PDM_VarsToDisplay with a variable name,
                    // then shows DIALOG__display modally while those variables are read
                    // cyclically. The status is 0 whatever the user does.
                    case "display":
                        {
                            var    objVarIDs = new VariableInfoContainer();
                            ulong jobStandardID = 0;
                            int    iCount = 0;
                            
                            s_CallBack = OnCommunicationDataNotify;
                            
                            CEddOMApiWrapper.EDD_SetAttribute(hObject, "var_PDM_Prompt", inArgs["prompt"].ToString());
                            CEddOMApiWrapper.EDD_SetAttribute(hObject, "var_PDM_DialogTitle", strDialogTitle);

                            // The ids are handles of EDD variables; each one is turned into a name
                            // through GetObjectName.
                            int[] iVarIds = (int[])inArgs["ids"];

                            CEddOMApiWrapper.EDD_SetAttribute(hObject, "var_PDM_VarToDisplayCollection", iVarIds.Length);

                            var objListColl = EddItem.Create("list_PDM_VarsToDisplay", hObject);
                            IntPtr hRoot = EddManager.GetMetaRoot(hObject);

                            // Children are matched to ids by position through iCount: the first
                            // child gets the name of iVarIds[0], the second the name of
                            // iVarIds[1], and so on.
                            foreach (IEddItem child in objListColl.ChildList)
                            {
                                // set variables to display to dialog
                                IntPtr pObject = Siemens.Automation.Edd.Base.EddlApiWrapper.CEddlApiWrapper.EDDL_GetObject(hRoot, child.Name, hObject);
                                // return var identifier            
                                string strIdent = EddManager.GetObjectName((IntPtr)iVarIds[iCount], hObject);
                                
                                // The default value of each list entry becomes the identifier
                                // string, so the entry refers to the variable to be shown.
                                Siemens.Automation.Edd.Base.EddlApiWrapper.CEddlApiWrapper.EDDL_SetAttrValue(pObject, global::EDDL_ATTRID._DEFAULT_VALUE, strIdent, hObject);

                                // Collects the same identifiers for the cyclic read, so exactly
                                // the variables named in the list are read.
                                objVarIDs.AddIdentifier(hObject, strIdent);
                                iCount++;
                            }
                        
                            // Reading starts before the modal form opens and stops only after it
                            // closes, so the values keep refreshing for as long as the dialog is
                            // visible. Owner id 0 marks these jobs.
                            using (IEddItem objDialog = EddItem.Create("DIALOG__display", hObject))
                            {
                                // Start reading
                                var owner = new OwnerInfo(OwnerType.EddDialog, 0);
                                var iStartReadHandler = StartReadHandler.GetInstance();
                                iStartReadHandler.AddStartCyclicRead(hObject, objVarIDs, owner, s_CallBack, 1, ref jobStandardID);

                                // CreateForm with FormType.Modal blocks until the form closes;
                                // only its DialogResult is kept.
                                dlgResult = UIFactory.GetInstance().CreateForm(objDialog, null, FormType.Modal).DialogResult;

                                iStartReadHandler.AddStopCyclicRead(hObject, owner, jobStandardID);
                            }

                            // The list item is created outside the using block, so it is released
                            // here by hand.
                            objListColl.Dispose();
                            iRet = 0;   // EDD_INTERP_OK
                        }
                        break;
                    
                    // Each semicolon in the prompt becomes a line break; for example "Bit0
                    // set;Bit2 set" is shown as two lines. The status is always 0.
                    case "display_bitenum":
                        {
                            string strText = inArgs["prompt"].ToString();
                            strText = strText.Replace(";", "\n");

                            dlgResult = MessageBoxService.GetInstance().ShowMessageBox(strText, 
                                strDialogTitle, hObject, MessageBoxIcon.Information);

                            iRet = 0;   // EDD_INTERP_OK
                        }
                        break;

                    // The text comes from the "error" argument. OK gives 0; any other result,
                    // including a closed box, gives -2.
                    case "display_builtin_error":
                    case "display_comm_error":
                        {
                            dlgResult = MessageBoxService.GetInstance().ShowMessageBox(inArgs["error"].ToString(),
                                strDialogTitle, hObject, MessageBoxIcon.Warning, btnSet);

                            if (dlgResult == System.Windows.Forms.DialogResult.OK)
                            {
                                iRet = 0;   // EDD_INTERP_OK
                            }
                            else
                            {
                                iRet = -2;  // EDD_INTERP_MEERR ... close dialog box with DialogResult.Abort
                            }
                        }
                        break;

                    // Unlike the lowercase display, this shows only the prompt with an OK button,
                    // whatever the abort flag, and always returns 0.
                    case "DISPLAY":
                        dlgResult = MessageBoxService.GetInstance().ShowMessageBox(inArgs["prompt"].ToString(),
                            strDialogTitle, hObject, MessageBoxIcon.Information, MessageBoxButtons.OK);

                        iRet = 0;   // EDD_INTERP_OK
                        break;

                    // Everything here runs inside a transaction that is opened on hObject. Names
                    // are resolved, reads run and the prompt is built against dynamicsView. The
                    // transaction is committed only after the dialog, the jobs and the listeners
                    // are gone, so it outlives everything that uses it.
                    case "display_dynamics":
                        {
                            uint dynamicsView = 0;
                            CEddOMApiWrapper.EDD_StartTransaction(hObject, ref dynamicsView);
                            var objVarIds = new VariableInfoContainer();

                            s_CallBack = OnCommunicationDataNotify;

                            var dialogManager = DialogManager.GetInstance();
                            var dlgObject = dialogManager.CreateDialogObject("pdm_BuiltinDialog__display_dynamics");

                            // Must be set before the create notification is registered below, so
                            // that CallbackCreateObject can match objects created from now on
                            // against this dialog's object.
                            s_eddWorkingObject = dlgObject.EddObject;

                            CEddOMApiWrapper.EDD_SetAttribute(dlgObject.EddObject,
                                "var_DialogTitle", strDialogTitle);
                            CEddOMApiWrapper.EDD_SetAttribute(dlgObject.EddObject,
                                "var_ContextAbortMethod", bIsAbortMethod);
                            
                            var oType = mEDD_OBJECTTYPE.EDD_OBJECT_UNDEFINED;
                            CEddOMApiWrapper.EDD_GetObjectType(dynamicsView, ref oType);
                            // Stays registered only until the cleanup further down unregisters it,
                            // which limits matching to this dialog's lifetime.
                            CEddOMApiWrapper.EDD_RegisterCreateObjectNotify(CallbackCreateObject);
                            var list = new List<uint>();
                            var root = EddManager.GetMetaRoot(dynamicsView);
                            int[] iVarIds = (int[])inArgs["ids"];
                            // Optional per-variable owning objects that run parallel to the ids.
                            uint[] objectIds = (uint[])inArgs["objects"];
                            object[] variables = null;
                            object[] varObjs = null;
                            if (null != iVarIds)
                            {
                                bool bObjSet = false;
                                variables = new object[iVarIds.Length];
                                varObjs = new object[iVarIds.Length];
                                if (null != objectIds)
                                {
                                    // The objects array is used only when its length equals the
                                    // number of ids. For example, with 3 ids and 2 objects all
                                    // three variables are resolved against dynamicsView.
                                    if (objectIds.Length == iVarIds.Length)
                                        bObjSet = true;
                                }
                                for (uint i = 0; i < iVarIds.Length; i++)
                                {
                                    IntPtr pObject = (IntPtr)iVarIds[i];
                                    // Each variable's object is either its own entry in objects or
                                    // the transaction view.
                                    uint uiObjectInfo = bObjSet? objectIds[i]: dynamicsView;
                                    string sStringId = EddManager.GetObjectName(pObject, uiObjectInfo);
                                    objVarIds.AddIdentifier(uiObjectInfo, sStringId);
                                    variables[i] = iVarIds[i];
                                    varObjs[i] = uiObjectInfo;
                                    // Keeps each object once. Ids on objects A, A, B give the list
                                    // [A, B], so listeners are later created per distinct object.
                                    if (!list.Contains(uiObjectInfo))
                                        list.Add(uiObjectInfo);
                                }

                            }
                            else
                            {
                                // Without ids, empty arrays are handed on, the object list stays
                                // empty and no listener is created.
                                variables = new object[0];
                                varObjs = new object[0];
                            }

                            #region modify prompt of background window
                            // modify prompt of background window
                            var builtinPromptNew = string.Empty;
                            var builtinPromptOrg = inArgs["prompt"].ToString();
                            // Builds the shown prompt from the template and the variable and
                            // object arrays. The template is passed by ref, and whatever it holds
                            // after the call becomes PromptTemplate for the listeners below.
                            CBuiltinWrapper.EDDB_MakePromptFromParams(dynamicsView, ref builtinPromptNew, ref builtinPromptOrg, variables, varObjs);
                            CEddOMApiWrapper.EDD_SetAttribute(dlgObject.EddObject, "Builtin_prompt", builtinPromptNew);
                            #endregion

                            // These static listener settings are shared by every listener and are
                            // set before any listener is created. DialogEddObject starts at 0 and
                            // is filled in by CallbackCreateObject once the matching dialog object
                            // appears.
                            DisplayDynamicsDataListener.BuiltinCallbackEddObject = dynamicsView;
                            DisplayDynamicsDataListener.DialogEddObject = 0;
                            DisplayDynamicsDataListener.PromptTemplate = builtinPromptOrg;
                            DisplayDynamicsDataListener.VarIDs = variables;
                            DisplayDynamicsDataListener.OmObjs = varObjs;

                            // One listener per identifier on each distinct object; for example two
                            // identifiers on A and one on B give three listeners.
                            var listenerList = new List<DisplayDynamicsDataListener>();

                            foreach (var oEO in list)
                            {
                                var eddItem = objVarIds.GetVariableInfo(oEO);

                                if (eddItem != null && eddItem.Identifiers != null)
                                {
                                    foreach (string s in eddItem.Identifiers)
                                    {
                                        listenerList.Add(new DisplayDynamicsDataListener(eddItem.EddObject, s));
                                    }
                                }
                            }

                            // Owner id ulong.MaxValue tells these jobs apart from the display
                            // branch's owner 0, and the same owner is later used to wait for all
                            // its jobs to close.
                            var ownerInfo = new OwnerInfo(OwnerType.EddDialog, ulong.MaxValue);
                            var iStartReadHandler = StartReadHandler.GetInstance();
                            iStartReadHandler.AddStartCyclicRead(dynamicsView, objVarIds, ownerInfo, s_CallBack, 1, ref jobID);

                            // Show blocks until the dialog closes; the reading stops right after.
                            dlgResult = dlgObject.Show();

                            iStartReadHandler.AddStopCyclicRead(dynamicsView, ownerInfo, jobID);

                            var mainWnd = Basics.MainWindowAccess.MainWindowAccess.MainWindowControl;

                            // Polls every 50 ms until the transaction object no longer has pending
                            // online jobs. Messages are pumped only when the main window exists
                            // and no Invoke is required, meaning this thread owns it, so the UI
                            // keeps working while it waits.
                            while (iStartReadHandler.PrepareDeleteObject(dynamicsView))
                            {
                                System.Threading.Thread.Sleep(50);
                                if ((null != mainWnd) && (false == mainWnd.InvokeRequired))
                                {
                                    System.Windows.Forms.Application.DoEvents();
                                }
                                TraceWrapper.TraceDetail("BuiltinDialogs.CallbackBuiltinDialog", "display_dynamics: Waiting for closing all OnlineJobs on TransactionObject {0}", dynamicsView);
                            }
                            // A second wait of the same kind, this time until every job of this
                            // owner reports closed; only then are the listeners released.
                            while (!iStartReadHandler.AllFormJobsClosed(ownerInfo))
                            {
                                System.Threading.Thread.Sleep(50);
                                if ((null != mainWnd) && (false == mainWnd.InvokeRequired))
                                {
                                    System.Windows.Forms.Application.DoEvents();
                                }
                                TraceWrapper.TraceDetail("BuiltinDialogs.CallbackBuiltinDialog", "display_dynamics: Waiting for closing all OnlineJobs");
                            }
                            //cleanup
                            DisplayDynamicsDataListener.VarIDs = null;

                            // Listeners are released only after all reads have ended.
                            foreach (var listener in listenerList)
                            {
                                listener.Dispose();
                            }
                            listenerList.Clear();

                            // Teardown order: stop create notifications, delete the dialog object,
                            // then commit the transaction last.
                            CEddOMApiWrapper.EDD_UnregisterCreateObjectNotify(CallbackCreateObject);
                            dialogManager.DeleteDialogObject(dlgObject);
                            CEddOMApiWrapper.EDD_CommitTransaction(dynamicsView);

                            // OK gives 0; any other result gives -2.
                            if (dlgResult == DialogResult.OK)
                            {
                                iRet = 0;
                            }
                            else
                            {
                                iRet = -2;   // EDD_INTERP_MEERR ... close dialog box with DialogResult.Abort
                            }
                        }
                        break;

                    // The four status builtins share one path: the prompt is shown with btnSet, OK
                    // gives 0 and anything else gives -2.
                    case "display_comm_status":
                    case "display_device_status":
                    case "display_response_status":
                    case "display_xmtr_status":
                        dlgResult = MessageBoxService.GetInstance().ShowMessageBox(inArgs["prompt"].ToString(),
                            strDialogTitle, hObject, MessageBoxIcon.Information, btnSet);

                        if (dlgResult == System.Windows.Forms.DialogResult.OK)
                        {
                            iRet = 0;   // EDD_INTERP_OK
                        }
                        else
                        {
                            iRet = -2;   // EDD_INTERP_MEERR ... close dialog box with DialogResult.Abort
                        }
                        break;

                    // Same as the status path, except that the shown text is the "code" argument.
                    case "display_response_code":
                        dlgResult = MessageBoxService.GetInstance().ShowMessageBox(inArgs["code"].ToString(),
                            strDialogTitle, hObject, MessageBoxIcon.Information, btnSet);

                        if (dlgResult == System.Windows.Forms.DialogResult.OK)
                        {
                            iRet = 0;   // EDD_INTERP_OK
                        }
                        else
                        {
                            iRet = -2;   // EDD_INTERP_MEERR ... close dialog box with DialogResult.Abort
                        }
                        break;

                    // The delay is parsed from the string form of delay_time, so 5 and "5" both
                    // give 5, and a non-numeric text makes Convert.ToInt32 throw. Only Cancel
                    // gives -2; every other result, including None, gives 0.
                    case "DELAY":
                    case "delay":
                        {
                            var _manager = DialogManager.GetInstance();
                            var _dialog = _manager.CreateDialogObject(
                                "pdm_BuiltinDialog__DELAY");

                            var delay = Convert.ToInt32(inArgs["delay_time"].ToString());
                            CEddOMApiWrapper.EDD_SetAttribute(_dialog.EddObject, "var_DelayVariable", delay);
                            CEddOMApiWrapper.EDD_SetAttribute(_dialog.EddObject, "var_Prompt", inArgs["prompt"].ToString());
                            CEddOMApiWrapper.EDD_SetAttribute(_dialog.EddObject, "var_DialogTitle", strDialogTitle);
                            CEddOMApiWrapper.EDD_SetAttribute(_dialog.EddObject, "var_ContextAbortMethod", bIsAbortMethod);
                            dlgResult = _dialog.Show();

                            if (dlgResult == System.Windows.Forms.DialogResult.Cancel)
                            {
                                iRet = -2;
                            }
                            else
                            {
                                iRet = 0;   // EDD_INTERP_OK
                            }
                            _manager.DeleteDialogObject(_dialog);
                        }
                        break;

                    // Like DELAY but reads "duration" and passes no abort flag. The status is 0
                    // whatever Show returns.
                    case "delayfor":
                        {
                            var _manager = DialogManager.GetInstance();
                            var _dialog = _manager.CreateDialogObject(
                                "pdm_BuiltinDialog__delayfor");

                            var delay = Convert.ToInt32(inArgs["duration"].ToString());
                            CEddOMApiWrapper.EDD_SetAttribute(_dialog.EddObject, "var_DelayVariable", delay);
                            CEddOMApiWrapper.EDD_SetAttribute(_dialog.EddObject, "var_Prompt", inArgs["prompt"].ToString());
                            CEddOMApiWrapper.EDD_SetAttribute(_dialog.EddObject, "var_DialogTitle", strDialogTitle);
                            dlgResult = _dialog.Show();

                            _manager.DeleteDialogObject(_dialog);
                            iRet = 0;   // EDD_INTERP_OK
                        }
                        break;

                    // Shows a modal edit form for one device variable. On OK the entered value is
                    // written back to the device variable.
                    case "edit_device_value":
                    case "GET_DEV_VAR_VALUE":
                    case "get_dev_var_value":
                        {
                            string sIdent = string.Empty;
                            // edit_device_value passes its variable as an int array whose first
                            // entry is a handle that is turned into a name; the other two names
                            // pass the identifier string directly in device_var.
                            if (String.Compare(strBuiltInName, "edit_device_value") == 0)
                            {
                                sIdent = Siemens.Automation.Edd.Base.EddlApiWrapper.CEddlApiWrapper.EDDL_GetObjectName((IntPtr)((int[])inArgs["var"])[0]);
                            }
                            else
                            {
                                sIdent = inArgs["device_var"].ToString();
                            }

                            uint hView = hObject;
                            string sVarName = "var_PDM_OldValue";
                            IntPtr hRoot = EddManager.GetMetaRoot(hView);
                            // The identifier is written into the default value of var_PDM_OldValue
                            // before method_PDM_AddItem runs.
                            Siemens.Automation.Edd.Base.EddlApiWrapper.CEddlApiWrapper.EDDL_SetAttrValue(Siemens.Automation.Edd.Base.EddlApiWrapper.CEddlApiWrapper.EDDL_GetObject(hRoot, sVarName, hView), global::EDDL_ATTRID._DEFAULT_VALUE, sIdent, hView);

                            using (IEddItem oAddMethod = EddItem.Create("method_PDM_AddItem", hView)) // identifier 
                            {
                                oAddMethod.DoMethod();
                            }

                            // setzen HANDLING des Var
                            object oEditVar = null;
                            // var_PDM_EditVariable holds the name of the variable to edit. That
                            // variable gets input and edit flags and read/write handling so the
                            // form can change it.
                            CEddOMApiWrapper.EDD_GetAttribute(hView, "var_PDM_EditVariable", ref oEditVar);
                            IntPtr hVar = Siemens.Automation.Edd.Base.EddlApiWrapper.CEddlApiWrapper.EDDL_GetObject(hRoot, oEditVar.ToString(), hView);
                            Siemens.Automation.Edd.Base.EddlApiWrapper.CEddlApiWrapper.EDDL_SetAttrValue(hVar, global::EDDL_ATTRID._FLAGS, global::EDDL_CLASS.d_IN | global::EDDL_CLASS.d_EDIT, hView);
                            Siemens.Automation.Edd.Base.EddlApiWrapper.CEddlApiWrapper.EDDL_SetAttrValue(hVar, global::EDDL_ATTRID._HANDLING, global::EDDL_HANDLING.r_RDWR, hView);

                            // alten Wert holen
                            object oOldValue = null;
                            CEddOMApiWrapper.EDD_GetAttribute(hView, sIdent, ref oOldValue);

                            // alten Wert anzeigen
                            CEddOMApiWrapper.EDD_SetAttribute(hView, oEditVar.ToString(), oOldValue);

                            // prompt setzen
                            CEddOMApiWrapper.EDD_SetAttribute(hView, "var_PDM_Prompt", inArgs["prompt"].ToString());
                            // hView is the same handle as hObject, so the prompt and the title end
                            // up on the same object.
                            CEddOMApiWrapper.EDD_SetAttribute(hObject, "var_PDM_DialogTitle", strDialogTitle);

                            // dialog anzeigen
                            var objDisplayForm = EddItem.Create("DIALOG__GET_DEV_VAR_VALUE", hObject);
                            // OK is always at index 0, and Cancel is added only outside abort
                            // methods. The result is judged by dialogButtons[0].Selected, not by a
                            // DialogResult.
                            var dialogButtons = new List<IFormButton>()
                            {
                                new FormButton() {ActionResult = ActionResult.Ok, Text = ResourceService.GetInstance().GetSystemDictionaryString("pdm_button_ok")},
                            };
                            if (!bIsAbortMethod)
                            {
                                dialogButtons.Add(new FormButton() { ActionResult = ActionResult.Cancel, Text = ResourceService.GetInstance().GetSystemDictionaryString("pdm_button_cancel") });
                            }
                            UIFactory.GetInstance().CreateForm(objDisplayForm, dialogButtons, FormType.Modal);

                            if (dialogButtons[0].Selected)
                            {
                                object newValue = null;
                                // The entered value is read from the edit variable and written to
                                // the device variable through EDD_SetAttributeEditDeviceValue. Any
                                // button other than OK leaves the device value alone and gives -2.
                                CEddOMApiWrapper.EDD_GetAttributeBasicPersistent(hView, oEditVar.ToString(), ref newValue);

                                object oDisplayObject = null;
                                CEddOMApiWrapper.EDD_GetAttributeEdit(hView, sIdent, ref oDisplayObject);

                                CEddOMApiWrapper.EDD_SetAttributeEditDeviceValue(hView, sIdent, newValue);
                                iRet = 0; // EDD_INTERP_OK
                            }
                            else
                            {
                                iRet = -2; //EDD_INTERP_MEERR
                            }

                            // The form item is released before method_PDM_DeleteItem runs, which
                            // reverses the AddItem step above.
                            objDisplayForm.Dispose();

                            // free dialog
                            using (IEddItem oDeleteMethod = EddItem.Create("method_PDM_DeleteItem", hView)) // identifier 
                            {
                                oDeleteMethod.DoMethod();
                            }
                        }
                        break;

                    case "GET_LOCAL_VAR_VALUE":
                    case "get_local_var_value":
                        {

                            var edit = inArgs["local_var"];

                            string strVar = string.Empty;
                            int iType = 0;

                            // The runtime type of the current value picks the typed edit variable
                            // and the type code. For example an Int32 value of 7 uses
                            // var_EditValue_integer32 with VT_INTEGER32, while a type with no
                            // case, such as Int16, falls back to the ASCII variable and is traced
                            // as a warning.
                            switch (Type.GetTypeCode(edit.GetType()))
                            {
                                case TypeCode.String:
                                    strVar = "var_EditValue_ascii";
                                    iType = (int)VT_TYPES.VT_ASCII;
                                    break;

                                case TypeCode.Int32:
                                    strVar = "var_EditValue_integer32";
                                    iType = (int)VT_TYPES.VT_INTEGER32;
                                    break;

                                case TypeCode.UInt32:
                                    strVar = "var_EditValue_unsigned_integer32";
                                    iType = (int)VT_TYPES.VT_UNSIGNED_INTEGER32;
                                    break;

                                case TypeCode.Double:
                                    strVar = "var_EditValue_double";
                                    iType = (int)VT_TYPES.VT_DOUBLE;
                                    break;

                                case TypeCode.Boolean:
                                    strVar = "var_EditValue_boolean";
                                    iType = (int)VT_TYPES.VT_BOOLEAN;
                                    break;

                                case TypeCode.Single:
                                    strVar = "var_EditValue_float";
                                    iType = (int)VT_TYPES.VT_FLOAT;
                                    break;

                                case TypeCode.Int64:
                                    strVar = "var_EditValue_integer64";
                                    iType = (int)VT_TYPES.VT_INTEGER64;
                                    break;

                                case TypeCode.UInt64:
                                    strVar = "var_EditValue_unsigned_integer64";
                                    iType = (int)VT_TYPES.VT_UNSIGNED_INTEGER64;
                                    break;

                                case TypeCode.SByte:
                                    strVar = "var_EditValue_integer8";
                                    iType = (int)VT_TYPES.VT_INTEGER8;
                                    break;

                                case TypeCode.Byte:
                                    strVar = "var_EditValue_unsigned_integer8";
                                    iType = (int)VT_TYPES.VT_UNSIGNED_INTEGER8;
                                    break;
                                default:
                                    strVar = "var_EditValue_ascii";
                                    iType = (int)VT_TYPES.VT_ASCII;
                                    TraceWrapper.TraceWarning("BuiltinDialogs.CallbackBuiltinDialog", "GUI-Builtin get_local_var_value: data type not recognized (default: string)");
                                    break;
                            }

                            // dialog anzeigen
                            var _manager = DialogManager.GetInstance();
                            var _dialog = _manager.CreateDialogObject("pdm_BuiltinDialog__GET_LOCAL_VAR_VALUE");

                            CEddOMApiWrapper.EDD_SetAttribute(_dialog.EddObject, "var_Type", iType);
                            CEddOMApiWrapper.EDD_SetAttribute(_dialog.EddObject, "var_ContextAbortMethod", bIsAbortMethod);
                            CEddOMApiWrapper.EDD_SetAttribute(_dialog.EddObject, "var_Prompt", inArgs["prompt"].ToString());
                            // The value is written into the typed variable, and its string form
                            // into var_OldValue.
                            CEddOMApiWrapper.EDD_SetAttribute(_dialog.EddObject, strVar, edit);
                            CEddOMApiWrapper.EDD_SetAttribute(_dialog.EddObject, "var_OldValue", edit.ToString());
                            CEddOMApiWrapper.EDD_SetAttribute(_dialog.EddObject, "var_DialogTitle", strDialogTitle);

                            dlgResult = _dialog.Show();

                            if (dlgResult == System.Windows.Forms.DialogResult.OK)
                            {
                                object newValue = null;
                                CEddOMApiWrapper.EDD_GetAttribute(_dialog.EddObject, strVar, ref newValue);
                                // Out parameter 0 gets the new value read back from the same typed
                                // variable. On any result other than OK it is left unchanged and
                                // the status is -2.
                                pOutParameterValues[0] = newValue;
                                iRet = 0;   // EDD_INTERP_OK
                            }
                            else
                            {
                                iRet = -2;   // EDD_INTERP_MEERR ... close dialog box with DialogResult.Abort
                            }
                            _manager.DeleteDialogObject(_dialog);
                        }
                        break;
                    // var_List holds the zero-based index the user chose. For select_from_menu,
                    // index 2 is written to out parameter 0 as 3 and the status becomes 0. For the
                    // list variants, the index itself becomes the status value, for example 2, and
                    // no out parameter is written. Any result other than OK gives -1.
                    case "select_from_menu":
                    case "SELECT_FROM_LIST":
                    case "select_from_list":
                        {
                            var edit = inArgs["option_list"];
                            string strPrompt = inArgs["prompt"].ToString();

                            // dialog anzeigen
                            var _manager = DialogManager.GetInstance();
                            var dlgObject = _manager.CreateDialogObject("pdm_BuiltinDialog__SELECT_FROM_LIST");

                            CEddOMApiWrapper.EDD_SetAttribute(dlgObject.EddObject, "var_OptionList", edit);
                            CEddOMApiWrapper.EDD_SetAttribute(dlgObject.EddObject, "var_Prompt", strPrompt);
                            CEddOMApiWrapper.EDD_SetAttribute(dlgObject.EddObject, "var_DialogTitle", strDialogTitle);
                            CEddOMApiWrapper.EDD_SetAttribute(dlgObject.EddObject, "var_ContextAbortMethod", bIsAbortMethod);
                            dlgResult = dlgObject.Show();

                            if (dlgResult == System.Windows.Forms.DialogResult.OK)
                            {
                                object nSelected = null;
                                CEddOMApiWrapper.EDD_GetAttribute(dlgObject.EddObject, "var_List", ref nSelected);
                                iRet = Convert.ToInt32(nSelected);
                                if (String.Compare(strBuiltInName, "select_from_menu") == 0)
                                {
                                    pOutParameterValues[0] = (iRet + 1);
                                    iRet = 0;   // EDD_INTERP_OK
                                }
                            }
                            else
                            {
                                iRet = -1;   // EDD_INTERP_DIAG_ERR ... close dialog box with DialogResult.Cancel
                            }
                            _manager.DeleteDialogObject(dlgObject);
                        }
                        break;

                    // The menu handle comes from the "menu" argument as a 64-bit number. The
                    // option text is split at semicolons, so "A;B;C" becomes three OK buttons. The
                    // flag passed to CreateForm is the negation of bIsAbortMethod.
                    case "MenuDisplay":
                        {
                            var menu = EddItem.Create((IntPtr)Convert.ToInt64(inArgs["menu"]), hObject);
                            string lstString = inArgs["option_list"].ToString();
                            var omObj = ((IEddItemBase)menu).EddOmObject;
                            var menuList = new List<IFormButton>();
                            var menuArr = lstString.Split(new char[] { ';' });
                            for (int i = 0; i < menuArr.Length; i++)
                            {
                                String option = menuArr[i];
                                menuList.Add(new FormButton() { ActionResult = ActionResult.Ok, Text = option});
                            }

                            dlgResult = UIFactory.GetInstance().CreateForm(menu, menuList, !bIsAbortMethod, FormType.MenuForm).DialogResult;

                            if (dlgResult == System.Windows.Forms.DialogResult.OK)
                            {
                                // Out parameter 0 gets the zero-based position of the first
                                // selected button, so choosing "B" from "A;B;C" gives 1. If no
                                // button is marked selected, it gets -1 while the status is still
                                // 0.
                                int selectedIndex = -1;
                                foreach (IFormButton iButton in menuList)
                                {
                                    if (iButton.Selected)
                                    {
                                        selectedIndex = menuList.IndexOf(iButton);
                                        break;
                                    }
                                }
                                pOutParameterValues[0] = selectedIndex;
                                iRet = 0;
                            }
                            else
                            {
                                iRet = -1;
                            }
                            menu.Dispose();
                        }
                        break;
                    #endregion

                    #region Not defined Dialog boxes

                    // An unknown builtin name shows a Stop box listing every in and out parameter
                    // as name = value. Out values that are null appear as "???". The status is 0,
                    // so the method goes on.
                    default:
                        var sb = new StringBuilder("BuiltinDialog not yet implemented\n");
                        sb.AppendFormat("\n--- IN Params ({0}):", inArgs.Count);
                        foreach (var keyVal in inArgs)
                        {
                            sb.AppendFormat("\n    {0} = {1}", keyVal.Key, keyVal.Value.ToString());
                        }
                        sb.AppendFormat("\n\n--- OUT Params ({0}):", outArgs.Count);
                        foreach (var keyVal in outArgs)
                        {
                            sb.AppendFormat("\n    {0} = {1}", keyVal.Key, keyVal.Value == null ? "???" : keyVal.Value.ToString() );
                        }
                        
                        dlgResult = MessageBoxService.GetInstance().ShowMessageBox(sb.ToString(), 
                            String.Format("{0} - {1}",strDialogTitle, strBuiltInName), 
                            hObject, MessageBoxIcon.Stop);

                        iRet = 0;   // EDD_INTERP_OK
                        break;
                    #endregion
                }
            }

            // The interpreter status travels in value: 0 for OK, -1 for a dialog error, -2 for an
            // abort. The method itself returns 0 on every path that reaches this point.
            value = iRet;

            return 0;
        }
  
        /// <summary>
        /// Registered only while a display_dynamics dialog is open. It looks at each newly created
        /// transaction object and records it in DisplayDynamicsDataListener.DialogEddObject when
        /// its counterpart is the dialog's object stored in s_eddWorkingObject.
        /// </summary>
        static void CallbackCreateObject(uint hEddObject)
        {
            // if initial transaction object knows about this object, add it to the list
            if (Utilities.IsTransactionObject(hEddObject))
            {
                uint hObject = 0;
                var type = mEDD_OBJECTTYPE.EDD_OBJECT_UNDEFINED;
                CEddOMApiWrapper.EDD_GetObjectType(hEddObject, ref type);
                // Online objects are mapped to their online counterpart and all others to their
                // offline counterpart, and that counterpart is compared with s_eddWorkingObject.
                if ((type & mEDD_OBJECTTYPE.EDD_ONLINE_OBJECT) > 0)
                {
                    CEddOMApiWrapper.EDD_GetOnlineObject(hEddObject, ref hObject);
                }
                else
                {
                    CEddOMApiWrapper.EDD_GetOfflineObject(hEddObject, ref hObject);
                }

                // Only an exact handle match is recorded; every other created object is ignored. A
                // later match overwrites an earlier one.
                if (s_eddWorkingObject == hObject)
                    DisplayDynamicsDataListener.DialogEddObject = hEddObject;
            }
        }
        #endregion

        #region IDisposable Methods

        /// <summary>
        /// Only flips the flag on the first call; GC.SuppressFinalize is then called once, and
        /// repeated Dispose calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (!this.m_Disposed)
            {
                this.m_Disposed = true;
                GC.SuppressFinalize(this);
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
