// Stand-in for the EDD runtime's catalog manager: the catalog's components and their log paths.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;

namespace Siemens.Automation.Edd.Base.CatalogManagerWrapper
{
    public enum logPathDepth
    {
        eddLvlOnlyDialogs,
    }

    public struct mLogPathLevel
    {
        public string value;
    }

    public struct mStructuredLogPathInfo
    {
        /// <summary>The levels below the root, the first level first.</summary>
        public mLogPathLevel[] logPath;
        public string strLogPath;
    }

    public static class CEddCatalogManagerWrapper
    {
        /// <summary>Lists the components below the root.</summary>
        public static int EDD_GetLogPathLevels(string sRoot, ref mStructuredLogPathInfo[] levels, bool bRecursive, logPathDepth depth)
        {
            string prefix = sRoot.TrimEnd('/') + "/";
            levels = Catalog.Components.Keys.Where(p => p.StartsWith(prefix, StringComparison.Ordinal))
                .Select(p => new mStructuredLogPathInfo
                {
                    strLogPath = p,
                    logPath = p.Substring(prefix.Length).Split('/').Select(l => new mLogPathLevel { value = l }).ToArray(),
                }).ToArray();
            return (int)(levels.Length > 0 ? mEDD_STATUS.EDD_STS_OK : mEDD_STATUS.EDD_STS_ERR_ARGUMENT);
        }
    }

    /// <summary>The host's catalog: every component's EDD by its path, and the dictionary.</summary>
    internal static partial class Catalog
    {
        public static readonly Dictionary<string, EddDescription> Components = new Dictionary<string, EddDescription>();
        public static readonly Dictionary<string, string> Dictionary = new Dictionary<string, string>();

        static Catalog()
        {
            AddSystemDialogs();
            AddCommandDialogs();
            AddNetwork();
            AddDeviceBuiltins(AddDevice());
            AddViewDialogs();
            AddBuiltinDialogs();
        }

        private static EddDescription Component(string path)
        {
            var description = new EddDescription(path);
            Components[path] = description;
            return description;
        }

        /// <summary>A system dialog component, with the variable every dialog has.</summary>
        private static EddDescription Dialog(string name)
        {
            var dialog = Component("/SYSTEM/DIALOGS/" + name);
            dialog.Variable("var_ParentObject", VT_TYPES.VT_UNSIGNED_INTEGER32, 0u, "Parent object");
            return dialog;
        }
    }
}
