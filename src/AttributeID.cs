using System;
using System.Linq;

namespace Siemens.Automation.Pdm
{
	/// <summary>
	/// Attribute id strings for raw device data, PDM settings and standard object attributes,
	/// grouped into nested structs that hold only constants.
	/// </summary>
	internal class AttributeID
	{
		public AttributeID()
		{

		}

		/// <summary>
		/// The attribute ids of the common attributes.
		/// </summary>
		public struct CommonAttribute
		{
			// Methods
			/// <summary>
			/// Raw data attribute that defines the (for the specified method) data that should be written during SilentMode. PCFile (type String) already contains the processed information read from the raw data.
			/// </summary>
			public const string METHOD_SILENTMODE = "id_Method_In_SilentMode";

			/// <summary>
			/// Raw data attribute for the communication status of the field device;
			/// DIAG_COMM_MESSAGE below refers to it.
			/// </summary>
			public const string DIAG_COMMUNICATION = "PDM_Diag_Status_Communication";
			/// <summary>
			/// Raw data attribute that defines the diagnosis status of the field device. PCFile (type String) already contains the processed information read from the raw data.
			/// </summary>
			public const string DIAG_STATUS = "PDM_Diag_Status_Diagnosis";
			/// <summary>
			/// Raw data attribute that defines the timestamp of the field device online diagnosis status (see PDM_Diag_Status_Diagnosis). PCFile (type String) already contains the processed information read from the raw data.
			/// </summary>
			public const string DIAG_TIMESTAMP = "PDM_Diag_Status_TimeStamp";
			/// <summary>
			/// Raw data attribute that defines the diagnosis message of the field device (see PDM_Diag_Status_Diagnosis). PCFile (type String) already contains the processed information read from the raw data.
			/// </summary>
			public const string DIAG_MESSAGE = "PDM_Diag_Rule_Message";

			/// <summary>
			/// Raw data attribute that defines the communication diagnosis message of the field device (see PDM_Diag_Status_Communication). PCFile (type String) already contains the processed information read from the raw data.
			/// </summary>
			public const string DIAG_COMM_MESSAGE = "PDM_Diag_Communication_Message";
		}

		/// <summary>
		/// The attribute ids of the PDM settings object.
		/// </summary>
		public struct SettingsAttribute
		{
			/// <summary>
			/// The path to the working directory, where templates and other files are stored. 
			/// </summary>
			public const string WORKINGDIR = "WorkingDirectory";
			/// <summary>
			/// The language of the Graphical User Interface. 
			/// </summary>
			public const string GUI_LANGUAGE = "GUI_Language";
			/// <summary>
			/// The path to an XSLT file to convert the exported XML file to another format.
			/// </summary>
			public const string PATH_EXPORTXSLT = "pdm_FILENAME_ExportXSLT";
			/// <summary>
			/// The export folder for project files (e.g. .xph file).
			/// </summary>
			public const string FOLDER_EXPORT = "pdm_FOLDER_Export";
			/// <summary>
			/// The path to the asset folder for asset import files.
			/// </summary>
			public const string FOLDER_EXPORT_ASSET = "pdm_FOLDER_ExportAsset";
			/// <summary>
			/// The path to a templates folder for export xslts used when creating an .xph export.
			/// </summary>
			public const string FOLDER_DOCUMENTS = "pdm_FOLDER_Documents";
			/// <summary>
			/// The path to the folder which contains the different messages of a project.
			/// </summary>
			public const string FOLDER_MESSAGE_PROTOCOL = "pdm_FOLDER_MessageProtocol";
			/// <summary>
			/// The path for the compare log file.
			/// </summary>
			public const string FOLDER_COMPARE_LOG = "pdm_FOLDER_CompareLog";
			/// <summary>
			/// The path to folder for calibration protocols.
			/// </summary>
			public const string FOLDER_CALIBRATION_PROTOCOL = "pdm_FOLDER_CalibrationProtocol";
			/// <summary>
			/// The path to folder for archiving.
			/// </summary>
			public const string FOLDER_ARCHIVES = "pdm_FOLDER_Archives";

			/// <summary>
			/// Indicates whether the message of a HART MUX station should be used when no long tag available.
			/// </summary>
			public const string PROJECT_HART_USE_MESSAGE_AS_LONGTAG = "HART_Use_Message_As_LongTag";
			/// <summary>
			/// Indicates whether the parameter view is shown in a table or a tree.
			/// </summary>
			public const string PROJECT_SHOWPARAMETERVIEW_AS_TABLE = "pdm_ShowParameterViewAsTable";
			/// <summary>
			/// The settings keys mix the "pdm_" prefix with unprefixed names, so each value has to
			/// be used exactly as written.
			/// </summary>
			public const string PROJECT_ACTIVE_DEVICETYPE_SELECTION = "pdm_PROJECT_ActiveDeviceTypeSelection";

			public const string COMM_IDENTCHECK_ENABLED = "IdentCheck_Enabled";
			public const string COMM_DIAGNOSIS_ENABLED = "Diagnosis_Enabled";

			public const string LOAD_SILENT = "pdm_LOAD_ExecuteInSilentMode";


			/// <summary>
			/// "Inconsitent" is part of the stored key; correcting the spelling would change the
			/// lookup string.
			/// </summary>
			public const string LOAD_TO_PC_TAG_MISMATCH = "pdm_LOAD_LoadToPC_ExecuteOnInconsitentTAG";
			public const string LOAD_TO_PC_SETTINGS = "LoadTo_PgPc_Settings";

			public const string LOAD_TO_DEVICE_TAG_MISMATCH = "pdm_LOAD_LoadToDevice_ExecuteOnInconsitentTAG";
			public const string LOAD_TO_DEVICE_SETTINGS = "LoadTo_Device_Settings";

			public const string LOAD_EXCLUDE_PASSIVATED_BLOCKS = "pdm_LOAD_ExcludePassivatedBlocks";

			/// <summary>
			/// Indicates whether an asset maintenance project should be imported into the current PH.
			/// </summary>
			public const string ASSET_MAINTENANCE_PROJECT = "pdm_MAINT_MaintenanceProject";
			/// <summary>
			/// Indicates whether an available device alarm should be directly transferred to the ident (visible via INFO).
			/// </summary>
			public const string ASSET_TRANSFER_MAINTENANCEALARM = "pdm_MAINT_TransferMaintenanceAlarm";
			/// <summary>
			/// Indicates the import mode like add or overwrite.
			/// </summary>
			public const string CATALOG_CATALOG_IMPORT_MODE = "CatalogImportMode";
			/// <summary>
			/// Indicates whether the catalogs should be auto-compiled after import.
			/// </summary>
			public const string CATALOG_COMPILE_AFTER_IMPORT = "CatalogCompileAfterImport";
			/// <summary>
			/// Indicates whether the semantic checking is activated when importing a catalog.
			/// </summary>
			public const string CATALOG_SEMANTICCHECKING = "pdm_DIM_SemanticChecking";
			/// <summary>
			/// Indicates whether the syntax checking is activated when importing a catalog.
			/// </summary>
			public const string CATALOG_SYNTAXCHECKING = "pdm_DIM_SyntaxChecking";
			/// <summary>
			/// Indicates the number of columns to be shown for the DIM view.
			/// </summary>
			public const string CATALOG_DIM_COLUMNS = "pdm_DIM_Columns";

			/// <summary>
			/// The auto-archive interval and size settings are separate keys that belong with
			/// CHANGELOG_AUTOARCHIVE.
			/// </summary>
			public const string CHANGELOG_ACTIVATED = "pdm_CHANGELOG_activated";
			public const string CHANGELOG_SHOWCOMMENTDIALOG = "pdm_CHANGELOG_ShowCommentDialog";
			public const string CHANGELOG_AUTOARCHIVE = "pdm_CHANGELOG_AutoArchive";
			public const string CHANGELOG_AUTOARCHIVEINTERVAL = "pdm_CHANGELOG_AutoArchiveInterval";
			public const string CHANGELOG_AUTOARCHIVESIZE = "pdm_CHANGELOG_AutoArchiveSize";

			/// <summary>
			/// Indicates whether object ids should be shown in the tree. 
			/// </summary>
			public const string SERVICE_DEBUG_SHOW_EDD_IDS = "pdm_DEBUG_Show_Edd_IDs";
			public const string SERVICE_DEBUG_SHOW_ONLINEDIALOGS = "pdm_DEBUG_Show_OnlineDialogs";
			/// <summary>
			/// These trace settings relate to the flag values in PDmTraceTypes.
			/// </summary>
			public const string SERVICE_TRACE_MODE = "TraceMode";
			public const string SERVICE_TRACE_LEVEL = "TraceLevel";
			public const string SERVICE_TRACE_FUNCTIONTYPE = "TraceFunctionType";
		}

		/// <summary>
		/// The attribute ids of the standard PDM attributes.
		/// </summary>
		public struct StandardAttribute
		{
			/// <summary>
			/// The locale-dependent name of the object. 
			/// </summary>
			public const string OBJECT_NAME = "EDD_ObjectName";

			/// <summary>
			/// The unique address of the field device as a numeric value.
			/// </summary>
			public const string ADDRESSING = "EDD_Addressing";
		}
	}
}
