// Stand-in for the host program's EDD access layer: items of an object's EDD, names and roots,
// the system dictionary and the cyclic reads from the device.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Edd.Base.CatalogManagerWrapper;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.VariableInfo;

namespace Siemens.Automation.Pdm.Common.EddAccess.Items
{
    public interface IEddItem : IDisposable
    {
        string Name { get; }

        string Label { get; }

        List<IEddItem> ChildList { get; }

        int DoMethod();
    }

    public interface IEddItemBase
    {
        uint EddOmObject { get; }

        IntPtr EddlItem { get; }
    }

    /// <summary>An item of an object's EDD, seen from that object.</summary>
    public sealed class EddItem : IEddItem, IEddItemBase
    {
        private EddItem(IntPtr item, uint hEddObject)
        {
            EddlItem = item;
            EddOmObject = hEddObject;
        }

        /// <summary>The item with that handle, or null when there is none.</summary>
        public static IEddItem Create(IntPtr item, uint hEddObject)
        {
            return CEddlApiWrapper.EDDL_GetObjectName(item) == null ? null : new EddItem(item, hEddObject);
        }

        /// <summary>The item of that name in the object's EDD, or null when there is none.</summary>
        public static IEddItem Create(string sName, uint hEddObject)
        {
            var item = CEddlApiWrapper.EDDL_GetObject(EddManager.GetMetaRoot(hEddObject), sName, hEddObject);
            return item == IntPtr.Zero ? null : new EddItem(item, hEddObject);
        }

        public uint EddOmObject { get; }

        public IntPtr EddlItem { get; }

        public string Name => CEddlApiWrapper.EDDL_GetObjectName(EddlItem);

        public string Label => Convert.ToString(CEddlApiWrapper.EDDL_GetAttrValue(EddlItem, EDDL_ATTRID.EDDL_ATTR_LABEL, EddOmObject));

        public List<IEddItem> ChildList => CEddlApiWrapper.EDDL_GetChildren(EddlItem, EddOmObject).Select(c => (IEddItem)new EddItem(c, EddOmObject)).ToList();

        public int DoMethod()
        {
            return CEddOMApiWrapper.EDD_DoMethod(EddOmObject, Name);
        }

        public void Dispose()
        {
        }
    }
}

namespace Siemens.Automation.Pdm.Common.EddAccess
{
    public static class EddManager
    {
        public static IntPtr GetMetaRoot(uint hEddObject)
        {
            IntPtr root = IntPtr.Zero;
            CEddOMApiWrapper.EDD_GetEDDRoot(hEddObject, ref root);
            return root;
        }

        public static string GetObjectName(IntPtr item, uint hEddObject)
        {
            return CEddlApiWrapper.EDDL_GetObjectName(item);
        }
    }
}

namespace Siemens.Automation.Pdm.Common.EddAccess.ResourceService
{
    public sealed class ResourceService
    {
        private static readonly ResourceService s_Instance = new ResourceService();

        public static ResourceService GetInstance()
        {
            return s_Instance;
        }

        /// <summary>The system dictionary's text of the key, or the key itself.</summary>
        public string GetSystemDictionaryString(string sKey)
        {
            return Catalog.Dictionary.TryGetValue(sKey, out var text) ? text : sKey;
        }
    }
}
