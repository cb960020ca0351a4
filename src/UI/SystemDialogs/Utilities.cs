using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.UI.Basics;

namespace Siemens.Automation.Pdm.UI.SystemDialogs
{
    /// <summary>
    /// Helpers over the EDD object model and meta model shared by the dialogs, the command
    /// interface and the builtin dialogs.
    /// </summary>
    internal static class Utilities
    {
        #region Objects

        /// <summary>
        /// Gets the component path of the object, empty when it has none.
        /// </summary>
        public static string GetComponentPath(uint hEddObject)
        {
            string componentPath = string.Empty;
            CEddOMApiWrapper.EDD_GetComponentPath(hEddObject, ref componentPath);
            return componentPath ?? string.Empty;
        }

        /// <summary>
        /// True when the object is a transaction object.
        /// </summary>
        public static bool IsTransactionObject(uint hEddObject)
        {
            var type = mEDD_OBJECTTYPE.EDD_OBJECT_UNDEFINED;
            CEddOMApiWrapper.EDD_GetObjectType(hEddObject, ref type);
            return (type & mEDD_OBJECTTYPE.EDD_TRANSACTION_OBJECT) != 0;
        }

        /// <summary>
        /// True when the component path is one of the PC interfaces.
        /// </summary>
        public static bool CheckIsPCInterface(uint hEddObject)
        {
            string componentPath = GetComponentPath(hEddObject);
            return componentPath == ComponentPath.INTERFACE_COMPORT
                || componentPath == ComponentPath.INTERFACE_PROFIBUS
                || componentPath == ComponentPath.INTERFACE_ETHERNET
                || componentPath == ComponentPath.INTERFACE_PROFINET;
        }

        /// <summary>
        /// False when the object's project specific write protection is set; with bShowReason the
        /// reason is shown in a message box.
        /// </summary>
        public static bool CanDeleteObject(uint hEddObject, bool bShowReason)
        {
            foreach(var variable in FindMetaObjectByPurpose(hEddObject, EDDL_CLASSID.CLASSID_VARIABLE, AttributePurpose.PDM_PROJECTSPECIFIC_WRITEPROTECTION))
            {
                if(Convert.ToBoolean(GetAttribute(hEddObject, variable)))
                {
                    if(bShowReason)
                    {
                        MessageBoxService.GetInstance().ShowMessageBox(GetDictionaryString(Constants.MessageKey.ACTION_FAILED_ProjectSpecificWriteProtection, hEddObject),
                            GetObjectName(hEddObject), hEddObject, MessageBoxIcon.Warning);
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Deletes the object; with bRecursive its child objects first.
        /// </summary>
        public static mEDD_STATUS DeleteObject(uint hEddObject, bool bRecursive)
        {
            if(bRecursive)
            {
                uint[] children = null;
                CEddOMApiWrapper.EDD_GetChildObjects(hEddObject, ref children);
                foreach(var child in children ?? new uint[0])
                {
                    var status = DeleteObject(child, true);
                    if(status < mEDD_STATUS.mEDDSTATUS_OK)
                    {
                        return status;
                    }
                }
            }
            return (mEDD_STATUS)CEddOMApiWrapper.EDD_DeleteObject(hEddObject);
        }

        /// <summary>
        /// Gets a text naming the status.
        /// </summary>
        public static string GetErrorInfo(mEDD_STATUS status)
        {
            return string.Format("{0} (0x{1:X8})", Enum.IsDefined(typeof(mEDD_STATUS), status) ? status.ToString() : "Unknown status", (int)status);
        }

        #endregion

        #region Attributes

        public static object GetAttribute(uint hEddObject, string sAttributeName)
        {
            object value = null;
            CEddOMApiWrapper.EDD_GetAttribute(hEddObject, sAttributeName, ref value);
            return value;
        }

        public static string GetAttributeAsString(uint hEddObject, string sAttributeName)
        {
            return Convert.ToString(GetAttribute(hEddObject, sAttributeName));
        }

        public static mEDD_STATUS GetAttributeNames(uint hEddObject, out List<string> attrNames)
        {
            string[] names = null;
            var status = (mEDD_STATUS)CEddOMApiWrapper.EDD_GetAttributeNames(hEddObject, ref names);
            attrNames = new List<string>(names ?? new string[0]);
            return status;
        }

        public static object GetAddress(uint hEddObject)
        {
            return GetAttribute(hEddObject, AttributeID.StandardAttribute.ADDRESSING);
        }

        public static string GetObjectName(uint hEddObject)
        {
            return GetAttributeAsString(hEddObject, AttributeID.StandardAttribute.OBJECT_NAME);
        }

        public static void SetObjectName(uint hEddObject, string sObjectName)
        {
            CEddOMApiWrapper.EDD_SetAttribute(hEddObject, AttributeID.StandardAttribute.OBJECT_NAME, sObjectName);
        }

        public static object GetSettingsAttribute(string sAttributeName)
        {
            return GetAttribute(Constants.SETTINGS_OBJECT, sAttributeName);
        }

        public static void SetSettingsAttribute(string sAttributeName, object value)
        {
            CEddOMApiWrapper.EDD_SetAttribute(Constants.SETTINGS_OBJECT, sAttributeName, value);
        }

        /// <summary>
        /// Gets the working directory, where templates and other files are stored.
        /// </summary>
        public static string GetPdmProgramDataPath()
        {
            return Convert.ToString(GetSettingsAttribute(AttributeID.SettingsAttribute.WORKINGDIR));
        }

        #endregion

        #region Meta model

        /// <summary>
        /// Gets the root of the object's EDD, zero when it has none.
        /// </summary>
        private static IntPtr GetEddRoot(uint hEddObject)
        {
            IntPtr root = IntPtr.Zero;
            return CEddOMApiWrapper.EDD_GetEDDRoot(hEddObject, ref root) < 0 ? IntPtr.Zero : root;
        }

        /// <summary>
        /// Gets the item of that name in the object's EDD.
        /// </summary>
        public static IntPtr GetMetaObject(uint hEddObject, string sName)
        {
            IntPtr root = GetEddRoot(hEddObject);
            return root == IntPtr.Zero ? IntPtr.Zero : CEddlApiWrapper.EDDL_GetObject(root, sName, hEddObject);
        }

        /// <summary>
        /// Gets the names of the items of that class in the object's EDD whose purpose is sPurpose.
        /// </summary>
        public static string[] FindMetaObjectByPurpose(uint hEddObject, EDDL_CLASSID classId, string sPurpose)
        {
            IntPtr root = GetEddRoot(hEddObject);
            if(root == IntPtr.Zero)
            {
                return new string[0];
            }
            return CEddlApiWrapper.EDDL_GetChildren(root, hEddObject)
                .Where(item => CEddlApiWrapper.EDDL_GetClassId(item) == classId
                    && Convert.ToString(CEddlApiWrapper.EDDL_GetAttrValue(item, EDDL_ATTRID.EDDL_ATTR_PURPOSE, hEddObject)) == sPurpose)
                .Select(CEddlApiWrapper.EDDL_GetObjectName).ToArray();
        }

        /// <summary>
        /// Gets the dictionary text of the key for the object, formatted with the arguments; the
        /// key itself when the dictionary has none.
        /// </summary>
        public static string GetDictionaryString(string sKey, uint hEddObject, params object[] args)
        {
            string text = CEddlApiWrapper.EDDL_GetDictionaryString(GetEddRoot(hEddObject), sKey);
            if(text == null)
            {
                return sKey;
            }
            return (args != null && args.Length > 0) ? string.Format(text, args) : text;
        }

        #endregion

        #region Collections

        /// <summary>
        /// Maps each member name of the collection to the variable it refers to.
        /// </summary>
        public static StringDictionary BuildCollectionDictionary(uint hEddObject, string sCollectionName)
        {
            var dictionary = new StringDictionary();
            foreach(var member in CEddlApiWrapper.EDDL_GetChildren(GetMetaObject(hEddObject, sCollectionName), hEddObject))
            {
                dictionary[CEddlApiWrapper.EDDL_GetObjectName(member)] = Convert.ToString(CEddlApiWrapper.EDDL_GetAttrValue(member, EDDL_ATTRID.EDDL_ATTR_REFERENCE, hEddObject));
            }
            return dictionary;
        }

        /// <summary>
        /// Sets the variable that the member names; throws KeyNotFoundException for a member the
        /// collection does not hold.
        /// </summary>
        public static void SetCollectionAttribute(uint hEddObject, StringDictionary collection, string sMember, object value)
        {
            CEddOMApiWrapper.EDD_SetAttribute(hEddObject, CollectionVariable(collection, sMember), value);
        }

        public static object GetCollectionAttribute(uint hEddObject, StringDictionary collection, string sMember)
        {
            return GetAttribute(hEddObject, CollectionVariable(collection, sMember));
        }

        private static string CollectionVariable(StringDictionary collection, string sMember)
        {
            if(!collection.ContainsKey(sMember))
            {
                throw new KeyNotFoundException(string.Format("The collection has no member {0}", sMember));
            }
            return collection[sMember];
        }

        #endregion

        #region Builtins

        /// <summary>
        /// Pairs the names with the values.
        /// </summary>
        public static Dictionary<string, object> SplitArguments(string[] names, object[] values)
        {
            var arguments = new Dictionary<string, object>();
            for(int i = 0; names != null && values != null && i < names.Length && i < values.Length; i++)
            {
                arguments[names[i]] = values[i];
            }
            return arguments;
        }

        #endregion
    }
}
