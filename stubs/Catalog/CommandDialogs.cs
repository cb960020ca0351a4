// Host data standing in for the catalog's command dialogs: each has a command-interface collection
// and method, whose body does the host's work from the collection's values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;

namespace Siemens.Automation.Edd.Base.CatalogManagerWrapper
{
    internal static partial class Catalog
    {
        private const string COMMAND_INTERFACE = "PDM.System.CommandInterface";

        private static void AddCommandDialogs()
        {
            var add = CommandDialog("pdm_SystemDialog_AddComponent", "Add component", AddComponent,
                "ComponentPath=var_ComponentPath", "Name=var_Name", "Address=var_Address", "NewObject=var_NewObject");
            add.Variable("var_ComponentPath", VT_TYPES.VT_ASCII, string.Empty, "Component");
            add.Variable("var_Name", VT_TYPES.VT_ASCII, string.Empty, "Name");
            add.Variable("var_Address", VT_TYPES.VT_UNSIGNED_INTEGER32, 0u, "Address");
            add.Variable("var_NewObject", VT_TYPES.VT_UNSIGNED_INTEGER32, 0u, "New object");
            add.Menu("menu_Dialog", "Add component", "PDM.System.Dialog", "var_ComponentPath", "var_Name", "var_Address");

            var properties = CommandDialog("pdm_SystemDialog_ComponentProperties", "Properties", ComponentProperties,
                "Name=var_Name", "Address=var_Address");
            properties.Variable("var_Name", VT_TYPES.VT_ASCII, string.Empty, "Name");
            properties.Variable("var_Address", VT_TYPES.VT_UNSIGNED_INTEGER32, 0u, "Address");
            properties.Menu("menu_Dialog", "Properties", "PDM.System.Dialog", "var_Name", "var_Address");

            var export = CommandDialog("pdm_SystemDialog_Export", "Export", Export,
                "Selection=var_Selection", "ExportType=var_ExportType", "ExportFolder=var_ExportFolder", "ExportXSLT=var_ExportXSLT",
                "UserComment=var_UserComment", "ShowProgressTree=var_ShowProgressTree", "ExportFile=var_ExportFile");
            ActionVariables(export);
            export.Variable("var_ExportType", VT_TYPES.VT_UNSIGNED_INTEGER32, (uint)ExportType.PARAMETER_SELECTION_PARAMETER, "Export type");
            export.Variable("var_ExportFolder", VT_TYPES.VT_ASCII, string.Empty, "Export folder");
            export.Variable("var_ExportXSLT", VT_TYPES.VT_ASCII, string.Empty, "Export XSLT file");
            export.Variable("var_ExportFile", VT_TYPES.VT_ASCII, string.Empty, "Export file");
            export.Menu("menu_Dialog", "Export", "PDM.System.Dialog", "var_ExportFolder", "var_ExportXSLT", "var_ExportType");

            var import = CommandDialog("pdm_SystemDialog_Import", "Import", Import,
                "ImportType=var_ImportType", "ImportFile=var_ImportFile", "UserComment=var_UserComment", "ShowProgressTree=var_ShowProgressTree");
            ActionVariables(import);
            import.Variable("var_ImportType", VT_TYPES.VT_UNSIGNED_INTEGER32, (uint)(ImportType.DEV_REPLACE_ALL_PARAM | ImportType.DEV_REPLACE_PARAMETER), "Import type");
            import.Variable("var_ImportFile", VT_TYPES.VT_ASCII, string.Empty, "Import file");
            import.Menu("menu_Dialog", "Import", "PDM.System.Dialog", "var_ImportFile", "var_ImportType");

            var loadToPC = CommandDialog("pdm_SystemDialog_LoadToPC", "Load to PC", LoadToPC, "Selection=var_Selection", "UserComment=var_UserComment");
            ActionVariables(loadToPC);
            loadToPC.Menu("menu_Dialog", "Load to PC", "PDM.System.Dialog", "var_Selection", "var_Message");

            var loadToDevice = CommandDialog("pdm_SystemDialog_LoadToDevice", "Load to device", LoadToDevice,
                "Selection=var_Selection", "Incremental=var_Incremental", "UserComment=var_UserComment");
            ActionVariables(loadToDevice);
            loadToDevice.Variable("var_Incremental", VT_TYPES.VT_BOOLEAN, false, "Only changed values");
            loadToDevice.Menu("menu_Dialog", "Load to device", "PDM.System.Dialog", "var_Selection", "var_Incremental", "var_Message");

            var diagnosis = CommandDialog("pdm_SystemDialog_DeviceDiagnosis", "Device diagnosis", DeviceDiagnosis, "Selection=var_Selection", "UserComment=var_UserComment");
            ActionVariables(diagnosis);
            diagnosis.Menu("menu_Dialog", "Device diagnosis", "PDM.System.Dialog", "var_Selection", "var_Message");
        }

        /// <summary>A dialog with a command-interface collection (plus Result and Message) and method.</summary>
        private static EddDescription CommandDialog(string name, string label, Func<uint, int> body, params string[] members)
        {
            var dialog = Dialog(name);
            CommandInterface(dialog, "method_CommandInterface", label, body, members);
            return dialog;
        }

        private static void CommandInterface(EddDescription description, string methodName, string label, Func<uint, int> body, params string[] members)
        {
            description.Variable("var_Result", VT_TYPES.VT_INTEGER32, 0, "Result");
            description.Variable("var_ResultMessage", VT_TYPES.VT_ASCII, string.Empty, "Message");
            description.Collection("coll_CommandInterface", COMMAND_INTERFACE, members.Concat(new[] { "Result=var_Result", "Message=var_ResultMessage" }).ToArray());
            description.Method(methodName, label, COMMAND_INTERFACE, body);
        }

        /// <summary>The depth, the comment and the progress variables of an action with progress.</summary>
        private static void ActionVariables(EddDescription dialog)
        {
            dialog.Variable("var_Selection", VT_TYPES.VT_UNSIGNED_INTEGER32, (uint)ActionDepth.Object, "Depth");
            dialog.Variable("var_UserComment", VT_TYPES.VT_ASCII, string.Empty, "Comment");
            dialog.Variable("var_ShowProgressTree", VT_TYPES.VT_BOOLEAN, true, "Show progress tree");
            dialog.Variable("var_Message", VT_TYPES.VT_ASCII, string.Empty, "Progress", handling: EDDL_HANDLING.r_READ);
            dialog.Variable("var_OrderProgressValue", VT_TYPES.VT_INTEGER32, 0, "Progress value", handling: EDDL_HANDLING.r_READ);
            dialog.Variable("var_OrderResult", VT_TYPES.VT_INTEGER32, (int)ProgressResult.None, "Progress result", handling: EDDL_HANDLING.r_READ);
        }

        #region Helpers of the methods

        private static object Get(uint h, string name)
        {
            object value = null;
            CEddOMApiWrapper.EDD_GetAttribute(h, name, ref value);
            return value;
        }

        private static void Set(uint h, string name, object value)
        {
            CEddOMApiWrapper.EDD_SetAttribute(h, name, value);
        }

        /// <summary>Sets the command's Result and Message; the method itself always ends with OK.</summary>
        private static int Done(uint hDialog, mEDD_STATUS result, string message = "")
        {
            Set(hDialog, "var_Result", (int)result);
            Set(hDialog, "var_ResultMessage", message);
            object progress = null;
            if(CEddOMApiWrapper.EDD_GetAttribute(hDialog, "var_OrderResult", ref progress) >= 0)
            {
                Report(hDialog, string.IsNullOrEmpty(message) ? "Finished" : message, 100, result < 0 ? ProgressResult.Error : ProgressResult.OK);
            }
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        private static void Report(uint hDialog, string message, int value, ProgressResult result)
        {
            Set(hDialog, "var_Message", message);
            Set(hDialog, "var_OrderProgressValue", value);
            Set(hDialog, "var_OrderResult", (int)result);
        }

        private static uint Target(uint hDialog)
        {
            return Convert.ToUInt32(Get(hDialog, "var_ParentObject"));
        }

        private static string Name(uint h)
        {
            return Convert.ToString(Get(h, "EDD_ObjectName"));
        }

        private static string Path(uint h)
        {
            string path = null;
            CEddOMApiWrapper.EDD_GetComponentPath(h, ref path);
            return path;
        }

        /// <summary>Device values: parameters, ident data and diagnosis; project data is none of them.</summary>
        private enum Kind { Parameter, Ident, Diagnosis, Project }

        /// <summary>The object's variables of that kind, told apart by their purpose.</summary>
        private static IEnumerable<string> Values(uint h, Kind kind)
        {
            string path = Path(h);
            if(path == null || !Components.TryGetValue(path, out var description))
            {
                return new string[0];
            }
            return description.Items.Values.Where(i => i.ClassId == EDDL_CLASSID.CLASSID_VARIABLE && i.Name != "EDD_ObjectName" && i.Name != "EDD_Addressing"
                && !i.Name.StartsWith("var_", StringComparison.Ordinal) && KindOf(i) == kind).Select(i => i.Name);
        }

        private static Kind KindOf(EddlItem variable)
        {
            string purpose = Convert.ToString(variable.Attributes[EDDL_ATTRID.EDDL_ATTR_PURPOSE]);
            return purpose.StartsWith("Pdm.", StringComparison.Ordinal) ? Kind.Project
                : purpose.StartsWith("Device.Diag.", StringComparison.Ordinal) ? Kind.Diagnosis
                : purpose.Contains(".Ident.") ? Kind.Ident : Kind.Parameter;
        }

        /// <summary>The object, and with the depth ObjectWithChildren its children and theirs.</summary>
        private static IEnumerable<uint> Objects(uint h, uint depth)
        {
            yield return h;
            if(depth == (uint)ActionDepth.ObjectWithChildren)
            {
                uint[] children = null;
                CEddOMApiWrapper.EDD_GetChildObjects(h, ref children);
                foreach(var child in children.SelectMany(c => Objects(c, depth)))
                {
                    yield return child;
                }
            }
        }

        private static uint Online(uint h)
        {
            uint hOnline = 0;
            CEddOMApiWrapper.EDD_GetOnlineObject(h, ref hOnline);
            return hOnline;
        }

        /// <summary>Copies the values of those kinds; with onlyChanged only those that differ. Gives the number copied.</summary>
        private static int Copy(uint from, uint to, bool onlyChanged, params Kind[] kinds)
        {
            int count = 0;
            foreach(var name in kinds.SelectMany(k => Values(from, k)))
            {
                object value = Get(from, name);
                if(!onlyChanged || !Equals(value, Get(to, name)))
                {
                    Set(to, name, value);
                    count++;
                }
            }
            return count;
        }

        #endregion

        #region Methods

        private static int AddComponent(uint hDialog)
        {
            string path = Convert.ToString(Get(hDialog, "var_ComponentPath"));
            uint hObject = 0;
            CEddOMApiWrapper.EDD_CreateObject(ref hObject);
            if(CEddOMApiWrapper.EDD_SetComponentPath(hObject, path, mEDD_COMPFLAGS.EDD_COMPFLAG_ALL) < 0)
            {
                CEddOMApiWrapper.EDD_DeleteObject(hObject);
                return Done(hDialog, mEDD_STATUS.EDD_STS_ERR_ARGUMENT, "Unknown component " + path);
            }
            CEddOMApiWrapper.EDD_SetParentObject(hObject, Target(hDialog));
            Set(hObject, "EDD_ObjectName", Get(hDialog, "var_Name"));
            Set(hObject, "EDD_Addressing", Get(hDialog, "var_Address"));
            Set(hDialog, "var_NewObject", hObject);
            return Done(hDialog, mEDD_STATUS.EDD_STS_OK);
        }

        private static int ComponentProperties(uint hDialog)
        {
            string name = Convert.ToString(Get(hDialog, "var_Name"));
            if(string.IsNullOrWhiteSpace(name))
            {
                return Done(hDialog, mEDD_STATUS.EDD_STS_ERR_ARGUMENT, "The name must not be empty");
            }
            uint hObject = Target(hDialog);
            Set(hObject, "EDD_ObjectName", name);
            Set(hObject, "EDD_Addressing", Get(hDialog, "var_Address"));
            return Done(hDialog, mEDD_STATUS.EDD_STS_OK);
        }

        private static XElement ExportElement(uint h, ExportType type, uint depth)
        {
            var kinds = new List<Kind>();
            if((type & ExportType.PARAMETER_SELECTION_PARAMETER) != 0)
            {
                kinds.Add(Kind.Parameter);
                kinds.Add(Kind.Ident);
            }
            if((type & ExportType.PARAMETER_SELECTION_DIAGNOSIS) != 0)
            {
                kinds.Add(Kind.Diagnosis);
            }
            var element = new XElement("Object", new XAttribute("Name", Name(h)), new XAttribute("ComponentPath", Path(h)),
                new XAttribute("Address", Convert.ToString(Get(h, "EDD_Addressing"))),
                kinds.SelectMany(k => Values(h, k)).Select(v => new XElement("Value", new XAttribute("Name", v), Convert.ToString(Get(h, v), System.Globalization.CultureInfo.InvariantCulture))));
            if(depth == (uint)ActionDepth.ObjectWithChildren)
            {
                uint[] children = null;
                CEddOMApiWrapper.EDD_GetChildObjects(h, ref children);
                element.Add(children.Select(c => ExportElement(c, type, depth)));
            }
            return element;
        }

        private static int Export(uint hDialog)
        {
            uint hObject = Target(hDialog);
            string folder = Convert.ToString(Get(hDialog, "var_ExportFolder"));
            if(!Directory.Exists(folder))
            {
                return Done(hDialog, mEDD_STATUS.EDD_STS_ERR_ARGUMENT, "The export folder " + folder + " does not exist");
            }
            Report(hDialog, "Exporting " + Name(hObject), 10, ProgressResult.None);
            string file = System.IO.Path.Combine(folder, Name(hObject) + ".xml");
            new XDocument(ExportElement(hObject, (ExportType)Convert.ToUInt32(Get(hDialog, "var_ExportType")), Convert.ToUInt32(Get(hDialog, "var_Selection")))).Save(file);
            Set(hDialog, "var_ExportFile", file);
            return Done(hDialog, mEDD_STATUS.EDD_STS_OK);
        }

        private static int Import(uint hDialog)
        {
            uint hObject = Target(hDialog);
            string file = Convert.ToString(Get(hDialog, "var_ImportFile"));
            if(!File.Exists(file))
            {
                return Done(hDialog, mEDD_STATUS.EDD_STS_ERR_ARGUMENT, "The import file " + file + " does not exist");
            }
            Report(hDialog, "Importing " + file, 10, ProgressResult.None);
            var type = (ImportType)Convert.ToUInt32(Get(hDialog, "var_ImportType"));
            var root = XDocument.Load(file).Root;
            var kinds = new List<Kind>();
            if((type & ImportType.DEV_REPLACE_PARAMETER) != 0)
            {
                kinds.Add(Kind.Parameter);
            }
            if((type & ImportType.DEV_REPLACE_IDENT) != 0)
            {
                kinds.Add(Kind.Ident);
            }
            var names = kinds.SelectMany(k => Values(hObject, k)).ToList();
            foreach(var value in root.Elements("Value").Where(v => names.Contains((string)v.Attribute("Name"))))
            {
                Set(hObject, (string)value.Attribute("Name"), value.Value);
            }
            if((type & ImportType.EXT_XMLEX) != 0)
            {
                Set(hObject, "EDD_ObjectName", (string)root.Attribute("Name"));
            }
            return Done(hDialog, mEDD_STATUS.EDD_STS_OK);
        }

        private static int LoadToPC(uint hDialog)
        {
            int count = 0;
            foreach(var h in Objects(Target(hDialog), Convert.ToUInt32(Get(hDialog, "var_Selection"))))
            {
                Report(hDialog, "Loading " + Name(h) + " to the PC", 50, ProgressResult.None);
                count += Copy(Online(h), h, false, Kind.Parameter, Kind.Ident);
            }
            return Done(hDialog, mEDD_STATUS.EDD_STS_OK, string.Format("{0} values loaded to the PC", count));
        }

        private static int LoadToDevice(uint hDialog)
        {
            int count = 0;
            bool incremental = Convert.ToBoolean(Get(hDialog, "var_Incremental"));
            foreach(var h in Objects(Target(hDialog), Convert.ToUInt32(Get(hDialog, "var_Selection"))))
            {
                Report(hDialog, "Loading " + Name(h) + " to the device", 50, ProgressResult.None);
                count += Copy(h, Online(h), incremental, Kind.Parameter, Kind.Ident);
            }
            return Done(hDialog, mEDD_STATUS.EDD_STS_OK, string.Format("{0} values loaded to the device", count));
        }

        private static int DeviceDiagnosis(uint hDialog)
        {
            foreach(var h in Objects(Target(hDialog), Convert.ToUInt32(Get(hDialog, "var_Selection"))))
            {
                Report(hDialog, "Reading the diagnosis of " + Name(h), 50, ProgressResult.None);
                Copy(Online(h), h, false, Kind.Diagnosis);
                Set(h, "PDM_Diag_Status_TimeStamp", DateTime.Now.ToString("s"));
            }
            return Done(hDialog, mEDD_STATUS.EDD_STS_OK);
        }

        #endregion
    }
}
