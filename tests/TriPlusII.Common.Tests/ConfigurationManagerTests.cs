/*
 * Checks that a ConfigurationManager subclass round-trips its settings through the registry and
 * through a file. TestSettingsManager supplies the key and the per-value Load and Save over
 * m_dataInfo. The tests build fresh managers, so any value read back must have come from storage
 * and not from memory. The registry test clears its key before and after running, and the file
 * test also checks that DataInfo hands out a copy and how bad input is reported.
 */
namespace TriPlusII.Common.Tests
{
    using System;
    using System.IO;

    using Brimerel.TriPlusII.Utilities;
    using Microsoft.Win32;
    using Xunit;

    public class TestSettings : ICloneable
    {
        /// <summary>
        /// Starts as an empty string, so a fresh instance matches what Load reads when the Name
        /// value is absent.
        /// </summary>
        public string Name = "";

        public int Count;

        /// <summary>
        /// MemberwiseClone is enough here because the fields are only a string and an int.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// Adds no members; passing an object of this runtime type makes Save to a file fail.
    /// </summary>
    public class OtherSettings : TestSettings
    {
    }

    /// <summary>
    /// A settings manager as a caller writes one: its key and how the values are kept there.
    /// </summary>
    public class TestSettingsManager : ConfigurationManager<TestSettings>
    {
        public const string Key = @"SOFTWARE\TriPlusII.Common.Tests";

        public TestSettingsManager(bool load) : base(load)
        {
        }

        protected override string SettingsKey()
        {
            return Key;
        }

        protected override void Load(RegistryKey key)
        {
            // GetValue falls back to the given defaults when a value is missing, so an absent key
            // loads as an empty name and a zero count. The int cast holds because Save stores
            // Count as an int, which the registry keeps as a DWORD.
            m_dataInfo.Name = (string)key.GetValue("Name", "");
            m_dataInfo.Count = (int)key.GetValue("Count", 0);
        }

        protected override void Save(RegistryKey key)
        {
            key.SetValue("Name", m_dataInfo.Name);
            key.SetValue("Count", m_dataInfo.Count);
        }
    }

    public class ConfigurationManagerTests
    {
        [Fact]
        public void SettingsSavedToTheRegistryLoadInANewManager()
        {
            // Passing false keeps the delete from throwing when the key is absent, so the test
            // starts with no stored values. It needs write access to HKEY_LOCAL_MACHINE.
            Registry.LocalMachine.DeleteSubKeyTree(TestSettingsManager.Key, false);
            Assert.Equal("", new TestSettingsManager(true).DataInfo.Name);
            try
            {
                // The saving manager is built with load false; a second manager built with load
                // true must then find the values in the registry.
                new TestSettingsManager(false).Save(new TestSettings { Name = "Tray 1", Count = 3 });
                TestSettings loaded = new TestSettingsManager(true).DataInfo;
                Assert.Equal("Tray 1", loaded.Name);
                Assert.Equal(3, loaded.Count);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(TestSettingsManager.Key, false);
            }
        }

        [Fact]
        public void SettingsSavedToAFileLoadBackAndDataInfoHandsOutACopy()
        {
            string file = Path.GetTempFileName();
            TestSettingsManager manager = new TestSettingsManager(false);
            Assert.True(manager.Save(new TestSettings { Name = "From file", Count = 7 }, file));
            Assert.True(manager.Load(file));
            Assert.Equal("From file", manager.DataInfo.Name);
            Assert.Equal(7, manager.DataInfo.Count);

            Assert.True(manager.Save(new TestSettings { Name = "Again" }, file));
            Assert.True(manager.Load(file));
            Assert.Equal("Again", manager.DataInfo.Name);

            manager.DataInfo.Name = "changed";
            // Changing the returned object leaves the stored name as it was, so each DataInfo read
            // is a separate copy.
            Assert.Equal("Again", manager.DataInfo.Name);

            // Settings of a type the serializer was not made for fail to save.
            Assert.False(manager.Save(new OtherSettings(), file));

            // A missing file keeps the settings; one that does not read fails.
            Assert.True(manager.Load(file + ".missing"));
            Assert.Equal("Again", manager.DataInfo.Name);
            File.WriteAllText(file, "not compressed");
            Assert.False(manager.Load(file));
            File.Delete(file);
        }
    }
}
