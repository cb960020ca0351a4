/*
 * Collects the dotted purpose keys under which device and system attributes are looked up, as
 * plain string constants with no logic. Keys form a hierarchy by prefix: identity data under
 * Device.App.Ident and its Pdm-prefixed extension, type data under Device.Type.Ident, diagnosis
 * under Device.Diag, and keys for dialogs, views, calibration protocols and the life list under
 * PDM.System. Lookups match these exact strings, so the mixed casing of the Pdm. and PDM. prefixes
 * is part of each key and must be kept as written.
 */
using System;
using Siemens.Automation.Edd.Base.TraceWrapper;

namespace Siemens.Automation.Pdm
{
	internal class AttributePurpose
	{
		public const string TAG = "Device.App.Ident.TAG";
		public const string DESCRIPTION = "Device.App.Ident.Description";
		public const string MESSAGE = "Device.App.Ident.Message";
		public const string INSTALLDATE = "Device.App.Ident.InstallDate";
		public const string ASSETID = "Device.App.Ident.AssetID";
		public const string OKZ = "Device.App.Ident.AssetMonOKZ";
		/// <summary>
		/// Keys starting with Pdm.Device.App.Ident extend the Device.App.Ident group, but a prefix
		/// test for Device.App.Ident alone does not match them because they begin with Pdm.
		/// </summary>
		public const string PRIORITY = "Pdm.Device.App.Ident.Priority";
		public const string PDM_DEVICECHECKED = "Pdm.Device.App.Ident.DeviceChecked";
		public const string PDM_DEVICECHECKED_DATE = "Pdm.Device.App.Ident.DeviceCheckedDate";
		public const string PDM_PROJECTSPECIFIC_WRITEPROTECTION = "Pdm.Device.App.Ident.ProjectSpecificWriteProtection";
		public const string PDM_PROJECTSPECIFIC_WRITEPROTECTION_DATE = "Pdm.Device.App.Ident.ProjectSpecificWriteProtectionDate";
		public const string TYPE = "Device.Type.Ident.Type";
		public const string MANUFACTURER = "Device.Type.Ident.Manufacturer";
		public const string ORDERNUMBER = "Device.Type.Ident.OrderNumber";
		/// <summary>
		/// Unlike its neighbours this key has neither a Type nor an App segment, so a filter on the
		/// Device.Type.Ident or Device.App.Ident prefix does not catch it.
		/// </summary>
		public const string SERIALNUMBER = "Device.Ident.SerialNumber";
		public const string HARDWAREREVISION = "Device.Type.Ident.HwRevision";
		public const string SOFTWAREREVISION = "Device.Type.Ident.SwRevision";
		public const string PROFILEREVISION = "Device.Type.Ident.ProfileRevision";
		/// <summary>
		/// These diagnosis keys share their names with constants in AttributeID.CommonAttribute,
		/// but the strings differ (Device.Diag.Status here, PDM_Diag_Status_Diagnosis there), so a
		/// purpose key cannot stand in for an attribute id.
		/// </summary>
		public const string DIAG_COMM_STATUS = "Device.Diag.Communication.Status";
		public const string DIAG_COMM_MESSAGE = "Device.Diag.Communication.Message";
		public const string DIAG_STATUS = "Device.Diag.Status";
		public const string DIAG_MESSAGE = "Device.Diag.Message";
		public const string DIAG_TIMESTAMP = "Device.Diag.Timestamp";
		public const string DIAG_BLOCK_CONNECTED = "Device.Diag.BlockConnected";
		public const string PDM_TEXT1 = "Pdm.Device.App.Ident.Text1";
		public const string PDM_TEXT2 = "Pdm.Device.App.Ident.Text2";
		public const string PDM_TEXT3 = "Pdm.Device.App.Ident.Text3";
		public const string PDM_CREATOR = "Pdm.Device.App.Ident.Creator";
		public const string PDM_LASTMODIFICATIONDATE = "Pdm.Device.App.Ident.LastModificationDate";
		public const string PDM_COMMENT = "Pdm.Device.App.Ident.Comment";
		public const string PDM_CREATIONDATE = "Pdm.Device.App.Ident.CreationDate";
		public const string PDM_LASTCOMMUNICATIONDATE = "Pdm.Device.App.Ident.LastCommunicationDate";
		public const string PDM_OBJECTPATH = "Pdm.Device.App.Ident.ObjectPath";
		public const string PDM_SYSTEMCONFIGURATION = "Pdm.Device.App.Ident.SystemConfiguration";
		public const string PDM_REDUNDANCYMASTER = "Pdm.Device.App.Ident.RedundancyMaster";
		public const string PDM_ADDRESSING = "Pdm.Device.App.Ident.Addressing";
		public const string PDM_BLOCKINDEX = "Pdm.Device.App.Ident.BlockIndex";
		public const string PDM_SYSTEMPERSISTENCE_TEMPORARY = "Pdm.System.Persistence.IsTemporary";
		public const string PDM_SYSTEM_COMMANDINTERFACE = "PDM.System.CommandInterface";
		/// <summary>
		/// Dialog keys nest under PDM.System.Dialog, so the result key and the three parameter keys
		/// all share that prefix, and a prefix test on it selects the whole group.
		/// </summary>
		public const string PDM_SYSTEMDIALOG = "PDM.System.Dialog";
		public const string PDM_SYSTEMDIALOG_RESULT = "PDM.System.Dialog.Result";
		public const string PDM_SYSTEMDIALOG_CONTEXT = "PDM.System.Dialog.Parameter.Context";
		public const string PDM_SYSTEMDIALOG_INPARAM = "PDM.System.Dialog.Parameter.Input";
		public const string PDM_SYSTEMDIALOG_OUTPARAM = "PDM.System.Dialog.Parameter.Output";
		public const string PDM_SYSTEMVIEW = "PDM.System.View";
		public const string PDM_SYSTEMVIEW_CONTEXT = "PDM.System.View.Parameter.Context";
		public const string PDM_SYSTEMVIEW_CLOSE = "PDM.System.View.Close";
		public const string PDM_SYSTEMVIEW_CONTENT = "PDM.System.View.Content";
		public const string PDM_SYSTEMVIEW_MENUBAR = "PDM.System.View.MenuBar";
		public const string PDM_SYSTEMVIEW_TOOLBAR = "PDM.System.View.ToolBar";
		public const string PDM_SYSTEMVIEW_STATUSBAR = "PDM.System.View.StatusBar";
		public const string PDM_SYSTEMVIEW_HELPENTRYPOINT = "PDM.System.View.HelpEntryPoint";
		public const string PDM_SYSTEMVIEW_POSTINITIALIZEACTION = "PDM.System.View.PostInitializeAction";
		public const string PDM_CALIBRATIONPROTOCOL_MEASURINGDATA = "PDM.System.CalibrationProtocol.MeasuringData";
		public const string PDM_CALIBRATIONPROTOCOL_ATTACHMENTS = "PDM.System.CalibrationProtocol.Attachments";
		public const string PDM_CALIBRATIONPROTOCOL_SIGNATURE = "PDM.System.CalibrationProtocol.Signature";
		/// <summary>
		/// Life-list keys share the PDM.System.LifeList prefix and split into Scan, Cursor and
		/// Progress subgroups.
		/// </summary>
		public const string PDM_LIFELIST_SCAN_MIN_ADDRESS = "PDM.System.LifeList.Scan.MinAddress";
		public const string PDM_LIFELIST_SCAN_MAX_ADDRESS = "PDM.System.LifeList.Scan.MaxAddress";
		public const string PDM_LIFELIST_CURSOR_SELECTED_OBJECT = "PDM.System.LifeList.Cursor.SelectedObject";
		public const string PDM_LIFELIST_PROGRESS_VALUE = "PDM.System.LifeList.Progress.Value";
		public const string PDM_LIFELIST_PROGRESS_BUSY = "PDM.System.LifeList.Progress.Busy";
	}
}
