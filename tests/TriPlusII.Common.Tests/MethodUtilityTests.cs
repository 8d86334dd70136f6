/*
 * Exercises MethodUtility's ways of storing a method object: a stream, a byte array, a file path,
 * a raw file handle, a file keyed by device name, and an OLE structured storage. Each test writes
 * the shared TestMethod sample and reads it back. It then checks the length or text of what was
 * written and what a missing source gives. Where it matters, files are pre-filled, so a shorter
 * write that left old bytes behind would fail the length or text check.
 */
namespace TriPlusII.Common.Tests
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    using Brimerel.GCMS.IO;
    using Brimerel.GCMS.Win32;
    using Brimerel.TriPlusII.Utilities;
    using Xunit;

    /// <summary>
    /// A method as the program keeps one: serializable fields and the text it is shown with.
    /// </summary>
    public class TestMethod
    {
        public string Name = "";

        public double Volume;

        /// <summary>
        /// SaveText and SaveMethodText write these lines, as the expected text in the tests shows.
        /// </summary>
        public List<string> GetMethodText()
        {
            return new List<string> { "Name: " + Name, "Volume: " + Volume };
        }
    }

    public class MethodUtilityTests
    {
        /// <summary>
        /// Shared by all tests and never changed, so AssertIsMethod can check the fixed values
        /// Split and 2.5.
        /// </summary>
        private static readonly TestMethod Method = new TestMethod { Name = "Split", Volume = 2.5 };

        private static void AssertIsMethod(TestMethod method)
        {
            Assert.Equal("Split", method.Name);
            Assert.Equal(2.5, method.Volume);
        }

        [Fact]
        public void StreamAndBytesReadBackWhatWasWritten()
        {
            MemoryStream stream = new MemoryStream();
            Assert.True(MethodUtility.Write<TestMethod>(Method, stream));
            // Rewinding makes Read start at the first written byte instead of at the end of the
            // stream.
            stream.Position = 0;
            AssertIsMethod(MethodUtility.Read<TestMethod>(stream));

            AssertIsMethod(MethodUtility.Deserialize<TestMethod>(MethodUtility.Serialize<TestMethod>(Method)));
        }

        [Fact]
        public void FileSaveAndLoadReadBackAndAMissingFileFails()
        {
            string file = Path.GetTempFileName();
            // The 5000-character pre-fill is longer than the serialized method, so the length
            // check below passes only if Save replaces the old contents rather than writing over
            // their start.
            File.WriteAllText(file, new string('x', 5000));
            Assert.True(MethodUtility.Save<TestMethod>(file, Method));
            Assert.Equal(MethodUtility.GetNumberOfBytesInStream<TestMethod>(Method), new FileInfo(file).Length);
            bool succeeded = false;
            AssertIsMethod(MethodUtility.Load<TestMethod>(file, ref succeeded));
            Assert.True(succeeded);

            // Reusing succeeded shows that Load sets it back to false on failure; the result is
            // still a new TestMethod, not null.
            TestMethod missing = MethodUtility.Load<TestMethod>(file + ".missing", ref succeeded);
            Assert.False(succeeded);
            Assert.Equal("", missing.Name);
            File.Delete(file);
        }

        [Fact]
        public void FileHandleSaveAndLoadReadBackThroughTheHeader()
        {
            string file = Path.GetTempFileName();
            using (FileStream fs = new FileStream(file, FileMode.Create))
            {
                // The raw handle is used while fs is still open, because disposing fs releases the
                // handle.
                Assert.True(MethodUtility.Save<TestMethod>(fs.SafeFileHandle.DangerousGetHandle(), Method));
            }

            // The 300 extra bytes are a header that the handle overload writes ahead of the
            // serialized method; Load through a handle reads past it to get the method back.
            Assert.Equal(300 + MethodUtility.GetNumberOfBytesInStream<TestMethod>(Method), new FileInfo(file).Length);
            using (FileStream fs = new FileStream(file, FileMode.Open))
            {
                AssertIsMethod(MethodUtility.Load<TestMethod>(fs.SafeFileHandle.DangerousGetHandle()));
            }

            File.Delete(file);
        }

        [Fact]
        public void SaveTextWritesTheMethodTextAsUnicodeLines()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, new string('x', 500));
            Assert.True(MethodUtility.SaveText<TestMethod>(file, Method));
            // Each line ends with a single newline, and the bytes decode as UTF-16 with no
            // byte-order mark, since the whole file must equal this string. The 2.5 assumes a
            // culture whose decimal separator is a period.
            Assert.Equal("Name: Split\nVolume: 2.5\n", Encoding.Unicode.GetString(File.ReadAllBytes(file)));
            File.Delete(file);
        }

        [Fact]
        public void MethodWrittenByDeviceKeyLoadsByThatKeyAndAMissingKeyGivesDefault()
        {
            string file = Path.GetTempFileName();
            Assert.True(MethodUtility.Write<TestMethod>(Method, file, "TriPlusII"));
            AssertIsMethod(MethodUtility.Load<TestMethod>(file, "TriPlusII"));
            // A device key other than the one written gives null, the same as a missing file does.
            Assert.Null(MethodUtility.Load<TestMethod>(file, "OtherDevice"));
            Assert.Null(MethodUtility.Load<TestMethod>(file + ".missing", "TriPlusII"));
            Assert.False(MethodUtility.Write<TestMethod>("not a method", file, "TriPlusII"));
            File.Delete(file);
        }

        [Fact]
        public void SaveMethodAndTextToAStorageAndLoadItBack()
        {
            string file = Path.GetTempFileName();
            // Create makes a new compound file over the temp file. The using block closes it
            // before the ShareExclusive reopen below, which would otherwise be refused.
            using (OLEStorage storage = new OLEStorage(file, StgMode.ReadWrite | StgMode.ShareExclusive | StgMode.Create))
            {
                Assert.True(MethodUtility.SaveMethod<TestMethod>(storage, Method));
                Assert.True(MethodUtility.SaveMethodText<TestMethod>(storage, Method));
            }

            using (OLEStorage storage = new OLEStorage(file, StgMode.ShareExclusive))
            {
                AssertIsMethod(MethodUtility.LoadMethod<TestMethod>(storage));
                using (Stream text = new OLEStream(storage, "Text", StgMode.ShareExclusive))
                {
                    Assert.Equal("Name: Split\nVolume: 2.5\n", new StreamReader(text, Encoding.Unicode).ReadToEnd());
                }
            }

            // A storage without a method gives a new one.
            using (OLEStorage storage = new OLEStorage(file, StgMode.ReadWrite | StgMode.ShareExclusive | StgMode.Create))
            {
                // Create has just replaced the earlier file with an empty storage, so the saved
                // method is gone before LoadMethod runs.
                Assert.Equal("", MethodUtility.LoadMethod<TestMethod>(storage).Name);
            }

            File.Delete(file);
        }
    }
}
