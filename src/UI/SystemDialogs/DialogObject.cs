/*
 * Wraps one EDD dialog object for the lifetime of a dialog. The constructor obtains a handle: the
 * fixed settings object for settings dialogs, otherwise a newly created object. It then binds the
 * catalog log path from DialogManager.DialogTypes as the component path and looks up the dialog's
 * menu meta object, which it wraps in an EDD item, and writes the parent handle to
 * var_ParentObject. Show builds a form from that item. Dispose releases the item and deletes the
 * EDD object, except the shared settings object. The type must already be in DialogTypes, because
 * its path is read by key.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.CatalogManagerWrapper;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.UI.ControlAdapter;
using Siemens.Automation.Pdm.UI.Factory;
using Siemens.Automation.Pdm.UI.Basics;

namespace Siemens.Automation.Pdm.UI.SystemDialogs
{
    /// <summary>
    /// Object representing a dialog
    /// </summary>
    public class DialogObject : IDisposable
    {
        #region Exports

        internal struct Exports
        {
            public const string PdmShowSystemDialog = "PdmShowSystemDialog";
        }

        #endregion Exports

        private const string TRACE_ModuleName = "DialogManager";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dialogTypeID">The dialog type ID.</param>
        /// <param name="hEddObjParent">The h EDD object parent.</param>
        /// <param name="wndOwner">The WND owner.</param>
        public DialogObject(string dialogTypeID, uint hEddObjParent, IWin32Window wndOwner)
        {
            m_Disposed = false;
            m_DialogType = dialogTypeID;
            m_hEddObjParent = hEddObjParent;
            m_WndOwner = wndOwner;
            m_hMetaDialog = IntPtr.Zero;
            m_hEddObjDialog = 0; //Set to default;
            CreateDialogObject(dialogTypeID);
        }

        /// <summary>
        /// Creates the dialog object.
        /// </summary>
        /// <param name="dialogTypeID">The dialog type ID.</param>
        /// <returns></returns>
        private int CreateDialogObject(string dialogTypeID)
        {
            mEDD_STATUS result = 0;

            // The constructor has just set the handle to 0, so this block always runs when called
            // from there.
            if(m_hEddObjDialog == 0)
            {
                // Every type name starting with this prefix maps to the same fixed handle, so all
                // such dialogs share one EDD object.
                if(dialogTypeID.StartsWith("pdm_SystemDialog_Settings"))
                {
                    // settings Dialog das einzige Objekt mit einer festen EddObj-Nummer
                    m_hEddObjDialog = Constants.SETTINGS_OBJECT;
                }
                else
                {
                    // The new object's handle is written into m_hEddObjDialog through the ref
                    // parameter.
                    result = (mEDD_STATUS)CEddOMApiWrapper.EDD_CreateObject(ref m_hEddObjDialog);
                }

                // The component path is set only when it differs from the catalog path. A shared
                // settings object that is already bound is therefore left untouched.
                if(Utilities.GetComponentPath(m_hEddObjDialog) != DialogManager.DialogTypes[dialogTypeID])
                {
                    // A failed EDD_CreateObject leaves result negative, so no component path is
                    // set.
                    if(result >= 0 && DialogManager.DialogTypes.ContainsKey(dialogTypeID))
                    {
                        result = (mEDD_STATUS)CEddOMApiWrapper.EDD_SetComponentPath(m_hEddObjDialog,
                          DialogManager.DialogTypes[dialogTypeID], mEDD_COMPFLAGS.EDD_COMPFLAG_ALL);
                    }
                }
            }

            // Result-Check 
            if(result < 0)
            {
                // The message shows the numeric status and the dialog type. Execution continues
                // after it, and the meta object search below still runs.
                MessageBoxService.GetInstance().ShowMessageBox(string.Format("{0}\nDialog cannot be opended. Check System EDD.", result),
                    m_DialogType, null, MessageBoxIcon.Error);

            }

            // Menus with the dialog purpose are preferred and view menus are the fallback; the
            // first name found is used. With no match, m_eddItemDialog stays null and Show returns
            // DialogResult.None.
            string[] metaObjectNames = Utilities.FindMetaObjectByPurpose(m_hEddObjDialog, EDDL_CLASSID.EDDL_CLASS_MENU, "PDM.System.Dialog");
            if(metaObjectNames.Length == 0)
            {
                metaObjectNames = Utilities.FindMetaObjectByPurpose(m_hEddObjDialog, EDDL_CLASSID.EDDL_CLASS_MENU, "PDM.System.View");
            }

            if(metaObjectNames.Length > 0)
            {
                IntPtr pMetaObject = Utilities.GetMetaObject(m_hEddObjDialog, metaObjectNames[0]);
                m_hMetaDialog = pMetaObject;
                m_eddItemDialog = EddItem.Create(m_hMetaDialog, m_hEddObjDialog);
                CEddOMApiWrapper.EDD_SetAttribute(m_hEddObjDialog, "var_ParentObject", m_hEddObjParent);
            }

            return (int)result;
        }

        /// <summary>
        /// Deletes the dialog object.
        /// </summary>
        /// <returns></returns>
        private int DeleteDialogObject()
        {
            mEDD_STATUS result = 0;
            m_eddItemDialog?.Dispose();
            // A handle of 0 means no object or one already deleted. The settings object is never
            // deleted because other dialogs share it.
            if(m_hEddObjDialog > 0 && m_hEddObjDialog != Constants.SETTINGS_OBJECT)
            {
                result = (mEDD_STATUS)CEddOMApiWrapper.EDD_DeleteObject(m_hEddObjDialog);
                // Resetting the handle to 0 stops a second delete of the same handle.
                m_hEddObjDialog = 0;
            }
            return (int)result;
        }

        /// <summary>
        /// Gets or sets the type of the dialog.
        /// </summary>
        /// <value>
        /// The type of the dialog.
        /// </value>
        public string DialogType
        {
            get { return m_DialogType; }
            set { m_DialogType = value; }
        }

        /// <summary>
        /// Attribute from the EDDL-Class Dialog-Object
        /// </summary>
        public uint EddObject
        {
            get { return m_hEddObjDialog; }
        }

        /// <summary>
        /// Shows this instance.
        /// </summary>
        /// <returns></returns>
        public DialogResult Show()
        {
            // Show Dialog
            DialogResult dialogResult = DialogResult.None;

            // No UI is shown when no menu item was found. If CreateForm returns null, the result
            // is Cancel; otherwise it is the form's own DialogResult.
            if(m_eddItemDialog != null)
            {
                // The progress dialog call with false comes before the form is created and the
                // call with true after.
                UIFactory.GetInstance().ShowProgressDialog(0, false);
                IFormAdapter eddUiDialog = UIFactory.GetInstance().CreateForm(m_eddItemDialog, m_WndOwner);
                dialogResult = eddUiDialog?.DialogResult ?? DialogResult.Cancel;
                UIFactory.GetInstance().ShowProgressDialog(0, true);
            }

            return dialogResult;
        }

        /// <summary>
        /// Gets the attribute.
        /// </summary>
        /// <param name="attrName">Name of the attribute.</param>
        /// <param name="attrValue">The attribute value.</param>
        /// <returns></returns>
        public int GetAttribute(string attrName, out object attrValue)
        {
            attrValue = null;
            // attrValue is set to null before the call and filled by the EDD API; the return value
            // is its status code.
            return CEddOMApiWrapper.EDD_GetAttribute(m_hEddObjDialog, attrName, ref attrValue);
        }

        /// <summary>
        /// Gets the attribute names.
        /// </summary>
        /// <param name="attrNames">The attribute names.</param>
        /// <returns></returns>
        public int GetAttributeNames(out List<string> attrNames)
        {
            return (int)Utilities.GetAttributeNames(EddObject, out attrNames);
        }

        /// <summary>
        /// Free the memory used
        /// </summary>
        public void Dispose()
        {
            // The flag turns a repeated Dispose into a no-op, so the EDD object is deleted at most
            // once.
            if(!m_Disposed)
            {
                m_Disposed = true;
                DeleteDialogObject();
            }
            GC.SuppressFinalize(this);
        }

        #region private Fields
        bool m_Disposed;
        string m_DialogType;
        uint m_hEddObjParent;
        IWin32Window m_WndOwner;
        uint m_hEddObjDialog;
        IntPtr m_hMetaDialog;
        IEddItem m_eddItemDialog;
        #endregion
    }
}
