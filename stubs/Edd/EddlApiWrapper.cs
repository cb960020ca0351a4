// Stand-in for the EDD runtime's meta model (the compiled EDD items of the catalog components).
// Item handles are small positive numbers; an attribute can be overridden for one object.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;

public enum EDDL_ATTRID
{
    EDDL_ATTR_LABEL,
    EDDL_ATTR_PURPOSE,
    EDDL_ATTR_REFERENCE,
    _DEFAULT_VALUE,
    _FLAGS,
    _HANDLING,
    _TYPE,
}

public enum EDDL_CLASSID
{
    EDDL_CLASS_MENU,
    CLASSID_COLLECTION,
    CLASSID_METHOD,
    CLASSID_VARIABLE,
    CLASSID_LIST,
    CLASSID_MEMBER,
    CLASSID_ROOT,
}

[Flags]
public enum EDDL_CLASS : uint
{
    d_NONE = 0,
    d_IN = 0x1,
    d_EDIT = 0x2,
}

[Flags]
public enum EDDL_HANDLING
{
    r_READ = 0x1,
    r_WRITE = 0x2,
    r_RDWR = r_READ | r_WRITE,
}

public enum VT_TYPES
{
    VT_ASCII,
    VT_INTEGER8,
    VT_UNSIGNED_INTEGER8,
    VT_INTEGER32,
    VT_UNSIGNED_INTEGER32,
    VT_INTEGER64,
    VT_UNSIGNED_INTEGER64,
    VT_FLOAT,
    VT_DOUBLE,
    VT_BOOLEAN,
    VT_ENUMERATED,
}

namespace Siemens.Automation.Edd.Base.EddlApiWrapper
{
    /// <summary>One item of a component's EDD: variable, menu, collection, method, list, member or the root.</summary>
    internal sealed class EddlItem
    {
        public IntPtr Handle;
        public string Name;
        public EDDL_CLASSID ClassId;
        public EddDescription Description;
        public readonly Dictionary<EDDL_ATTRID, object> Attributes = new Dictionary<EDDL_ATTRID, object>();
        /// <summary>Names of the root's items, a menu's entries or a list's slots.</summary>
        public readonly List<string> Children = new List<string>();
        public readonly List<EddlItem> Members = new List<EddlItem>();
        /// <summary>Options of an enumerated variable, or null when they come from OptionsVariable.</summary>
        public string[] Options;
        /// <summary>Variable of the same object whose ';'-separated value lists the options.</summary>
        public string OptionsVariable;
        /// <summary>A list's variable that says how many of its slots are in use.</summary>
        public string CountVariable;
        /// <summary>A menu's variable that closes its form after that many seconds.</summary>
        public string CloseAfterVariable;
        /// <summary>A menu's variable whose value is the title of its form.</summary>
        public string TitleVariable;
        /// <summary>Says for an object whether the item is shown; null when it always is.</summary>
        public Func<uint, bool> Validity;
        public Func<uint, int> Body;

        public VT_TYPES Type => (VT_TYPES)Attributes[EDDL_ATTRID._TYPE];
    }

    /// <summary>The EDD of one catalog component, with its items by name.</summary>
    internal sealed class EddDescription
    {
        public readonly string Path;
        public readonly EddlItem Root;
        public readonly Dictionary<string, EddlItem> Items = new Dictionary<string, EddlItem>();

        public EddDescription(string path)
        {
            Path = path;
            Root = CEddlApiWrapper.NewItem(this, path, EDDL_CLASSID.CLASSID_ROOT);
            Variable("EDD_ObjectName", VT_TYPES.VT_ASCII, string.Empty, "Name");
            Variable("EDD_Addressing", VT_TYPES.VT_UNSIGNED_INTEGER32, 0u, "Address");
        }

        private EddlItem Add(string name, EDDL_CLASSID classId, string label, string purpose)
        {
            var item = CEddlApiWrapper.NewItem(this, name, classId);
            item.Attributes[EDDL_ATTRID.EDDL_ATTR_LABEL] = label ?? name;
            item.Attributes[EDDL_ATTRID.EDDL_ATTR_PURPOSE] = purpose ?? string.Empty;
            Items[name] = item;
            Root.Children.Add(name);
            return item;
        }

        public EddlItem Variable(string name, VT_TYPES type, object defaultValue, string label = null, string purpose = null, EDDL_HANDLING handling = EDDL_HANDLING.r_RDWR)
        {
            var item = Add(name, EDDL_CLASSID.CLASSID_VARIABLE, label, purpose);
            item.Attributes[EDDL_ATTRID._TYPE] = type;
            item.Attributes[EDDL_ATTRID._DEFAULT_VALUE] = defaultValue;
            item.Attributes[EDDL_ATTRID._HANDLING] = handling;
            item.Attributes[EDDL_ATTRID._FLAGS] = EDDL_CLASS.d_NONE;
            return item;
        }

        public EddlItem Menu(string name, string label, string purpose, params string[] entries)
        {
            var item = Add(name, EDDL_CLASSID.EDDL_CLASS_MENU, label, purpose);
            item.Children.AddRange(entries);
            return item;
        }

        public EddlItem List(string name, string countVariable, params string[] slots)
        {
            var item = Add(name, EDDL_CLASSID.CLASSID_LIST, null, null);
            item.CountVariable = countVariable;
            item.Children.AddRange(slots);
            return item;
        }

        /// <summary>A collection whose members are given as "Member=variable".</summary>
        public EddlItem Collection(string name, string purpose, params string[] members)
        {
            var item = Add(name, EDDL_CLASSID.CLASSID_COLLECTION, null, purpose);
            foreach(var member in members)
            {
                var parts = member.Split('=');
                var memberItem = CEddlApiWrapper.NewItem(this, parts[0], EDDL_CLASSID.CLASSID_MEMBER);
                memberItem.Attributes[EDDL_ATTRID.EDDL_ATTR_REFERENCE] = parts[1];
                item.Members.Add(memberItem);
            }
            return item;
        }

        public EddlItem Method(string name, string label, string purpose, Func<uint, int> body)
        {
            var item = Add(name, EDDL_CLASSID.CLASSID_METHOD, label, purpose);
            item.Body = body;
            return item;
        }
    }

    public static class CEddlApiWrapper
    {
        private static readonly object s_Sync = new object();
        private static readonly List<EddlItem> s_Items = new List<EddlItem>();
        private static readonly Dictionary<Tuple<uint, IntPtr, EDDL_ATTRID>, object> s_Overrides = new Dictionary<Tuple<uint, IntPtr, EDDL_ATTRID>, object>();

        internal static EddlItem NewItem(EddDescription description, string name, EDDL_CLASSID classId)
        {
            lock(s_Sync)
            {
                var item = new EddlItem { Handle = (IntPtr)(s_Items.Count + 1), Name = name, ClassId = classId, Description = description };
                s_Items.Add(item);
                return item;
            }
        }

        internal static EddlItem Item(IntPtr handle)
        {
            lock(s_Sync)
            {
                int index = (int)handle - 1;
                return (index >= 0 && index < s_Items.Count) ? s_Items[index] : null;
            }
        }

        /// <summary>The item of that name in the EDD that root belongs to, or zero.</summary>
        public static IntPtr EDDL_GetObject(IntPtr root, string name, uint hEddObject)
        {
            var description = Item(root)?.Description;
            return (description != null && name != null && description.Items.TryGetValue(name, out var item)) ? item.Handle : IntPtr.Zero;
        }

        public static string EDDL_GetObjectName(IntPtr item)
        {
            return Item(item)?.Name;
        }

        public static EDDL_CLASSID EDDL_GetClassId(IntPtr item)
        {
            return Item(item).ClassId;
        }

        /// <summary>The attribute as overridden for the object (or the object it is a view of), else as the EDD says.</summary>
        public static object EDDL_GetAttrValue(IntPtr item, EDDL_ATTRID attr, uint hEddObject)
        {
            lock(s_Sync)
            {
                for(uint h = hEddObject; h != 0; h = CEddOMApiWrapper.ViewedObject(h))
                {
                    if(s_Overrides.TryGetValue(Tuple.Create(h, item, attr), out var value))
                    {
                        return value;
                    }
                }
            }
            var eddlItem = Item(item);
            return (eddlItem != null && eddlItem.Attributes.TryGetValue(attr, out var result)) ? result : null;
        }

        public static int EDDL_SetAttrValue(IntPtr item, EDDL_ATTRID attr, object value, uint hEddObject)
        {
            if(Item(item) == null)
            {
                return (int)mEDD_STATUS.EDD_STS_ERR_ARGUMENT;
            }
            lock(s_Sync)
            {
                s_Overrides[Tuple.Create(hEddObject, item, attr)] = value;
            }
            return (int)mEDD_STATUS.EDD_STS_OK;
        }

        /// <summary>
        /// The root's items, a menu's entries, a collection's members, or the slots of a list that
        /// are in use for the object.
        /// </summary>
        public static IntPtr[] EDDL_GetChildren(IntPtr item, uint hEddObject)
        {
            var eddlItem = Item(item);
            if(eddlItem == null)
            {
                return new IntPtr[0];
            }
            IEnumerable<string> children = eddlItem.Children;
            if(eddlItem.ClassId == EDDL_CLASSID.CLASSID_COLLECTION)
            {
                return eddlItem.Members.Select(m => m.Handle).ToArray();
            }
            if(eddlItem.CountVariable != null)
            {
                object count = null;
                CEddOMApiWrapper.EDD_GetAttribute(hEddObject, eddlItem.CountVariable, ref count);
                children = children.Take(Convert.ToInt32(count));
            }
            return children.Select(c => EDDL_GetObject(eddlItem.Description.Root.Handle, c, hEddObject)).Where(h => h != IntPtr.Zero).ToArray();
        }

        /// <summary>The dictionary text of the key, or null when the dictionary has none.</summary>
        public static string EDDL_GetDictionaryString(IntPtr root, string key)
        {
            return Item(root) != null && key != null && CatalogManagerWrapper.Catalog.Dictionary.TryGetValue(key, out var text) ? text : null;
        }
    }
}
