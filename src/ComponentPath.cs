/*
 * Holds catalog component paths as slash-separated strings whose first segment names a catalog
 * section, SYSTEM, NET, NODE or DEVICE, matching the section names in Constants.Catalog. Under
 * DEVICE the second segment is the protocol, spelled like the Constants.Catalog protocol names
 * such as PROFIBUS_DP, HART or S7DSGW. The class carries no logic; callers compare or build paths
 * from these exact strings.
 */
namespace Siemens.Automation.Pdm
{
	internal class ComponentPath
	{
		public const string CONTAINER = "/SYSTEM/CONTAINER/edd_container__component";

		public const string NETCOMP_PC = "/NET/PC/edd_pc__component";
		public const string NETCOMP_PLC = "/NET/PLC/edd_plc__component";
		public const string NETCOMP_CP = "/NET/PLC/edd_plc_cp__component";
		public const string INTERFACE_COMPORT = "/NET/PC/interface/com_port/edd_node_pc_interface_comport__component";
		public const string INTERFACE_PROFIBUS = "/NET/PC/interface/profibus/edd_node_pc_interface_profibus__component";
		/// <summary>
		/// INTERFACE_ETHERNET and INTERFACE_PROFINET hold the same path, so both refer to one
		/// Ethernet interface component and code cannot tell them apart by value.
		/// </summary>
		public const string INTERFACE_ETHERNET = "/NET/PC/interface/ethernet/edd_node_pc_interface_ethernet__component";
		public const string INTERFACE_PROFINET = "/NET/PC/interface/ethernet/edd_node_pc_interface_ethernet__component";

		public const string NET_PROFINET = "/NET/PROFINET/profinet/edd_net_profinet__component";
		public const string NET_PROFIBUS_DP = "/NET/PROFIBUS_DP/profibus_dp/edd_net_profibus_dp__component";
		public const string NET_HART_MODEM = "/NET/HART/hart_modem/edd_net_hart_modem__component";
		public const string NET_HART_INTERFACE = "/NET/HART/hart_interface/edd_net_hart_interface__component";
		public const string NET_FF = "/NET/FF/ff/edd_net_ff__component";
		public const string NET_HARTSERVER = "/NET/HARTSERVER/hartserver/edd_net_hartserver__component";
		public const string NET_HARTSERVER_MUX = "/NET/HARTSERVER/hartserver/edd_net_hartserver_multiplexer__component";

		/// <summary>
		/// This path ends without the __component suffix that the other NET and NODE entries carry,
		/// so a check on that suffix does not match it.
		/// </summary>
		public const string NODE_GENERIC = "/NODE/GENERIC/edd_node_generic";
		public const string NODE_PROFIBUS_DP = "/NODE/PROFIBUS_DP/profibus_dp__component";
		public const string NODE_PROFINET = "/NODE/PROFINET/profinet/edd_node_profinet__component";
		public const string NODE_HART_RIO = "/NODE/HART/hart_rio/hart_rio_node__component";
		public const string NODE_HART_MODEM = "/NODE/HART/hart_modem/hart_modem__component";
		public const string NODE_HART_INTERFACE = "/NODE/HART/hart_interface/hart_interface__component";
		public const string NODE_FF = "/NODE/FF/ff/edd_node_ff__component";
		public const string NODE_HARTSERVER = "/NODE/HARTSERVER/hartserver/edd_node_hartserver__component";

		/// <summary>
		/// The default device lives under /SYSTEM rather than /DEVICE, so a test on the DEVICE
		/// section prefix does not find it.
		/// </summary>
		public const string DEVICE_DEFAULT = "/SYSTEM/COMPONENTS/DEFAULT/pdm_default_edd";
		public const string DEVICE_DEFAULT_PROFIBUS_DP = "/DEVICE/PROFIBUS_DP/PROFILE/SIEMENS/PROFIL_I__M";
		public const string DEVICE_DEFAULT_PROFIBUS_PA = "/DEVICE/PROFIBUS_PA/PROFILE/IDENTNEUTRAL/SIEMENS/PA139706";
		public const string DEVICE_DEFAULT_PROFINET = "/DEVICE/PROFINET/PROFILE/IDENTNEUTRAL/SIEMENS/PROFILE_I&M";
		public const string DEVICE_DEFAULT_HART5 = "/DEVICE/HART/REVISION/SIEMENS/HART_IDENT";
		public const string DEVICE_DEFAULT_HART6 = "/DEVICE/HART/REVISION/SIEMENS/HART_IDENT_HART6";
		public const string DEVICE_DEFAULT_HART7 = "/DEVICE/HART/REVISION/SIEMENS/HART_IDENT_HART7";
		/// <summary>
		/// DEVICE_DEFAULT_HART has the same value as DEVICE_DEFAULT_HART6, so the generic HART
		/// default resolves to the HART 6 identity component.
		/// </summary>
		public const string DEVICE_DEFAULT_HART = "/DEVICE/HART/REVISION/SIEMENS/HART_IDENT_HART6";

		public const string DEVICE_DATA_ASSETMON = "/DEVICE/DATA_OBJECTS/CFC/SIEMENS/ASSETMON";

		public const string DEVICE_S7DSGW_GATEWAY = "/DEVICE/S7DSGW/NETWORK_COMPONENT/SIEMENS/S7DSGWGATEWAYS/S7DSGWGATEWAY";
		/// <summary>
		/// The four gateway line paths differ only in their final digit, 1 to 4.
		/// </summary>
		public const string DEVICE_S7DSGW_GATEWAY_LINE1 = "/DEVICE/S7DSGW/NETWORK_COMPONENT/SIEMENS/S7DSGWGATEWAYS/GATEWAY_LINES1";
		public const string DEVICE_S7DSGW_GATEWAY_LINE2 = "/DEVICE/S7DSGW/NETWORK_COMPONENT/SIEMENS/S7DSGWGATEWAYS/GATEWAY_LINES2";
		public const string DEVICE_S7DSGW_GATEWAY_LINE3 = "/DEVICE/S7DSGW/NETWORK_COMPONENT/SIEMENS/S7DSGWGATEWAYS/GATEWAY_LINES3";
		public const string DEVICE_S7DSGW_GATEWAY_LINE4 = "/DEVICE/S7DSGW/NETWORK_COMPONENT/SIEMENS/S7DSGWGATEWAYS/GATEWAY_LINES4";
		public const string DEVICE_STATION = "/DEVICE/S7DSGW/NETWORK_COMPONENT/SIEMENS/STATION";
		public const string DEVICE_LINK_YLINK = "/DEVICE/PROFIBUS_DP/NETWORK_COMPONENT/SIEMENS/YLINK";
		public const string DEVICE_LINK_DPPALINK = "/DEVICE/PROFIBUS_DP/NETWORK_COMPONENT/SIEMENS/DPPALINK";
		public const string DEVICE_LINK_DPPAKOPLER = "/DEVICE/PROFIBUS_DP/NETWORK_COMPONENT/SIEMENS/DP__PA__KOPPLER";
		public const string DEVICE_LINK_FFLINK = "/DEVICE/PROFIBUS_DP/NETWORK_COMPONENT/SIEMENS/FFLINK";
		/// <summary>
		/// The multiplexer station and panel sit under /DEVICE/HARTSERVER, while the multiplexer
		/// network itself is under /NET/HARTSERVER as NET_HARTSERVER_MUX.
		/// </summary>
		public const string DEVICE_HARTSERVER_MUX_STATION = "/DEVICE/HARTSERVER/hartserver/edd_hartserver_multiplexer_station__component";
		public const string DEVICE_HARTSERVER_MUX_PANEL = "/DEVICE/HARTSERVER/hartserver/edd_hartserver_multiplexer_panel__component";
	}
}
