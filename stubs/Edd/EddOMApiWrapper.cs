// Stand-in for the EDD runtime's object model: objects, their attributes, transactions, the
// online (device) objects and the notifications, all in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Edd.Base.CatalogManagerWrapper;
using Siemens.Automation.Edd.Base.EddlApiWrapper;

namespace Siemens.Automation.Edd.Base.EddOMApiWrapper
{
    public enum mEDD_STATUS : int
    {
        EDD_STS_ERR_FAILED = -4,
        EDD_STS_ERR_ARGUMENT = -3,
        EDD_STS_ERR_ATTRIBUTE = -2,
        EDD_STS_ERR_OBJECT = -1,
        EDD_STS_OK = 0,
        mEDDSTATUS_OK = 0,
        mEDDSTATUS_UserCanceled = 1,
    }

    [Flags]
    public enum mEDD_COMPFLAGS : uint
    {
        EDD_COMPFLAG_ALL = 0xFF,
    }

    [Flags]
    public enum mEDD_OBJECTTYPE : uint
    {
        EDD_OBJECT_UNDEFINED = 0,
        EDD_OFFLINE_OBJECT = 0x1,
        EDD_ONLINE_OBJECT = 0x2,
        EDD_TRANSACTION_OBJECT = 0x4,
    }

    [Flags]
    public enum ExportType : uint
    {
        None = 0,
        PARAMETER_SELECTION_NONE = 0,
        PARAMETER_SELECTION_PARAMETER = 0x1,
        PARAMETER_SELECTION_DIAGNOSIS = 0x2,
        PARAMETER_SELECTION_DOC_MNGR = 0x4,
    }

    [Flags]
    public enum ImportType : uint
    {
        None = 0,
        DEV_REPLACE_NONE = 0,
        DEV_REPLACE_NON_COMPATIBLE = 0x1,
        DEV_REPLACE_ALL_PARAM = 0x2,
        DEV_REPLACE_PARAMETER = 0x4,
        DEV_REPLACE_IDENT = 0x8,
        EXT_XMLEX = 0x100,
    }

    public enum ActionDepth : uint
    {
        Object = 0,
        ObjectWithChildren = 1,
    }

    public enum ProgressResult
    {
        None = 0,
        OK = 1,
        Warning = 2,
        Error = 3,
    }

    public delegate void DLG_AttributeChangedNotify();

    public delegate void DLG_CreateObjectNotify(uint hEddObject);

    public static class CEddOMApiWrapper
    {
        private sealed class EddObject
        {
            public string Path;
            public uint Parent;
            public mEDD_OBJECTTYPE Type = mEDD_OBJECTTYPE.EDD_OFFLINE_OBJECT;
            /// <summary>The object a transaction view or an online object belongs to.</summary>
            public uint Offline;
            public uint Online;
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        }

        private static readonly object s_Sync = new object();
        private static readonly Dictionary<uint, EddObject> s_Objects = new Dictionary<uint, EddObject>();
        private static readonly List<Tuple<uint, string, DLG_AttributeChangedNotify>> s_AttributeNotifies = new List<Tuple<uint, string, DLG_AttributeChangedNotify>>();
        private static readonly List<DLG_CreateObjectNotify> s_CreateNotifies = new List<DLG_CreateObjectNotify>();
        private static uint s_NextHandle = 2;

        static CEddOMApiWrapper()
        {
            s_Objects[1] = new EddObject { Path = "/SYSTEM/DIALOGS/pdm_SystemDialog_Settings" };
        }

        private static EddObject Find(uint h)
        {
            lock(s_Sync)
            {
                return s_Objects.TryGetValue(h, out var o) ? o : null;
            }
        }

        /// <summary>The object a transaction view shows, or 0 for any other object.</summary>
        internal static uint ViewedObject(uint h)
        {
            var o = Find(h);
            return (o != null && (o.Type & mEDD_OBJECTTYPE.EDD_TRANSACTION_OBJECT) != 0) ? o.Offline : 0;
        }

        /// <summary>The object itself, or for a transaction view the object it shows.</summary>
        private static uint Shown(uint h)
        {
            uint viewed = ViewedObject(h);
            return viewed != 0 ? viewed : h;
        }

        private static uint NewObject(EddObject o)
        {
            uint h;
            lock(s_Sync)
            {
                h = s_NextHandle++;
                s_Objects[h] = o;
            }
            foreach(var notify in Snapshot(s_CreateNotifies))
            {
                notify(h);
            }
            return h;
        }

        private static List<T> Snapshot<T>(List<T> list)
        {
            lock(s_Sync)
            {
                return list.ToList();
            }
        }

        private static EddlItem Variable(EddObject o, string name)
        {
            EddlItem item = null;
            if(o?.Path != null && name != null && Catalog.Components.TryGetValue(o.Path, out var description))
            {
                description.Items.TryGetValue(name, out item);
            }
            return item?.ClassId == EDDL_CLASSID.CLASSID_VARIABLE ? item : null;
        }

        internal static Type ClrType(VT_TYPES type)
        {
            switch(type)
            {
            case VT_TYPES.VT_INTEGER8: return typeof(sbyte);
            case VT_TYPES.VT_UNSIGNED_INTEGER8: return typeof(byte);
            case VT_TYPES.VT_INTEGER32: return typeof(int);
            case VT_TYPES.VT_UNSIGNED_INTEGER32: return typeof(uint);
            case VT_TYPES.VT_INTEGER64: return typeof(long);
            case VT_TYPES.VT_UNSIGNED_INTEGER64: return typeof(ulong);
            case VT_TYPES.VT_FLOAT: return typeof(float);
            case VT_TYPES.VT_DOUBLE: return typeof(double);
            case VT_TYPES.VT_BOOLEAN: return typeof(bool);
            case VT_TYPES.VT_ENUMERATED: return typeof(int);
            default: return typeof(string);
            }
        }

        /// <summary>The value converted to the variable's type; throws when it does not fit.</summary>
        internal static object ToVariableType(VT_TYPES type, object value)
        {
            if(value == null)
            {
                return type == VT_TYPES.VT_ASCII ? string.Empty : Activator.CreateInstance(ClrType(type));
            }
            return Convert.ChangeType(value, ClrType(type), CultureInfo.InvariantCulture);
        }

        #region Objects

        public static int EDD_CreateObject(ref uint hEddObject)
        {
            hEddObject = NewObject(new EddObject());
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        public static int EDD_DeleteObject(uint hEddObject)
        {
            lock(s_Sync)
            {
                var o = Find(hEddObject);
                if(o == null || hEddObject == 1)
                {
                    return (int)mEDD_STATUS.EDD_STS_ERR_OBJECT;
                }
                s_Objects.Remove(hEddObject);
                s_Objects.Remove(o.Online);
            }
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        public static int EDD_SetComponentPath(uint hEddObject, string sComponentPath, mEDD_COMPFLAGS flags)
        {
            var o = Find(hEddObject);
            if(o == null)
            {
                return (int)mEDD_STATUS.EDD_STS_ERR_OBJECT;
            }
            if(sComponentPath == null || !Catalog.Components.ContainsKey(sComponentPath))
            {
                return (int)mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
            }
            o.Path = sComponentPath;
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        public static int EDD_GetComponentPath(uint hEddObject, ref string sComponentPath)
        {
            var o = Find(hEddObject);
            sComponentPath = o?.Path ?? string.Empty;
            return (int)(o == null ? mEDD_STATUS.EDD_STS_ERR_OBJECT : mEDD_STATUS.EDD_STS_OK);
        }

        public static int EDD_SetParentObject(uint hEddObject, uint hEddObjParent)
        {
            var o = Find(hEddObject);
            if(o == null)
            {
                return (int)mEDD_STATUS.EDD_STS_ERR_OBJECT;
            }
            o.Parent = hEddObjParent;
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        public static int EDD_GetChildObjects(uint hEddObject, ref uint[] children)
        {
            lock(s_Sync)
            {
                children = s_Objects.Where(kv => kv.Value.Parent == hEddObject && hEddObject != 0).Select(kv => kv.Key).ToArray();
            }
            return (int)(Find(hEddObject) == null ? mEDD_STATUS.EDD_STS_ERR_OBJECT : mEDD_STATUS.EDD_STS_OK);
        }

        public static int EDD_GetObjectType(uint hEddObject, ref mEDD_OBJECTTYPE type)
        {
            var o = Find(hEddObject);
            type = o?.Type ?? mEDD_OBJECTTYPE.EDD_OBJECT_UNDEFINED;
            return (int)(o == null ? mEDD_STATUS.EDD_STS_ERR_OBJECT : mEDD_STATUS.EDD_STS_OK);
        }

        /// <summary>The object that holds the device's values of the object (or of the object a view shows).</summary>
        public static int EDD_GetOnlineObject(uint hEddObject, ref uint hOnline)
        {
            uint h = Shown(hEddObject);
            var o = Find(h);
            if(o == null)
            {
                return (int)mEDD_STATUS.EDD_STS_ERR_OBJECT;
            }
            if((o.Type & mEDD_OBJECTTYPE.EDD_ONLINE_OBJECT) != 0)
            {
                hOnline = h;
            }
            else
            {
                if(o.Online == 0)
                {
                    o.Online = NewObject(new EddObject { Path = o.Path, Type = mEDD_OBJECTTYPE.EDD_ONLINE_OBJECT, Offline = h });
                }
                hOnline = o.Online;
            }
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        public static int EDD_GetOfflineObject(uint hEddObject, ref uint hOffline)
        {
            uint h = Shown(hEddObject);
            var o = Find(h);
            if(o == null)
            {
                return (int)mEDD_STATUS.EDD_STS_ERR_OBJECT;
            }
            hOffline = (o.Type & mEDD_OBJECTTYPE.EDD_ONLINE_OBJECT) != 0 ? o.Offline : h;
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        public static int EDD_GetEDDRoot(uint hEddObject, ref IntPtr root)
        {
            var o = Find(hEddObject);
            if(o?.Path != null && Catalog.Components.TryGetValue(o.Path, out var description))
            {
                root = description.Root.Handle;
                return (int)mEDD_STATUS.EDD_STS_OK;
            }
            root = IntPtr.Zero;
            return (int)mEDD_STATUS.EDD_STS_ERR_OBJECT;
        }

        #endregion

        #region Attributes

        public static int EDD_GetAttribute(uint hEddObject, string sName, ref object value)
        {
            var o = Find(hEddObject);
            var item = Variable(o, sName);
            if(item == null)
            {
                return (int)(o == null ? mEDD_STATUS.EDD_STS_ERR_OBJECT : mEDD_STATUS.EDD_STS_ERR_ATTRIBUTE);
            }
            lock(s_Sync)
            {
                if(o.Values.TryGetValue(sName, out value))
                {
                    return (int)mEDD_STATUS.EDD_STS_OK;
                }
            }
            if((o.Type & mEDD_OBJECTTYPE.EDD_TRANSACTION_OBJECT) != 0)
            {
                return EDD_GetAttribute(o.Offline, sName, ref value);
            }
            value = ToVariableType(item.Type, CEddlApiWrapper.EDDL_GetAttrValue(item.Handle, EDDL_ATTRID._DEFAULT_VALUE, hEddObject));
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        /// <summary>
        /// Stores the value in the variable's type and, when it changes, notifies the listeners of
        /// the object and of its views that do not hold their own value.
        /// </summary>
        public static int EDD_SetAttribute(uint hEddObject, string sName, object value)
        {
            var o = Find(hEddObject);
            var item = Variable(o, sName);
            if(item == null)
            {
                return (int)(o == null ? mEDD_STATUS.EDD_STS_ERR_OBJECT : mEDD_STATUS.EDD_STS_ERR_ATTRIBUTE);
            }
            object converted;
            try
            {
                converted = ToVariableType(item.Type, value);
            }
            catch(Exception e) when(e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return (int)mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
            }
            object old = null;
            EDD_GetAttribute(hEddObject, sName, ref old);
            List<uint> changed = new List<uint>();
            lock(s_Sync)
            {
                o.Values[sName] = converted;
                if(!Equals(old, converted))
                {
                    changed.Add(hEddObject);
                    changed.AddRange(s_Objects.Where(kv => (kv.Value.Type & mEDD_OBJECTTYPE.EDD_TRANSACTION_OBJECT) != 0
                        && kv.Value.Offline == hEddObject && !kv.Value.Values.ContainsKey(sName)).Select(kv => kv.Key));
                }
            }
            foreach(var notify in Snapshot(s_AttributeNotifies).Where(n => n.Item2 == sName && changed.Contains(n.Item1)))
            {
                notify.Item3();
            }
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        public static int EDD_GetAttributeEdit(uint hEddObject, string sName, ref object value)
        {
            return EDD_GetAttribute(hEddObject, sName, ref value);
        }

        public static int EDD_SetAttributeEdit(uint hEddObject, string sName, object value)
        {
            return EDD_SetAttribute(hEddObject, sName, value);
        }

        /// <summary>The committed value: that of the object a transaction view shows.</summary>
        public static int EDD_GetAttributeBasicPersistent(uint hEddObject, string sName, ref object value)
        {
            uint h = hEddObject;
            while(Shown(h) != h)
            {
                h = Shown(h);
            }
            return EDD_GetAttribute(h, sName, ref value);
        }

        /// <summary>Writes the value to the device (the online object) and to the object.</summary>
        public static int EDD_SetAttributeEditDeviceValue(uint hEddObject, string sName, object value)
        {
            uint hOnline = 0, hOffline = 0;
            int status = EDD_GetOnlineObject(hEddObject, ref hOnline);
            if(status >= 0 && (status = EDD_SetAttribute(hOnline, sName, value)) >= 0 && (status = EDD_GetOfflineObject(hEddObject, ref hOffline)) >= 0)
            {
                status = EDD_SetAttribute(hOffline, sName, value);
            }
            return status;
        }

        public static int EDD_GetSettingsAttribute(string sName, ref object value)
        {
            return EDD_GetAttribute(1, sName, ref value);
        }

        /// <summary>The names of the variables in the object's EDD.</summary>
        public static int EDD_GetAttributeNames(uint hEddObject, ref string[] names)
        {
            var o = Find(hEddObject);
            if(o?.Path == null || !Catalog.Components.TryGetValue(o.Path, out var description))
            {
                names = new string[0];
                return (int)mEDD_STATUS.EDD_STS_ERR_OBJECT;
            }
            names = description.Items.Values.Where(i => i.ClassId == EDDL_CLASSID.CLASSID_VARIABLE).Select(i => i.Name).ToArray();
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        #endregion

        #region Transactions

        public static int EDD_StartTransaction(uint hEddObject, ref uint hView)
        {
            var o = Find(hEddObject);
            if(o == null)
            {
                return (int)mEDD_STATUS.EDD_STS_ERR_OBJECT;
            }
            hView = NewObject(new EddObject { Path = o.Path, Offline = hEddObject, Type = mEDD_OBJECTTYPE.EDD_TRANSACTION_OBJECT | (o.Type & mEDD_OBJECTTYPE.EDD_ONLINE_OBJECT) });
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        /// <summary>Writes the view's own values into the object it shows and deletes the view.</summary>
        public static int EDD_CommitTransaction(uint hView)
        {
            var o = Find(hView);
            if(o == null || (o.Type & mEDD_OBJECTTYPE.EDD_TRANSACTION_OBJECT) == 0)
            {
                return (int)mEDD_STATUS.EDD_STS_ERR_OBJECT;
            }
            List<KeyValuePair<string, object>> values;
            lock(s_Sync)
            {
                values = o.Values.ToList();
                s_Objects.Remove(hView);
            }
            foreach(var value in values)
            {
                EDD_SetAttribute(o.Offline, value.Key, value.Value);
            }
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        #endregion

        #region Methods and notifications

        /// <summary>Runs the method of that name in the object's EDD and returns its status.</summary>
        public static int EDD_DoMethod(uint hEddObject, string sMethodName)
        {
            var o = Find(hEddObject);
            EddlItem method = null;
            if(o?.Path != null && Catalog.Components.TryGetValue(o.Path, out var description))
            {
                description.Items.TryGetValue(sMethodName, out method);
            }
            if(method?.Body == null)
            {
                return (int)(o == null ? mEDD_STATUS.EDD_STS_ERR_OBJECT : mEDD_STATUS.EDD_STS_ERR_ARGUMENT);
            }
            return method.Body(hEddObject);
        }

        public static int EDD_RegisterAttributeChangedNotify(DLG_AttributeChangedNotify callback, uint hEddObject, string sName)
        {
            lock(s_Sync)
            {
                s_AttributeNotifies.Add(Tuple.Create(hEddObject, sName, callback));
            }
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        public static int EDD_UnregisterAttributeChangedNotify(DLG_AttributeChangedNotify callback, uint hEddObject, string sName)
        {
            lock(s_Sync)
            {
                s_AttributeNotifies.Remove(Tuple.Create(hEddObject, sName, callback));
            }
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        /// <summary>The number of attribute-changed notifications registered.</summary>
        public static int EDD_GetAttributeChangedNotifyCount()
        {
            lock(s_Sync)
            {
                return s_AttributeNotifies.Count;
            }
        }

        public static int EDD_RegisterCreateObjectNotify(DLG_CreateObjectNotify callback)
        {
            lock(s_Sync)
            {
                s_CreateNotifies.Add(callback);
            }
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        public static int EDD_UnregisterCreateObjectNotify(DLG_CreateObjectNotify callback)
        {
            lock(s_Sync)
            {
                s_CreateNotifies.Remove(callback);
            }
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        #endregion
    }
}
