/*
 * Publishes PdmShowSystemDialog as an extension method under its export name; a null host is
 * ignored on both registration and removal. On each call it takes the shared DialogManager and
 * creates a dialog object for the named dialog, with the caller's EDD object as parent. It shows
 * the dialog and deletes the object afterwards. It returns the DialogResult as an int, or -1 when
 * the name is unknown.
 */
using Siemens.Automation.Pdm.Common.FeatureExtensions;
using Siemens.Automation.Pdm.Common.FeatureExtensions.ServiceProvider;

namespace Siemens.Automation.Pdm.UI.SystemDialogs
{
    public partial class FeatureExtension : IFeatureExtension
    {
        #region Exports

        internal struct Exports
        {
            public const string PdmShowSystemDialog = "PdmShowSystemDialog";
        }

        #endregion Exports

        #region Fields

        private readonly ITargetServiceProvider m_ServiceProvider;

        #endregion

        public FeatureExtension(ITargetServiceProvider serviceProvider)
        {
            m_ServiceProvider = serviceProvider;
        }

        public void RegisterExports(IRegisterExtensionMethod hostObject)
        {
            if(hostObject != null)
            {
                hostObject.RegisterCallExtensionMethod(Exports.PdmShowSystemDialog, new ExtensionMethodDelegate(PdmShowSystemDialog));
            }
        }

        public void UnregisterExports(IRegisterExtensionMethod hostObject)
        {
            if(hostObject != null)
            {
                hostObject.UnregisterCallExtensionMethod(Exports.PdmShowSystemDialog);
            }
        }

        /// <summary>
        /// Shows the system dialog named by sArgument (a name or a log path) for the object.
        /// </summary>
        /// <returns>The DialogResult as int; -1 for an unknown dialog.</returns>
        private int PdmShowSystemDialog(uint hEddObject, string sArgument)
        {
            DialogManager dialogManager = DialogManager.GetInstance();
            // sArgument may be a full log path; CreateDialogObject keeps only its last segment for
            // the lookup.
            DialogObject dialogObject = dialogManager.CreateDialogObject(sArgument, hEddObject);
            if(dialogObject == null)
            {
                TraceWrapper.TraceError("FeatureExtension.PdmShowSystemDialog", "unknown dialog {0}", sArgument);
                return -1;
            }

            try
            {
                return (int)dialogObject.Show();
            }
            finally
            {
                // Runs even when Show throws, so the registry entry is removed and a non-settings
                // EDD object is deleted.
                dialogManager.DeleteDialogObject(dialogObject);
            }
        }
    }
}
