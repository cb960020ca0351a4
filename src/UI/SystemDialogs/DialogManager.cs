/*
 * Provides one shared manager that registers a builtin dialog callback, maps dialog type names to
 * catalog log paths, and creates and tracks dialog objects keyed by their EDD object handle. The
 * settings initializer fills every empty folder setting with a default under the program data path
 * and creates missing folders. When a configured folder cannot be created, it falls back to the
 * default folder and records one labelled line per failure. DialogTypes is read from the catalog's
 * dialog and view roots on the first access that finds the cache empty. CreateDialogObject then
 * looks names up in that cache, and DeleteDialogObject removes an object from the static registry
 * before disposing it.
 */
using Siemens.Automation.Edd.Base.CatalogManagerWrapper;
using Siemens.Automation.Edd.Base.EddBuiltinsWrapper;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.FeatureExtensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;

namespace Siemens.Automation.Pdm.UI.SystemDialogs
{
    /// <summary>
    /// Manages the system dialogs
    /// </summary>
    public class DialogManager
    {
        #region Fields

        /// <summary>
        /// Holds the single instance that GetInstance creates; s_SyncRoot is the lock object that
        /// guards its creation.
        /// </summary>
        private static DialogManager s_DialogManager = null;
        private static object s_SyncRoot = new object();

        //DialogTypes {Key: dialogTypeName; value: logPath}
        static Dictionary<string, string> s_dicDialogType = new Dictionary<string, string>();
        /// <summary>
        /// Registry of live dialog objects keyed by EDD object handle. Settings dialogs all share
        /// one fixed handle, so only the first one registered under that handle is kept here.
        /// </summary>
        static Dictionary<uint, DialogObject> s_dicDialogObject = new Dictionary<uint, DialogObject>();

        #endregion


        #region Ctor

        /// <summary>
        /// Constructor
        /// </summary>
        public DialogManager()
        {
            // Hooks the builtin dialog callback into the builtin wrapper. Because GetInstance
            // constructs only once, this registration happens once when the manager is reached
            // through GetInstance.
            CBuiltinWrapper.RegisterBuiltinDialog(new DLG_BuiltinDialog(BuiltinDialog.CallbackBuiltinDialog));
        }
        public static DialogManager GetInstance()
        {
            // Double-checked locking. The outer test avoids taking the lock once the instance
            // exists. The inner test stops a thread that was waiting on the lock from building a
            // second manager.
            if(s_DialogManager == null)
            {
                lock(s_SyncRoot)
                {
                    if(s_DialogManager == null)
                    {
                        s_DialogManager = new DialogManager();
                        // The feature extension manager is obtained only on the call that actually
                        // created the dialog manager.
                        FeatureExtensionManager.GetInstance();
                    }
                }
            }

            return s_DialogManager;
        }

        /// <summary>
        /// Gets the dialog object.
        /// </summary>
        /// <param name="hEddObjDialog">The h EDD object dialog.</param>
        /// <returns></returns>
        private static DialogObject GetDialogObject(uint hEddObjDialog)
        {
            // An unregistered handle yields null instead of the exception the dictionary indexer
            // would throw.
            if(!s_dicDialogObject.ContainsKey(hEddObjDialog))
            {
                return null;
            }

            return s_dicDialogObject[hEddObjDialog];
        }


        #endregion Ctor

        [Obsolete("Please use Init-Function with errortext")]
        public static void InitializeSettings()
        {
            string s;
            // Both the success flag and the collected error text are discarded.
            InitializeSettings(out s);
        }

        /// <summary>
        /// Every folder setting goes through the same three steps: read it, write the default back
        /// if it is empty, then create the folder if it is missing. It returns true only when no
        /// folder failed; errorText then ends up empty, and otherwise it holds one "label:   path"
        /// line per failed attempt.
        /// </summary>
        public static bool InitializeSettings(out string errorText)
        {
            StringBuilder sb = new StringBuilder();
            var datapath = Utilities.GetPdmProgramDataPath();
            bool isadmin = false;

            // isadmin is true only when the current Windows identity is the system account. In
            // that case folder creation is skipped, but empty settings are still given their
            // defaults.
            using(System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent())
            {
                if(identity != null)
                {
                    isadmin = identity.IsSystem;
                }
            }

            // The XSLT setting names a file rather than a folder, so it is only defaulted and
            // never checked on disk.
            var xsltPath = Convert.ToString(Utilities.GetSettingsAttribute("pdm_FILENAME_ExportXSLT"));
            if(string.IsNullOrEmpty(xsltPath))
            {
                string expandPath = Path.Combine(datapath, "Templates");
                xsltPath = Path.Combine(expandPath, "PDM80_ExportTransformation.xsl");
                Utilities.SetSettingsAttribute("pdm_FILENAME_ExportXSLT", xsltPath);
            }

            string exportPath = Convert.ToString(Utilities.GetSettingsAttribute("pdm_FOLDER_Export"));
            string exportPathDefault = Path.Combine(datapath, "Export");
            if(string.IsNullOrEmpty(exportPath))
            {
                exportPath = exportPathDefault;
                Utilities.SetSettingsAttribute("pdm_FOLDER_Export", exportPath);
            }
            // Example: with a stored value of D:\Exp that cannot be created, CreateDirectory
            // records the failure and tries <datapath>\Export. If that works, it rewrites
            // pdm_FOLDER_Export to that default.
            if(!isadmin && !Directory.Exists(exportPath))
            {
                CreateDirectory(exportPath, exportPathDefault, "pdm_FOLDER_Export", ref sb);
            }

            string exportAssetPath = Convert.ToString(Utilities.GetSettingsAttribute("pdm_FOLDER_ExportAsset"));
            string exportAssetPathDefault = Path.Combine(datapath, "Export");
            // The default becomes <datapath>\Export\Asset. The other protocol defaults nest the
            // same way, one level below <datapath>\Protocol.
            exportAssetPathDefault = Path.Combine(exportAssetPathDefault, "Asset");
            if(string.IsNullOrEmpty(exportAssetPath))
            {
                exportAssetPath = exportAssetPathDefault;
                Utilities.SetSettingsAttribute("pdm_FOLDER_ExportAsset", exportAssetPath);
            }
            if(!isadmin && !Directory.Exists(exportAssetPath))
            {
                CreateDirectory(exportAssetPath, exportAssetPathDefault, "pdm_FOLDER_ExportAsset", ref sb);
            }

            string documentPath = Convert.ToString(Utilities.GetSettingsAttribute("pdm_FOLDER_Documents"));
            string documentPathDefault = Path.Combine(datapath, "Documents");
            if(string.IsNullOrEmpty(documentPath))
            {
                documentPath = documentPathDefault;
                Utilities.SetSettingsAttribute("pdm_FOLDER_Documents", documentPath);
            }
            if(!isadmin && !Directory.Exists(documentPath))
            {
                CreateDirectory(documentPath, documentPathDefault, "pdm_FOLDER_Documents", ref sb);
            }

            string archivePath = Convert.ToString(Utilities.GetSettingsAttribute("pdm_FOLDER_Archives"));
            string archivePathDefault = Path.Combine(datapath, "Archives");
            if(string.IsNullOrEmpty(archivePath))
            {
                archivePath = archivePathDefault;
                Utilities.SetSettingsAttribute("pdm_FOLDER_Archives", archivePath);
            }
            if(!isadmin && !Directory.Exists(archivePath))
            {
                CreateDirectory(archivePath, archivePathDefault, "pdm_FOLDER_Archives", ref sb);
            }

            string messageLogPath = Convert.ToString(Utilities.GetSettingsAttribute("pdm_FOLDER_MessageProtocol"));
            string messageLogPathDefault = Path.Combine(datapath, "Protocol");
            messageLogPathDefault = Path.Combine(messageLogPathDefault, "Messages");
            if(string.IsNullOrEmpty(messageLogPath))
            {
                messageLogPath = messageLogPathDefault;
                Utilities.SetSettingsAttribute("pdm_FOLDER_MessageProtocol", messageLogPath);
            }
            if(!isadmin && !Directory.Exists(messageLogPath))
            {
                CreateDirectory(messageLogPath, messageLogPathDefault, "pdm_FOLDER_MessageProtocol", ref sb);
            }

            string compareLogPath = Convert.ToString(Utilities.GetSettingsAttribute("pdm_FOLDER_CompareLog"));
            string compareLogPathDefault = Path.Combine(datapath, "Protocol");
            compareLogPathDefault = Path.Combine(compareLogPathDefault, "CompareLog");
            if(string.IsNullOrEmpty(compareLogPath))
            {
                compareLogPath = compareLogPathDefault;
                Utilities.SetSettingsAttribute("pdm_FOLDER_CompareLog", compareLogPath);
            }
            if(!isadmin && !Directory.Exists(compareLogPath))
            {
                CreateDirectory(compareLogPath, compareLogPathDefault, "pdm_FOLDER_CompareLog", ref sb);
            }

            string calibProtPath = Convert.ToString(Utilities.GetSettingsAttribute("pdm_FOLDER_CalibrationProtocol"));
            string calibProtDefaultPath = Path.Combine(datapath, "Protocol");
            calibProtDefaultPath = Path.Combine(calibProtDefaultPath, "CalibrationProtocol");
            if(string.IsNullOrEmpty(calibProtPath))
            {
                calibProtPath = calibProtDefaultPath;
                Utilities.SetSettingsAttribute("pdm_FOLDER_CalibrationProtocol", calibProtPath);
            }
            if(!isadmin && !Directory.Exists(calibProtPath))
            {
                CreateDirectory(calibProtPath, calibProtDefaultPath, "pdm_FOLDER_CalibrationProtocol", ref sb);
            }

            // Any line appended by CreateDirectory makes this non-empty, even when a later
            // fallback succeeded. In that case the method returns false although the setting was
            // corrected.
            errorText = sb.ToString();

            return string.IsNullOrEmpty(errorText);
        }


        /// <summary>
        /// Tries to create path; Directory.CreateDirectory does nothing if the folder already
        /// exists. On one of the four caught exception types, it appends a line with the setting's
        /// label and the path, then falls back to defaultPath when that differs. Exception types
        /// not listed here propagate to the caller. It returns true if path was created or the
        /// fallback folder exists or was created.
        /// </summary>
        private static bool CreateDirectory(string path, string defaultPath, string settingsAttributeName, ref StringBuilder errorText)
        {
            bool result = true;
            try
            {
                Directory.CreateDirectory(path);
            }
            catch(IOException)
            {
                result = false;
            }
            catch(UnauthorizedAccessException)
            {
                result = false;
            }
            catch(ArgumentException)
            {
                result = false;
            }
            catch(NotSupportedException)
            {
                result = false;
            }

            if(!result)
            {
                // The label shown in the error line is read from the settings object's EDD
                // description of the attribute. It stays empty if the root or the attribute cannot
                // be found.
                IntPtr edd = IntPtr.Zero;
                string settingsAttributeDescription = string.Empty;
                CEddOMApiWrapper.EDD_GetEDDRoot(Constants.SETTINGS_OBJECT, ref edd);
                if(edd != IntPtr.Zero)
                {
                    var attr = CEddlApiWrapper.EDDL_GetObject(edd, settingsAttributeName, Constants.SETTINGS_OBJECT);
                    if(attr != IntPtr.Zero)
                    {
                        settingsAttributeDescription = CEddlApiWrapper.EDDL_GetAttrValue(attr, EDDL_ATTRID.EDDL_ATTR_LABEL, Constants.SETTINGS_OBJECT)?.ToString() ?? string.Empty;
                    }
                }

                errorText.AppendLine(string.Format("{0}:   {1}", settingsAttributeDescription, path));
                // The recursive call passes defaultPath as both arguments, so it cannot recurse
                // further. Example: if D:\Exp fails and <datapath>\Export fails as well, two lines
                // are appended, the result is false, and the setting keeps D:\Exp.
                if(path != defaultPath)
                {
                    if(!Directory.Exists(defaultPath))
                    {
                        result = CreateDirectory(defaultPath, defaultPath, settingsAttributeName, ref errorText);
                    }
                    else
                    {
                        result = true;
                    }

                    if(result)
                    {
                        // The setting is rewritten only when the default folder is usable, so
                        // later reads point at an existing folder.
                        Utilities.SetSettingsAttribute(settingsAttributeName, defaultPath);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the dialog types.
        /// </summary>
        /// <value>
        /// The dialog types.
        /// </value>
        public static Dictionary<string, string> DialogTypes
        {
            get
            {
                mStructuredLogPathInfo[] logPathLevels = null;
                // The cache is filled only while it is empty. If both catalog lookups fail or
                // return nothing, it stays empty and the lookup is repeated on the next access.
                if(s_dicDialogType.Count == 0)
                {
                    //catch var for views and dialogs
                    string[] dialogRoots = new String[] { "/SYSTEM/DIALOGS", "/SYSTEM/VIEWS" };
                    foreach(var dialog in dialogRoots)
                    {
                        // A negative status means the lookup for that root failed; that root is
                        // skipped and the other is still read.
                        int status = CEddCatalogManagerWrapper.EDD_GetLogPathLevels(dialog, ref logPathLevels, false, logPathDepth.eddLvlOnlyDialogs);
                        if(status >= 0)
                        {
                            foreach(var dialogPath in logPathLevels)
                            {
                                // The key is the value of the entry's first logPath element, and
                                // the value is the full log path string. Dictionary.Add throws on
                                // a duplicate key, for example the same name appearing under both
                                // roots.
                                s_dicDialogType.Add(dialogPath.logPath[0].value, dialogPath.strLogPath);
                            }
                        }
                    }
                }

                return s_dicDialogType;
            }
        }

        #region Methods

        /// <summary>
        /// Creates the dialog object.
        /// </summary>
        /// <param name="dialogTypeID">The dialog type ID.</param>
        /// <returns></returns>
        public DialogObject CreateDialogObject(string dialogTypeID)
        {
            // The overloads pass 0 for "no parent object" and null for "no owner window" to the
            // full version.
            return CreateDialogObject(dialogTypeID, 0u, null);
        }

        /// <summary>
        /// Creates the dialog object.
        /// </summary>
        /// <param name="dialogTypeID">The dialog type ID.</param>
        /// <param name="hEddObjParent">The h EDD object parent.</param>
        /// <returns></returns>
        public DialogObject CreateDialogObject(string dialogTypeID, uint hEddObjParent)
        {
            return CreateDialogObject(dialogTypeID, hEddObjParent, null);
        }

        /// <summary>
        /// Creates the dialog object.
        /// </summary>
        /// <param name="dialogTypeID">The dialog type ID.</param>
        /// <param name="wndOwner">The WND owner.</param>
        /// <returns></returns>
        public DialogObject CreateDialogObject(string dialogTypeID, IWin32Window wndOwner)
        {
            return CreateDialogObject(dialogTypeID, 0u, wndOwner);
        }

        /// <summary>
        /// Creates the dialog object.
        /// </summary>
        /// <param name="dialogTypeID">The dialog type ID.</param>
        /// <param name="hEddObjParent">The h EDD object parent.</param>
        /// <param name="wndOwner">The WND owner.</param>
        /// <returns></returns>
        public DialogObject CreateDialogObject(string dialogTypeID, uint hEddObjParent, IWin32Window wndOwner)
        {
            DialogObject dialogObject = null;

            // Accepts either a bare name or a log path and keeps only the last segment. For
            // example "/SYSTEM/DIALOGS/pdm_SystemDialog_Settings/" becomes
            // "pdm_SystemDialog_Settings". A null argument throws here.
            dialogTypeID = dialogTypeID.Trim('/');
            int slashBackPos = dialogTypeID.LastIndexOf('/');
            if(slashBackPos != -1)
            {
                dialogTypeID = dialogTypeID.Substring(slashBackPos + 1);
            }
            // Names not in DialogTypes yield null, and no EDD object is created.
            if(DialogTypes.ContainsKey(dialogTypeID))
            {
                dialogObject = new DialogObject(dialogTypeID, hEddObjParent, wndOwner);
                // The handle is read after the DialogObject constructor has assigned it. A second
                // settings dialog reuses the fixed handle, so it is not added and the first
                // registration stays.
                if(!s_dicDialogObject.ContainsKey(dialogObject.EddObject))
                {
                    s_dicDialogObject.Add(dialogObject.EddObject, dialogObject);
                }
            }

            return dialogObject;
        }

        /// <summary>
        /// Deletes the dialog object.
        /// </summary>
        /// <param name="dialogObject">The dialog object.</param>
        public void DeleteDialogObject(DialogObject dialogObject)
        {
            // Null is ignored. The object is removed from the registry before disposal while its
            // handle is still valid, because disposal resets the handle to 0; a settings dialog
            // that shares handle 1 with the registered one leaves that entry in place.
            if(dialogObject != null)
            {
                if(GetDialogObject(dialogObject.EddObject) == dialogObject)
                {
                    s_dicDialogObject.Remove(dialogObject.EddObject);
                }
                dialogObject.Dispose();
            }
        }

        #endregion
    }
}
