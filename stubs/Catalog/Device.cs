// Host data standing in for a device in the catalog: a HART device with a tag, process values,
// diagnosis values and a write protection.
using Siemens.Automation.Edd.Base.EddlApiWrapper;

namespace Siemens.Automation.Edd.Base.CatalogManagerWrapper
{
    internal static partial class Catalog
    {
        private static EddDescription AddDevice()
        {
            var device = Component("/DEVICE/HART/REVISION/SIEMENS/HART_IDENT_HART6");
            device.Variable("TAG", VT_TYPES.VT_ASCII, string.Empty, "Tag", "Device.App.Ident.TAG");
            device.Variable("PV", VT_TYPES.VT_FLOAT, 0f, "Primary value");
            device.Variable("PV_Unit", VT_TYPES.VT_ENUMERATED, 0, "Unit").Options = new[] { "bar", "mbar", "Pa" };
            device.Variable("Damping", VT_TYPES.VT_DOUBLE, 0.0, "Damping");
            device.Variable("PDM_Diag_Status_Communication", VT_TYPES.VT_INTEGER32, 0, "Communication status", "Device.Diag.Communication.Status");
            device.Variable("PDM_Diag_Communication_Message", VT_TYPES.VT_ASCII, string.Empty, "Communication message", "Device.Diag.Communication.Message");
            device.Variable("PDM_Diag_Status_Diagnosis", VT_TYPES.VT_INTEGER32, 0, "Diagnosis status", "Device.Diag.Status");
            device.Variable("PDM_Diag_Rule_Message", VT_TYPES.VT_ASCII, string.Empty, "Diagnosis message", "Device.Diag.Message");
            device.Variable("PDM_Diag_Status_TimeStamp", VT_TYPES.VT_ASCII, string.Empty, "Diagnosis time", "Device.Diag.Timestamp");
            device.Variable("WriteProtection", VT_TYPES.VT_BOOLEAN, false, "Write protection", "Pdm.Device.App.Ident.ProjectSpecificWriteProtection");
            device.Menu("menu_Calibration", "Calibration", null, "PV", "Damping");
            device.Method("method_ZeroTrim", "Zero trim", null, null);
            return device;
        }
    }
}
