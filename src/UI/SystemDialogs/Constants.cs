using System.Linq;

namespace Siemens.Automation.Pdm.UI.SystemDialogs
{
  /// <summary>
  /// Shared constants for the system dialog framework, with nested structs for catalog paths,
  /// icons, messages, the PC interface and data folders.
  /// </summary>
  internal class Constants
  {
		#region Constants regarding System Dialog Framework

	  /// <summary>
	  /// The value 1 identifies the settings object.
	  /// </summary>
	  public const uint SETTINGS_OBJECT = 1;
	  // Constant for System Call FE filter of type category.
	  public const string FILTER_FEATUREEXTENSTION_TYPE = "PDM_SYSTEMCALL";

		// The character to separate  the object reference from the command type
	  public const char ARGUMENT_SEPARATOR = ':';

		/// <summary>
		/// additional suffix for the property containing the loaded object reference id
		/// </summary>
	  public const string ARGUMENTSUFFIX_OBJECTREFERENCE = "OBJECT_REFERENCE";

	  /// <summary>
	  /// The verbatim string holds four characters: backslash, question mark, exclamation mark and
	  /// tilde. Each one is treated as invalid in a tag.
	  /// </summary>
	  public const string TAG_INVALID_CHARACTERS = @"\?!~";

	  /// <summary>
	  /// Replacement string for characters that are not allowed in XML.
	  /// </summary>
	  public const string XML_REPLACE_BY_CHAR = "_";

	  public const string CATALOG_IMAGE_FOLDER = "_images";

	  /// <summary>
	  /// Temporary object should stay hidden
	  /// These formats must be used when creating temporary objects (Ex: for HeadMonitor), otherwise if-statement for filtering will fail.
	  /// </summary>
	  public const string FORMAT_TEMPORARY_OBJECTNAME = "$--- LIFELIST {0} ---$";

		#endregion

		#region Constants regarding structures

		/// <summary>
		/// The root sections combined with the separator give the COMPONENTPATH_* prefixes, for
		/// example "/" + "NET" gives "/NET".
		/// </summary>
		public struct Catalog
		{
			/// <summary>
			/// The component path separator as a char.
			/// </summary>
			public const char PATHSEPARATOR_CHAR = '/';
			/// <summary>
			/// The component path separator as a string.
			/// </summary>
			public const string PATHSEPARATOR = "/";
			/// <summary>
			/// Defines the root component of PDM systems objects.
			/// </summary>
			public const string SECTION_SYSTEM = "SYSTEM";
			/// <summary>
			/// Defines the root component of PDM networks (master components).
			/// </summary>
			public const string SECTION_NET = "NET";
			/// <summary>
			/// Defines the root component of PDM nodes.
			/// </summary>
			public const string SECTION_NODE = "NODE";
			/// <summary>
			/// Defines the root component of PDM devices (Device + Protocol).
			/// </summary>
			public const string SECTION_DEVICE = "DEVICE";
			/// <summary>
			/// Protocol segments are the second path level under DEVICE, NET or NODE, for example
			/// "/DEVICE/HART".
			/// </summary>
			public const string PROTOCOL_DATA_OBJECTS = "DATA_OBJECTS";
			public const string PROTOCOL_DSGW = "S7DSGW";
			public const string PROTOCOL_ETHERNET = "ETHERNET";
			public const string PROTOCOL_PROFIBUS = "PROFIBUS";
			public const string PROTOCOL_PROFINET = "PROFINET";
			public const string PROTOCOL_PROFIBUS_DP = "PROFIBUS_DP";
			public const string PROTOCOL_PROFIBUS_PA = "PROFIBUS_PA";
			public const string PROTOCOL_HART = "HART";
			public const string PROTOCOL_HARTSERVER = "HARTSERVER";
			public const string PROTOCOL_FF = "FF";

			public const string DEVICE_PROFINET = "/DEVICE/PROFINET";
			/// <summary>
			/// "/DEVICE/PROFIBUS" is also a prefix of the _DP and _PA paths, so a StartsWith check
			/// against it matches all three.
			/// </summary>
			public const string DEVICE_PROFIBUS = "/DEVICE/PROFIBUS";
			public const string DEVICE_PROFIBUS_DP = "/DEVICE/PROFIBUS_DP";
			public const string DEVICE_PROFIBUS_PA = "/DEVICE/PROFIBUS_PA";
			public const string DEVICE_HART = "/DEVICE/HART";
			public const string DEVICE_FF = "/DEVICE/FF";
			public const string DEVICE_MODBUS = "/DEVICE/MODBUS";

			public const string COMPONENTPATH_SYSTEM = "/SYSTEM";
			public const string COMPONENTPATH_NET = "/NET";
			public const string COMPONENTPATH_NODE = "/NODE";
			public const string COMPONENTPATH_DEVICE = "/DEVICE";
			public const string COMPONENTPATH_SYSTEMDIALOGS = "/SYSTEM/DIALOGS";
			public const string COMPONENTPATH_SYSTEMVIEWS = "/SYSTEM/VIEWS";
			public const string COMPONENTPATH_PDM_SETTINGS = "/SYSTEM/DIALOGS/pdm_SystemDialog_Settings";

			public const string COMPONENTPATH_SYSTEMDIALOG_EMPTY = "/SYSTEM/DIALOGS/pdm_SystemDialog_Empty";
		}

		/// <summary>
		/// Image key entries used by PDM.
		/// </summary>
		public struct IconKey
		{
			// structure
			public const string CONTAINER = "imagekey_pdm_folderDevice";
			/// <summary>
			/// Image list keys; the values must match the keys registered in the image list.
			/// </summary>
			public const string PC = "imagekey_pdm_pc";
			public const string INTERFACE = "imagekey_pdm_iface";
			public const string NETWORK = "imagekey_pdm_net";
			public const string MASTER = "imagekey_pdm_master";
			public const string NODE = "imagekey_pdm_node2";
			public const string DEVICE = "imagekey_pdm_device";
			public const string BLOCK = "imagekey_pdm_block";

			// status
			public const string STATUS_NONE = "imagekey_pdm_progress_empty";
			public const string STATUS_RUNNING = "imagekey_pdm_progress_running";
			public const string STATUS_OK = "imagekey_pdm_progress_ok";
			public const string STATUS_WARNING = "imagekey_pdm_progress_warning";
			public const string STATUS_ERROR = "imagekey_pdm_progress_error";
			public const string STATUS_LOCKED = "imagekey_pdm_locked_object";
			public const string STATUS_PROTECTED = "imagekey_pdm_protected_object";
			public const string STATUS_NOTSUPPORTED = "imagekey_pdm_progress_notSupported";
			public const string STATUS_COMM_ERROR = "imagekey_pdm_diag_communication_error";

			public const string DEACTIVATED_COMPONENT = "imagekey_pdm_deactivated_component";
			public const string DEACTIVATED_BLOCK = "imagekey_pdm_diag_ffblock_deactivated";
			public const string DEACTIVATED_NET = "imagekey_pdm_deactivated_net";
			public const string DEACTIVATED_NODE = "imagekey_pdm_deactivated_node";

			public const string UNKNOWN_BLOCK = "imagekey_pdm_diag_ffblock_questionmark";
			public const string UNKNOWN_DEVICE = "imagekey_pdm_diag_questionmark";
		}

		/// <summary>
		/// Message keys entries used by PDM.
		/// </summary>
		public struct MessageKey
		{
			/// <summary>
			/// Localization lookup keys; each value must match an entry in the message resources.
			/// </summary>
			public const string LICENSE_NONE = "msg_LICENSE_NONE";
			public const string LICENSE_UNLIMITED_TAGS = "msg_LICENSE_UNLIMITED_TAGS";
			public const string LICENSE_LIMITED_TAGS = "msg_LICENSE_LIMITED_TAGS";
			public const string INVALID_OBJECTNAME = "msg_INVALID_object_name";

			public const string COMM_STATUS = "msg_COMM_STATUS";

			//action template
			public const string ACTION_STARTED = "msg_ACTION_STARTED";
			public const string ACTION_RUNNING = "msg_ACTION_RUNNING";
			public const string ACTION_CANCELED = "msg_ACTION_CANCELED";
			public const string ACTION_FAILED = "msg_ACTION_FAILED";
			public const string ACTION_FAILED_ERRORINFO = "msg_ACTION_FAILED_ERRORINFO";
			public const string ACTION_FINISHED = "msg_ACTION_FINISHED";
			public const string ACTION_FINISHED_INFO = "msg_ACTION_FINISHED_INFO";
			public const string ACTION_FINISHED_ERROR = "msg_ACTION_FINISHED_ERROR";
			public const string ACTION_FINISHED_WARNING = "msg_ACTION_FINISHED_WARNING";
			public const string ACTION_FINISHED_OK = "msg_ACTION_FINISHED_OK";
			public const string ACTION_FINISHED_NotSupported = "msg_ACTION_FINISHED_NotSupported";

			//write protected
			public const string ACTION_FAILED_ObjectLocked = "msg_ACTION_FAILED_ObjectLocked";
			public const string ACTION_FAILED_ProjectSpecificWriteProtection = "msg_ACTION_FAILED_ProjectSpecificWriteProtection";
			public const string INFO_ProjectSpecificWriteProtection = "msg_INFO_ProjectSpecificWriteProtection";
			public const string INFO_FunctionNotSupported = "msg_INFO_FunctionNotSupported";

			//import template
			public const string ACTION_STARTED_IMPORT_Parameter = "msg_ACTION_STARTED_IMPORT_Parameter";
			public const string ACTION_STARTED_IMPORT_StructureInfo = "msg_ACTION_STARTED_IMPORT_StructureInfo";
			public const string IMPORT_ERROR_IgnoreObject = "msg_IMPORT_ERROR_IgnoreObject";
			public const string IMPORT_ERROR_CreateObject = "msg_IMPORT_ERROR_CreateObject";
			public const string IMPORT_ERROR_CreateObjectAtRedundancySlave = "msg_IMPORT_ERROR_CreateObjectAtRedundancySlave";
			public const string IMPORT_ERROR_InvalidAddress = "msg_IMPORT_ERROR_InvalidAddress";
			public const string IMPORT_ERROR_NoParameterFile = "msg_IMPORT_ERROR_NoParameterFile";
			public const string IMPORT_ERROR_DeviceTypeMismatch = "msg_IMPORT_ERROR_DeviceTypeMismatch";
			public const string IMPORT_INFO_NotAllParametersImported = "msg_IMPORT_INFO_NotAllParametersImported";
			public const string IMPORT_INFO_ObjectNumberMismatch = "msg_IMPORT_INFO_ObjectNumberMismatch";
			public const string IMPORT_ObjectCreated = "msg_IMPORT_ObjectCreated";
			public const string IMPORT_ObjectCreated_Address = "msg_IMPORT_ObjectCreated_Address";
		}

		/// <summary>
		/// Miscellaneous constants regarding PC interface.
		/// </summary>
		public struct PCInterface
		{
			/// <summary>
			/// The identifier of the PC interface method which assigns a network object to the interface.
			/// </summary>
			public const string METHOD_ASSIGN_NETWORK = "AssignInterfaceToNetwork";
			/// <summary>
			/// The name of the input variable for the assigned network name.
			/// </summary>
			public const string ASSIGNED_NETWORK_NAME = "assignedNetwork";
			/// <summary>
			/// The name of the input variable for the assigned network reference.
			/// </summary>
			public const string ASSIGNED_NETWORK_REF = "assignedNetworkAsReference";
			/// <summary>
			/// The name of the input variable for the assigned interface name.
			/// </summary>
			public const string ASSIGNED_INTERFACE_NAME = "assignedInterface";
			/// <summary>
			/// The name of the input variable for the assigned interface references.
			/// </summary>
			public const string ASSIGNED_INTERFACE_REF = "assignedInterfaceAsReference";
			/// <summary>
			/// The S7 Access Point to connect to.
			/// </summary>
			public const string S7_ACCESSPOINT = "S7LogDevName";
			/// <summary>
			/// The setting for the S7 ACcess Point dialog results in the situation when the user presses the ESC button.
			/// </summary>
			public const string S7_ACCESSPOINT_S7ONLINE = "S7ONLINE";

		}

		/// <summary>
		/// Contains misc constants regarding PDM data
		/// </summary>
		public struct PdmData
		{
			/// <summary>
			/// Default folder names, each with a matching folder setting in
			/// AttributeID.SettingsAttribute.
			/// </summary>
			public const string FOLDER_TEMPLATES = "Templates";
			public const string FOLDER_EXPORT = "Export";
			public const string FOLDER_ASSET = "Asset";
			public const string FOLDER_DOCUMENTS = "Documents";
			public const string FOLDER_ARCHIVES = "Archives";
			public const string FOLDER_PROTOCOL = "Protocol";
			public const string FOLDER_COMPARE_LOG = "CompareLog";
			public const string FOLDER_MESSAGE_PROTOCOL = "Messages";
			public const string FOLDER_CALIBRATION_PROTOCOL = "CalibrationProtocol";
		}

		#endregion
	}
}
