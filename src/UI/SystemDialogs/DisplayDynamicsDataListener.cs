using System;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Edd.Base.EddBuiltinsWrapper;

namespace Siemens.Automation.Pdm.UI.SystemDialogs
{
    /// <summary>
    /// Listener Class to update Edit Element of Custom Dialog
    /// </summary>
    internal class DisplayDynamicsDataListener
    {
        /// <summary>
        /// Eddl Object of DialogTransaction
        /// </summary>
        static uint s_DialogTransactionEddObject = 0;

        /// <summary>
        /// Eddl Object of Builtin Callback
        /// </summary>
        static uint s_BuiltinCallbackEddObject = 0;

        /// <summary>
        /// Promt of Dialog
        /// </summary>
        static string s_promptTemplate = null;

        /// <summary>
        /// OM ids of Dialog
        /// </summary>
        static object[] s_varIds = null;

        /// <summary>
        /// OM Objects of Dialog
        /// </summary>
        static object[] s_OmObjs = null;

        /// <summary>
        /// Dialog is currently updating
        /// </summary>
        static bool s_isUpdating = false;

        /// <summary>
        /// Eddl Object
        /// </summary>
        uint m_EddObject = 0;

        /// <summary>
        /// Identifier for the registered listener
        /// AttributeChangedFunction Proc
        /// </summary>
        string m_Identifier = null;

        /// <summary>
        /// Eddl Object of Dialog
        /// </summary>
        public static uint DialogEddObject
        {
            // All listeners share this static state, so only one dialog prompt can be driven at a
            // time.
            get { return s_DialogTransactionEddObject; }
            set { s_DialogTransactionEddObject = value; }
        }

        /// <summary>
        /// Eddl Object of Builtin Callback
        /// </summary>
        public static uint BuiltinCallbackEddObject
        {
            get { return s_BuiltinCallbackEddObject; }
            set { s_BuiltinCallbackEddObject = value; }
        }

        /// <summary>
        /// Promt of Dialog
        /// </summary>
        public static string PromptTemplate
        {
            get { return s_promptTemplate; }
            set { s_promptTemplate = value; }
        }

        /// <summary>
        /// OM ids of Dialog
        /// </summary>
        public static object[] VarIDs
        {
            get { return s_varIds; }
            set { s_varIds = value; }
        }

        /// <summary>
        /// OM Objects of Dialog
        /// </summary>
        public static object[] OmObjs
        {
            get { return s_OmObjs; }
            set { s_OmObjs = value; }
        }

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="uiEddObject">Edd Object of eddl variable</param>
        /// <param name="strIdentifier">unique string to identify the registered listener</param>
        public DisplayDynamicsDataListener(uint uiEddObject, string strIdentifier)
        {
            // The re-entrancy flag is static, so constructing any listener clears it for every
            // instance, even one that is mid-update.
            s_isUpdating = false;
            m_Identifier = strIdentifier;
            m_EddObject = uiEddObject;

            // Register the AttributeChangeCallback
            CEddOMApiWrapper.EDD_RegisterAttributeChangedNotify(OnOMAttributeChanged, uiEddObject, strIdentifier);
        }

        /// <summary>
        /// Releases an Edit Element from an OM object
        /// </summary>
        public void Dispose()
        {
            // Must pass the same callback, object and identifier used at registration so the
            // matching listener is removed.
            CEddOMApiWrapper.EDD_UnregisterAttributeChangedNotify(OnOMAttributeChanged, m_EddObject, m_Identifier);
        }

        /// <summary>
        /// AttributeChangedNotify function
        /// </summary>
        private void OnOMAttributeChanged()
        {
            // The static flag blocks re-entry: setting the prompt below can raise another
            // attribute change, which would otherwise recurse. A zero dialog object means no
            // dialog is set, so nothing is updated.
            if (!s_isUpdating && s_DialogTransactionEddObject > 0)
            {
                s_isUpdating = true;
                // The template is passed by ref, so the builtin may rewrite the shared static
                // template used by every later update.
                string strPromt = string.Empty;
                // Call EDDB Builtin to resolve variable attribute
                CBuiltinWrapper.EDDB_MakePromptFromParams(s_BuiltinCallbackEddObject, ref strPromt, ref s_promptTemplate, s_varIds, s_OmObjs);

                // Set Promt of Transaction Object to new value
                CEddOMApiWrapper.EDD_SetAttributeEdit(s_DialogTransactionEddObject, "Builtin_prompt", strPromt);
                // This is not in a finally block, so an exception from either call leaves the flag
                // set and blocks all later updates.
                s_isUpdating = false;
            }
        }
    }
}
