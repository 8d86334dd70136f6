/*
 * Checks where the library puts its folders and files: system templates beside the library
 * assembly, user templates and logs under the common documents folder with their parent folders
 * created, a recursive file search, and FileUtility's read, write, create and delete helpers.
 * Paths are compared after backslashes are turned into slashes.
 */
namespace TriPlusII.Common.Tests
{
    using System;
    using System.IO;

    using Brimerel.TriPlusII.Utilities;
    using Xunit;

    public class PathAndFileTests
    {
        /// <summary>
        /// Turns backslashes into slashes so that expected paths written with slashes match however
        /// the library joined them.
        /// </summary>
        private static string Unix(string path)
        {
            return path.Replace('\\', '/');
        }

        /// <summary>
        /// The common documents folder, as the Shell32 stand-in gives it.
        /// </summary>
        internal static string Documents()
        {
            // Reads COMMON_DOCUMENTS and falls back to HOME when it is unset; LogUtilityTests
            // builds its expected log path from this as well.
            return Environment.GetEnvironmentVariable("COMMON_DOCUMENTS") ?? Environment.GetEnvironmentVariable("HOME");
        }

        [Fact]
        public void PathsLieBesideTheLibraryOrUnderCommonDocumentsWhichAreCreated()
        {
            string startup = GenericUtilities.StartupPath;
            Assert.Equal(Path.GetDirectoryName(typeof(GenericUtilities).Assembly.Location), startup);
            Assert.Equal(startup + "/Data/Template/Liquid", Unix(GenericUtilities.GetSystemTemplatePath("Liquid")));
            // A null name gives the template root with nothing appended.
            Assert.Equal(startup + "/Data/Template", Unix(GenericUtilities.GetSystemTemplatePath(null)));

            string mode = "Mode" + Guid.NewGuid().ToString("N");
            // A unique mode name keeps this check from seeing a folder left by earlier runs.
            string userTemplates = GenericUtilities.GetUserTemplatePath(mode);
            Assert.Equal(Documents() + "/TriPlus100LS/Data/Template/" + mode, Unix(userTemplates));
            // The user template path creates its parent folder but not the mode folder itself.
            Assert.True(Directory.Exists(Path.GetDirectoryName(userTemplates)));
            Assert.False(Directory.Exists(userTemplates));

            string logFile = GenericUtilities.GetLogFilePath("run.txt");
            Assert.Equal(Documents() + "/TriPlus100LS/LogFile/run.txt", Unix(logFile));
            Assert.True(Directory.Exists(Path.GetDirectoryName(logFile)));
            // GetRootPath creates a folder named after the mode directly under common documents,
            // which the next line removes.
            Assert.True(Directory.Exists(GenericUtilities.GetRootPath(mode)));
            Directory.Delete(Path.Combine(Documents(), mode));
            Assert.Equal(".TriPlusRSH_template", GenericUtilities.TemplateExt);
        }

        [Fact]
        public void CreateCombinePathCreatesTheFolderAndDirSearchFindsAFileInASubfolder()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // The backslash in the relative part must become two nested folders, Methods then
            // Liquid.
            string sub = GenericUtilities.CreateCombinePath(root, @"Methods\Liquid");
            Assert.True(Directory.Exists(Path.Combine(Path.Combine(root, "Methods"), "Liquid")));

            File.WriteAllText(Path.Combine(root, "top.meth"), "");
            Directory.CreateDirectory(Path.Combine(root, "Empty"));
            File.WriteAllText(Path.Combine(sub, "split.meth"), "");
            // The subfolder file is returned even though top.meth matches at the root, so files
            // directly in the given folder are not searched; the empty folder does not stop the
            // search.
            Assert.Equal(Unix(Path.Combine(sub, "split.meth")), Unix(GenericUtilities.DirSearch(root, "*.meth")));
            // No match, or a folder that does not exist, gives an empty string rather than an
            // error.
            Assert.Equal("", GenericUtilities.DirSearch(root, "none.meth"));
            Assert.Equal("", GenericUtilities.DirSearch(Path.Combine(root, "missing"), "*.meth"));
            Directory.Delete(root, true);
        }

        [Fact]
        public void FileUtilityWritesReadsCreatesAndDeletes()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // The folder does not exist yet, so writing must create it.
            FileUtility.WriteStringToFile(dir, "a.txt", "first");
            Assert.Equal("first", FileUtility.ReadStringFromFile(dir, "a.txt"));
            string file = Path.Combine(dir, "a.txt");
            FileUtility.WriteStringToFile(file, "second");
            Assert.Equal("second", FileUtility.ReadStringFromFile(file));

            FileUtility.DeleteFile(file);
            Assert.False(File.Exists(file));
            // Reading a missing file gives an empty string, through either overload.
            Assert.Equal("", FileUtility.ReadStringFromFile(file));
            Assert.Equal("", FileUtility.ReadStringFromFile(dir, "a.txt"));

            FileUtility.CreateDirectory(Path.Combine(dir, "sub"));
            Assert.True(Directory.Exists(Path.Combine(dir, "sub")));
            Directory.Delete(dir, true);
        }
    }
}
