// Stand-in for the host program's feature-extension manager: it creates the feature extensions of
// the loaded assemblies, keeps their exports by name and calls them by name.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Pdm.Common.FeatureExtensions.ServiceProvider;

namespace Siemens.Automation.Pdm.Common.FeatureExtensions.ServiceProvider
{
    public interface ITargetServiceProvider
    {
    }
}

namespace Siemens.Automation.Pdm.Common.FeatureExtensions
{
    public delegate int ExtensionMethodDelegate(uint hEddObject, string sArgument);

    public interface IRegisterExtensionMethod
    {
        void RegisterCallExtensionMethod(string sName, ExtensionMethodDelegate method);

        void UnregisterCallExtensionMethod(string sName);
    }

    public interface IFeatureExtension
    {
        void RegisterExports(IRegisterExtensionMethod hostObject);

        void UnregisterExports(IRegisterExtensionMethod hostObject);
    }

    public sealed class FeatureExtensionManager : IRegisterExtensionMethod, ITargetServiceProvider
    {
        private static FeatureExtensionManager s_Instance;
        private static readonly object s_Sync = new object();
        private readonly Dictionary<string, ExtensionMethodDelegate> m_Exports = new Dictionary<string, ExtensionMethodDelegate>();

        /// <summary>The feature extensions created on first use.</summary>
        public IList<IFeatureExtension> Extensions { get; } = new List<IFeatureExtension>();

        public static FeatureExtensionManager GetInstance()
        {
            lock(s_Sync)
            {
                if(s_Instance == null)
                {
                    s_Instance = new FeatureExtensionManager();
                    var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes)
                        .Where(t => typeof(IFeatureExtension).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);
                    foreach(var type in types)
                    {
                        var extension = (IFeatureExtension)Activator.CreateInstance(type, (ITargetServiceProvider)s_Instance);
                        s_Instance.Extensions.Add(extension);
                        extension.RegisterExports(s_Instance);
                    }
                }
                return s_Instance;
            }
        }

        private static IEnumerable<Type> LoadableTypes(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch(System.Reflection.ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        public void RegisterCallExtensionMethod(string sName, ExtensionMethodDelegate method)
        {
            lock(m_Exports)
            {
                m_Exports[sName] = method;
            }
        }

        public void UnregisterCallExtensionMethod(string sName)
        {
            lock(m_Exports)
            {
                m_Exports.Remove(sName);
            }
        }

        public bool HasExtensionMethod(string sName)
        {
            lock(m_Exports)
            {
                return m_Exports.ContainsKey(sName);
            }
        }

        /// <summary>Calls the export of that name; throws KeyNotFoundException when none is registered.</summary>
        public int CallExtensionMethod(string sName, uint hEddObject, string sArgument)
        {
            ExtensionMethodDelegate method;
            lock(m_Exports)
            {
                method = m_Exports[sName];
            }
            return method(hEddObject, sArgument);
        }
    }
}
