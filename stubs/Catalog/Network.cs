// Host data standing in for the catalog's PC, PC interfaces and networks.
using System;
using Siemens.Automation.Edd.Base.EddlApiWrapper;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;

namespace Siemens.Automation.Edd.Base.CatalogManagerWrapper
{
    internal static partial class Catalog
    {
        private static void AddNetwork()
        {
            Component("/NET/PC/edd_pc__component");
            Component("/NET/PROFINET/profinet/edd_net_profinet__component");
            Component("/NET/PROFIBUS_DP/profibus_dp/edd_net_profibus_dp__component");
            foreach(var path in new[] {
                "/NET/PC/interface/com_port/edd_node_pc_interface_comport__component",
                "/NET/PC/interface/profibus/edd_node_pc_interface_profibus__component",
                "/NET/PC/interface/ethernet/edd_node_pc_interface_ethernet__component" })
            {
                var pcInterface = Component(path);
                pcInterface.Variable("assignedNetwork", VT_TYPES.VT_ASCII, string.Empty, "Network");
                pcInterface.Variable("assignedNetworkAsReference", VT_TYPES.VT_UNSIGNED_INTEGER32, 0u, "Network object");
                pcInterface.Variable("var_TargetNetwork", VT_TYPES.VT_UNSIGNED_INTEGER32, 0u, "Target network");
                CommandInterface(pcInterface, "AssignInterfaceToNetwork", "Assign to network", AssignInterfaceToNetwork, "TargetNetwork=var_TargetNetwork");
            }
        }

        /// <summary>Records the target network's name and object on the interface.</summary>
        private static int AssignInterfaceToNetwork(uint hInterface)
        {
            uint hNetwork = Convert.ToUInt32(Get(hInterface, "var_TargetNetwork"));
            string path = Path(hNetwork);
            if(path == null || !path.StartsWith("/NET/", StringComparison.Ordinal) || path.StartsWith("/NET/PC/", StringComparison.Ordinal))
            {
                return Done(hInterface, mEDD_STATUS.EDD_STS_ERR_ARGUMENT, "The target is no network");
            }
            Set(hInterface, "assignedNetwork", Name(hNetwork));
            Set(hInterface, "assignedNetworkAsReference", hNetwork);
            return Done(hInterface, mEDD_STATUS.EDD_STS_OK);
        }
    }
}
