/*
 * Tests the command interface for project objects: create, rename, readdress and delete objects,
 * assign an interface to a network, export and import, load values between object and device, read
 * diagnostics and run a dialog's command method. Each command returns an mEDD_STATUS and a
 * message. Tests compare the status with mEDDSTATUS_OK, or check that it is negative on failure.
 * BuiltinDialogTests imports the static helpers Create, Get, Set and Online through using static.
 * Values set on the object that Online returns play the device side.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.ResourceService;
using Siemens.Automation.Pdm.UI.SystemDialogs;
using Xunit;

namespace SystemDialogs.Tests
{
    public class CommandInterfaceTests
    {
        /// <summary>
        /// Component paths of the PC station and of the HART device that the tests create.
        /// </summary>
        internal const string PC = "/NET/PC/edd_pc__component";
        internal const string Device = "/DEVICE/HART/REVISION/SIEMENS/HART_IDENT_HART6";

        /// <summary>
        /// Creates an object under parent, 0 unless given, and fails the test unless the status is
        /// OK. path and name go by ref into the call, so only these parameter copies can change,
        /// never the caller's strings.
        /// </summary>
        internal static uint Create(string path, string name, uint parent = 0, uint address = 0)
        {
            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, CommandInterface.PdmObjectCreate(parent, ref path, ref name, address, out uint hEddObject, out _));
            return hEddObject;
        }

        /// <summary>
        /// Reads an attribute and asserts status 0. The value comes back boxed in its own type, so
        /// callers compare with typed literals such as 5u or 12.5f.
        /// </summary>
        internal static object Get(uint hEddObject, string name)
        {
            object value = null;
            Assert.Equal(0, CEddOMApiWrapper.EDD_GetAttribute(hEddObject, name, ref value));
            return value;
        }

        internal static void Set(uint hEddObject, string name, object value)
        {
            Assert.Equal(0, CEddOMApiWrapper.EDD_SetAttribute(hEddObject, name, value));
        }

        /// <summary>
        /// Returns the handle of the online counterpart. The status is ignored, and hOnline stays 0
        /// unless the call sets it.
        /// </summary>
        internal static uint Online(uint hEddObject)
        {
            uint hOnline = 0;
            CEddOMApiWrapper.EDD_GetOnlineObject(hEddObject, ref hOnline);
            return hOnline;
        }

        /// <summary>
        /// An object counts as existing when reading its EDD_ObjectName gives a status of 0 or
        /// more. Deleted handles are expected to give a negative one.
        /// </summary>
        private static bool Exists(uint hEddObject)
        {
            object value = null;
            return CEddOMApiWrapper.EDD_GetAttribute(hEddObject, "EDD_ObjectName", ref value) >= 0;
        }

        [Fact]
        public void ObjectsAreCreatedRenamedReaddressedAndDeletedWithTheirChildren()
        {
            uint hPC = Create(PC, "PC");
            string path = Device, name = "FT101";
            // The device is created under hPC with address 5, read back from EDD_Addressing as the
            // uint 5u.
            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, CommandInterface.PdmObjectCreate(hPC, ref path, ref name, 5, out uint hDevice, out string message));
            Assert.Equal("FT101", Get(hDevice, "EDD_ObjectName"));
            Assert.Equal(5u, Get(hDevice, "EDD_Addressing"));

            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, CommandInterface.PdmObjectNameChange(hDevice, "FT102", out message));
            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, CommandInterface.PdmObjectAddressChange(hDevice, 7, out message));
            Assert.Equal("FT102", Get(hDevice, "EDD_ObjectName"));
            Assert.Equal(7u, Get(hDevice, "EDD_Addressing"));

            // Deleting the parent PC is expected to remove the device under it as well.
            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, CommandInterface.PdmObjectDelete(hPC, out message));
            Assert.False(Exists(hPC));
            Assert.False(Exists(hDevice));
        }

        [Fact]
        public void CreateRejectsAnUnknownComponentPath()
        {
            string path = "/DEVICE/NONE", name = "X";
            // A negative status, a zero handle and a message naming the path are expected.
            Assert.True(CommandInterface.PdmObjectCreate(0, ref path, ref name, 0, out uint hEddObject, out string message) < 0);
            Assert.Equal(0u, hEddObject);
            Assert.Equal("Unknown component /DEVICE/NONE", message);
        }

        [Fact]
        public void AWriteProtectedObjectIsNotDeleted()
        {
            uint hDevice = Create(Device, "FT103");
            // With WriteProtection set, delete must fail with a message and leave the object in
            // place.
            Set(hDevice, "WriteProtection", true);

            Assert.True(CommandInterface.PdmObjectDelete(hDevice, out string message) < 0);
            Assert.NotEmpty(message);
            Assert.True(Exists(hDevice));
        }

        [Fact]
        public void AnInterfaceIsAssignedToANetwork()
        {
            uint hPC = Create(PC, "PC");
            // The interface is a child of the PC; the network is created without a parent.
            uint hInterface = Create("/NET/PC/interface/ethernet/edd_node_pc_interface_ethernet__component", "Ethernet", hPC);
            uint hNetwork = Create("/NET/PROFINET/profinet/edd_net_profinet__component", "PN1");

            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, CommandInterface.PdmNetAssignInterface(hNetwork, hInterface, out _));
            // The assignment stores both the network's name and its handle on the interface.
            Assert.Equal("PN1", Get(hInterface, "assignedNetwork"));
            Assert.Equal(hNetwork, Get(hInterface, "assignedNetworkAsReference"));

            uint hDevice = Create(Device, "FT104");
            // A device is not an interface, so the assignment fails with the system dictionary's
            // invalid_object text.
            Assert.True(CommandInterface.PdmNetAssignInterface(hNetwork, hDevice, out string message) < 0);
            Assert.Equal(ResourceService.GetInstance().GetSystemDictionaryString("msg_COMMAND_ERROR_invalid_object"), message);
        }

        [Fact]
        public void AnExportedObjectIsImportedIntoAnother()
        {
            // A new randomly named temporary folder keeps the export file apart from files of
            // other runs.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            uint hSource = Create(Device, "FT105");
            Set(hSource, "TAG", "FT-105");
            Set(hSource, "PV", 12.5f);

            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, CommandInterface.PdmObjectExport(hSource, 0, folder, true, false, false, out string file, out _));
            // The export file is expected in that folder and named after the object: FT105.xml.
            Assert.Equal(Path.Combine(folder, "FT105.xml"), file);
            Assert.Contains("12.5", File.ReadAllText(file));

            uint hTarget = Create(Device, "FT106");
            // Importing into a second device is expected to copy both exported values, PV and TAG.
            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, CommandInterface.PdmObjectImport(hTarget, file, true, true, true, out _));
            Assert.Equal(12.5f, Get(hTarget, "PV"));
            Assert.Equal("FT-105", Get(hTarget, "TAG"));
        }

        [Fact]
        public void ImportOfAMissingFileFailsWithTheMethodsMessage()
        {
            uint hDevice = Create(Device, "FT107");
            Assert.True(CommandInterface.PdmObjectImport(hDevice, "/nonexistent.xml", true, true, false, out string message) < 0);
            Assert.Equal("The import file /nonexistent.xml does not exist", message);
        }

        [Fact]
        public void ValuesAreLoadedBetweenObjectAndDeviceAndTheDiagnosisIsRead()
        {
            uint hDevice = Create(Device, "FT108");
            // PV 3.5 and diagnosis 2 are set on the online object, which is the device side here.
            Set(Online(hDevice), "PV", 3.5f);
            Set(Online(hDevice), "PDM_Diag_Status_Diagnosis", 2);

            // LoadToPC brings PV 3.5 over to the object.
            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, CommandInterface.PdmObjectLoadToPC(hDevice, 0, out _));
            Assert.Equal(3.5f, Get(hDevice, "PV"));

            Set(hDevice, "Damping", 0.8);
            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, CommandInterface.PdmObjectLoadToDevice(hDevice, 0, true, out string message));
            Assert.Equal(0.8, Get(Online(hDevice), "Damping"));
            // Worked count: after the upload only Damping differs between object and device, so
            // the message reports 1 value.
            Assert.Equal("1 values loaded to the device", message);

            // The diagnosis is still 0 on the object after LoadToPC. UpdateDiagnostics brings the
            // 2 over and also fills the timestamp.
            Assert.Equal(0, Get(hDevice, "PDM_Diag_Status_Diagnosis"));
            Assert.Equal(mEDD_STATUS.mEDDSTATUS_OK, CommandInterface.PdmObjectUpdateDiagnostics(hDevice, 0, out _));
            Assert.Equal(2, Get(hDevice, "PDM_Diag_Status_Diagnosis"));
            Assert.NotEqual("", Get(hDevice, "PDM_Diag_Status_TimeStamp"));
        }

        [Fact]
        public void ADialogWithoutCommandMethodReportsThatTheMethodIsMissing()
        {
            // The settings dialog has no command method, so executing it with its own argument
            // dictionary fails with the method_not_found text.
            var dialog = DialogManager.GetInstance().CreateDialogObject("pdm_SystemDialog_Settings");

            Assert.True(CommandInterface.ExecuteCommandMethod(dialog.EddObject, CommandInterface.BuildArgumentDictionary(dialog.EddObject), out string message) < 0);
            Assert.Equal(ResourceService.GetInstance().GetSystemDictionaryString("msg_COMMAND_ERROR_method_not_found"), message);
        }
    }
}
