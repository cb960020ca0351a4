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
                // A null host is ignored; the name must match the one passed to UnregisterExports.
                hostObject.RegisterCallExtensionMethod(Exports.PdmShowSystemDialog, new ExtensionMethodDelegate(PdmShowSystemDialog));
            }
        }

        public void UnregisterExports(IRegisterExtensionMethod hostObject)
        {
            if(hostObject != null)
            {
                // Uses the same export name as RegisterExports so the registration is removed
                // again.
                hostObject.UnregisterCallExtensionMethod(Exports.PdmShowSystemDialog);
            }
        }
    }
}
