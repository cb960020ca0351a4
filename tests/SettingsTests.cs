/*
 * Tests DialogManager.InitializeSettings, which gives empty path settings on object 1 default
 * locations under the working directory and creates those folders. Each test first calls
 * NewWorkingDirectory. It points WorkingDirectory at a new temporary folder and clears every
 * setting in s_Folders, so the defaults apply. Setting reads a value back as a string afterwards.
 */
using System.IO;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.UI.SystemDialogs;
using Xunit;

namespace SystemDialogs.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// The eight path settings that NewWorkingDirectory empties: one is a file name, the rest
        /// are folders.
        /// </summary>
        private static readonly string[] s_Folders =
        {
            "pdm_FILENAME_ExportXSLT", "pdm_FOLDER_Export", "pdm_FOLDER_ExportAsset", "pdm_FOLDER_Documents",
            "pdm_FOLDER_Archives", "pdm_FOLDER_MessageProtocol", "pdm_FOLDER_CompareLog", "pdm_FOLDER_CalibrationProtocol",
        };

        private static string NewWorkingDirectory()
        {
            string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(directory);
            // The results of these attribute writes are not checked. The empty strings are what
            // the tests treat as unset.
            CEddOMApiWrapper.EDD_SetAttribute(1, "WorkingDirectory", directory);
            foreach(var folder in s_Folders)
            {
                CEddOMApiWrapper.EDD_SetAttribute(1, folder, "");
            }
            return directory;
        }

        private static string Setting(string name)
        {
            object value = null;
            CEddOMApiWrapper.EDD_GetAttribute(1, name, ref value);
            return (string)value;
        }

        [Fact]
        public void EmptySettingsGetTheirDefaultsUnderTheWorkingDirectory()
        {
            string directory = NewWorkingDirectory();

            Assert.True(DialogManager.InitializeSettings(out string errorText));

            Assert.Equal("", errorText);
            // Expected defaults: the XSLT file under Templates, ExportAsset as Export/Asset, and
            // MessageProtocol as Protocol/Messages. The folders themselves must exist too,
            // including Protocol/CalibrationProtocol.
            Assert.Equal(Path.Combine(directory, "Templates", "PDM80_ExportTransformation.xsl"), Setting("pdm_FILENAME_ExportXSLT"));
            Assert.Equal(Path.Combine(directory, "Export", "Asset"), Setting("pdm_FOLDER_ExportAsset"));
            Assert.Equal(Path.Combine(directory, "Protocol", "Messages"), Setting("pdm_FOLDER_MessageProtocol"));
            Assert.True(Directory.Exists(Path.Combine(directory, "Export", "Asset")));
            Assert.True(Directory.Exists(Path.Combine(directory, "Protocol", "CalibrationProtocol")));
        }

        [Fact]
        public void AFolderThatCannotBeCreatedIsReportedAndTheDefaultIsUsed()
        {
            string directory = NewWorkingDirectory();
            // A plain file named "file" makes any folder path below it impossible to create.
            string blocker = Path.Combine(directory, "file");
            File.WriteAllText(blocker, "");
            string impossible = Path.Combine(blocker, "Documents");
            CEddOMApiWrapper.EDD_SetAttribute(1, "pdm_FOLDER_Documents", impossible);

            Assert.False(DialogManager.InitializeSettings(out string errorText));

            // Once trimmed, the error text is the setting's label, three spaces and the path. The
            // setting then falls back to the default Documents folder, which is created.
            Assert.Equal("Documents folder:   " + impossible, errorText.Trim());
            Assert.Equal(Path.Combine(directory, "Documents"), Setting("pdm_FOLDER_Documents"));
            Assert.True(Directory.Exists(Path.Combine(directory, "Documents")));
        }
    }
}
