using System;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.FeatureExtensions;
using Siemens.Automation.Pdm.UI.SystemDialogs;

namespace Example
{
    /// <summary>
    /// Does the host's part: starts the dialog manager, points the settings at a working folder,
    /// initializes them and opens the settings dialog through the feature-extension export.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if(args.Length != 1)
            {
                Console.Error.WriteLine("usage: Example.exe WORKING_FOLDER");
                return 2;
            }
            Application.EnableVisualStyles();

            DialogManager.GetInstance();
            CEddOMApiWrapper.EDD_SetAttribute(1, "WorkingDirectory", args[0]);
            bool initialized = DialogManager.InitializeSettings(out string errorText);
            Console.WriteLine("InitializeSettings: {0}", initialized);
            Console.WriteLine(errorText);

            int result = FeatureExtensionManager.GetInstance().CallExtensionMethod("PdmShowSystemDialog", 0, "pdm_SystemDialog_Settings");
            Console.WriteLine("PdmShowSystemDialog: {0}", (DialogResult)result);
            return 0;
        }
    }
}
