/*
 * Covers the reflection-based helpers: EnumParse, the deep Copy and the field-wise Clone, the
 * field-by-field Compare, the by-name member access of DataAccessorUtility, and Singleton. The
 * nested types are built to hit specific cases. OtherMode shares a name but not a value with Mode.
 * Setup mixes fields and properties, a null list, and a dictionary of cloneable Trays.
 * NotSerializable lacks the attribute that the Copy check depends on.
 */
namespace TriPlusII.Common.Tests
{
    using System;
    using System.Collections.Generic;

    using Brimerel.TriPlusII.Utilities;
    using Xunit;

    public class ObjectHelperTests
    {
        public enum Mode
        {
            None,
            Split,
            Splitless
        }

        public enum OtherMode
        {
            /// <summary>
            /// Splitless here has the value 0, while Mode.Splitless is 2.
            /// </summary>
            Splitless
        }

        /// <summary>
        /// Serializable so that Copy can duplicate a Setup holding one; ICloneable so that Clone
        /// gives each Setup its own Tray instead of sharing one.
        /// </summary>
        [Serializable]
        public class Tray : ICloneable
        {
            public string Name = "";

            public int Vials;

            public object Clone()
            {
                return MemberwiseClone();
            }
        }

        [Serializable]
        public class Setup
        {
            public string Label = "";

            public Tray Tray = new Tray();

            public List<string> Notes = new List<string>();

            /// <summary>
            /// Never assigned, so it checks that Clone keeps a null field null.
            /// </summary>
            public List<string> Remarks;

            public Dictionary<string, Tray> Racks = new Dictionary<string, Tray>();

            /// <summary>
            /// These properties, unlike the fields above, are not carried over by Clone, as the
            /// Title check shows; Copy does keep them.
            /// </summary>
            public string Title { get; set; }

            public int Size { get; set; }

            public string Describe()
            {
                return Label + Tray.Vials;
            }

            public string Join(string a, int b)
            {
                return a + b;
            }
        }

        public class NotSerializable
        {
        }

        [Fact]
        public void EnumParseReadsNamesAndNumbersAndGivesTheDefaultForNothing()
        {
            Assert.Equal(Mode.None, GenericUtilities.EnumParse<Mode>(""));
            Assert.Equal(Mode.Split, GenericUtilities.EnumParse<Mode>("Split"));
            Assert.Equal(Mode.Splitless, GenericUtilities.EnumParse<Mode>("2"));
            // An enum of another type is parsed by its name: OtherMode.Splitless is 0, which by
            // value would be Mode.None, yet the result is Mode.Splitless.
            Assert.Equal(Mode.Splitless, GenericUtilities.EnumParse<Mode>((object)OtherMode.Splitless));
            Assert.Equal(Mode.None, GenericUtilities.EnumParse<Mode>((object)null));
            // Name matching is case-sensitive, so a lowercase name throws instead of matching
            // Split.
            Assert.Throws<ArgumentException>(() => GenericUtilities.EnumParse<Mode>("split"));
        }

        [Fact]
        public void CopyIsDeepAndCloneCopiesPublicFieldsCloningCloneableOnes()
        {
            Setup setup = new Setup { Label = "A", Title = "T" };
            setup.Tray.Vials = 5;
            setup.Notes.Add("n1");

            Setup copy = (Setup)GenericUtilities.Copy(setup);
            copy.Tray.Vials = 6;
            copy.Notes.Add("n2");
            Assert.Equal("A", copy.Label);
            Assert.Equal("T", copy.Title);
            Assert.Equal(5, setup.Tray.Vials);
            Assert.Single(setup.Notes);
            // Copy gives null rather than throwing for a type without [Serializable].
            Assert.Null(GenericUtilities.Copy(new NotSerializable()));

            // Collections get their own copies, with cloneable items cloned; a null field or item
            // stays null.
            setup.Notes.Add(null);
            Tray rack = new Tray { Vials = 7 };
            setup.Racks["r"] = rack;
            // Clone copies public fields but not properties. The null added to Notes and the new
            // Racks entry test null items and dictionary values.
            Setup clone = (Setup)GenericUtilities.Clone(setup);
            Assert.Equal("A", clone.Label);
            Assert.Null(clone.Title);
            Assert.NotSame(setup.Tray, clone.Tray);
            Assert.Equal(5, clone.Tray.Vials);
            Assert.NotSame(setup.Notes, clone.Notes);
            Assert.Equal(new[] { "n1", null }, clone.Notes);
            Assert.Null(clone.Remarks);
            Assert.NotSame(rack, clone.Racks["r"]);
            Assert.Equal(7, clone.Racks["r"].Vials);
            // The original dictionary still holds the same Tray, so cloning leaves the items in
            // the source untouched.
            Assert.Same(rack, setup.Racks["r"]);
        }

        [Fact]
        public void CompareIsDecidedByTheFirstFieldThatDiffers()
        {
            Setup x = new Setup { Label = "A" };
            Setup y = new Setup { Label = "A" };
            Assert.Equal(0, GenericUtilities.Compare(x, y, typeof(Setup)));
            y.Tray.Vials = 3;
            // Tray.Vials of 0 against 3 makes x the smaller, so nested objects are compared by
            // their own fields.
            Assert.True(GenericUtilities.Compare(x, y, typeof(Setup)) < 0);
            y.Label = "0";
            // Label "A" against "0" now decides, giving a positive result even though Tray still
            // differs, so Label is compared before Tray.
            Assert.True(GenericUtilities.Compare(x, y, typeof(Setup)) > 0);
        }

        [Fact]
        public void DataAccessorGetsAndSetsMembersAndCallsMethodsByName()
        {
            Setup setup = new Setup();
            DataAccessorUtility.SetField(setup, "Label", "L");
            DataAccessorUtility.SetProperty(setup, "Size", 3);
            DataAccessorUtility.SetStringProperty(setup, "Title", "T");
            Assert.Equal("L", DataAccessorUtility.GetField(setup, "Label"));
            Assert.Equal(3, DataAccessorUtility.GetProperty(setup, "Size"));
            // GetStringProperty gives the value's text; here the int 3 becomes "3".
            Assert.Equal("3", DataAccessorUtility.GetStringProperty(setup, "Size"));
            Assert.Equal("T", setup.Title);
            // Describe joins Label and Tray.Vials, so "L" and 0 give "L0".
            Assert.Equal("L0", DataAccessorUtility.ExecuteMethod(setup, "Describe"));
            Assert.Equal("x2", DataAccessorUtility.ExecuteMethod(setup, "Join", new object[] { "x", 2 }));

            // Missing names and null targets are quiet. The getters and ExecuteMethod return null,
            // GetStringProperty returns an empty string, and the setters return without a change
            // or an exception.
            Assert.Null(DataAccessorUtility.GetField(setup, "Missing"));
            Assert.Null(DataAccessorUtility.GetProperty(null, "Size"));
            Assert.Equal("", DataAccessorUtility.GetStringProperty(setup, "Missing"));
            Assert.Equal("", DataAccessorUtility.GetStringProperty(null, "Title"));
            Assert.Null(DataAccessorUtility.ExecuteMethod(setup, "Missing"));
            Assert.Null(DataAccessorUtility.ExecuteMethod(null, "Describe", new object[0]));
            DataAccessorUtility.SetField(null, "Label", "x");
            DataAccessorUtility.SetProperty(setup, "Missing", 1);
            Assert.Equal("L", setup.Label);
        }

        [Fact]
        public void SingletonGivesOneInstance()
        {
            // Two reads of Instance give the identical object, not a new Tray each time.
            Assert.Same(Singleton<Tray>.Instance, Singleton<Tray>.Instance);
        }
    }
}
