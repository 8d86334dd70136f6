/*
 * Checks DataDefinitionUtility against the embedded definitions and against hand-built item trees.
 * It covers lookups by name and ID, reads of an item's Data with a default, the splicing of "Item"
 * children by ProcessItems, and GetParameters reading an object's fields, properties, methods and
 * sub-objects into a flat dictionary.
 */
namespace TriPlusII.Common.Tests
{
    using System.Collections.Generic;
    using System.Linq;

    using Brimerel.GCMS.Xcalibur;
    using Brimerel.TriPlusII.DataObjects;
    using Brimerel.TriPlusII.Services;
    using Brimerel.TriPlusII.Utilities;
    using Xunit;

    public class DataDefinitionUtilityTests
    {
        /// <summary>
        /// Part's Name repeats Sample's Name, so flattening Sub meets a Name key that already
        /// exists.
        /// </summary>
        public class Part
        {
            public double Volume = 2.5;

            public string Name = "inner";
        }

        public class Sample
        {
            public string Name = "outer";

            public Part Sub = new Part();

            public int Count
            {
                get { return 4; }
            }

            public string Describe()
            {
                return "described";
            }
        }

        /// <summary>
        /// Builds an item without a Unit; its children are added in the order given.
        /// </summary>
        private static ItemValue Item(string id, string type, string data, params ItemValue[] children)
        {
            ItemValue item = new ItemValue { ID = id, Type = type, Data = data };
            item.Children.Items.AddRange(children);
            return item;
        }

        [Fact]
        public void DefinitionsLoadFromTheEmbeddedXmlFollowedByTheSyringeLists()
        {
            ItemValue status = DataDefinitionUtility.GetMethodDataDefinitionItem("TriPlusIIStatusData");
            Assert.Equal(new[] { "DeviceName", "VirInstStatus", "StatusMessage" }, status.Children.Items.Select(i => i.ID));

            ItemValue types = DataDefinitionUtility.GetMethodDataDefinitionItem("liquids_syringe_types");
            Assert.Equal(26, types.Children.Items.Count);
            ItemValue syringe = DataDefinitionUtility.GetItem(types.Children, "0.5_85");
            // With 0.0 as the default, the value compares equal to the double 0.5, and with 0 to
            // the int 73. An ID that is not found gives the default back, as -1 shows.
            Assert.Equal(0.5, DataDefinitionUtility.GetData(syringe.Children, "Volume", 0.0));
            Assert.Equal(73, DataDefinitionUtility.GetData(syringe.Children, "NeedleLength", 0));
            Assert.Equal(-1, DataDefinitionUtility.GetData(syringe.Children, "Missing", -1));

            ItemValue headspace = DataDefinitionUtility.GetMethodDataDefinitionItem("Headspace_Syringe_Volumes");
            Assert.Equal(new[] { "1.0", "2.5", "5.0" }, headspace.Children.Items.Select(i => i.Data));
            // An unknown name and a null item list both give null rather than an exception.
            Assert.Null(DataDefinitionUtility.GetMethodDataDefinitionItem("Unknown"));
            Assert.Null(DataDefinitionUtility.GetItem(null, "Headspace_Syringe_Volumes"));
        }

        [Fact]
        public void ProcessItemsReplacesAnItemChildWithThatDefinitionsChildren()
        {
            ItemValue item = Item("Method", null, null,
                Item("Headspace_Syringe_Volumes", "Item", null),
                Item("Name", "Field", "Name"));
            // The "Item" child named Headspace_Syringe_Volumes is replaced by that definition's
            // three children, which carry only Data. They end up after the Name field, although
            // the Item child came first.
            DataDefinitionUtility.ProcessItems(ref item);
            Assert.Equal(new[] { "Name", null, null, null }, item.Children.Items.Select(i => i.ID));
            Assert.Equal(new[] { "Name", "1.0", "2.5", "5.0" }, item.Children.Items.Select(i => i.Data));
        }

        [Fact]
        public void GetParametersFlattensFieldsPropertiesMethodsAndSubClasses()
        {
            ItemValue definition = Item("Sample", null, null,
                Item("Name", "Field", "Name"),
                Item("Count", "Property", "Count"),
                Item("Describe", "Method", "Describe"),
                Item("Sub", "SubClass", "Sub", Item("Volume", "Field", "Volume"), Item("Name", "Field", "Name")),
                Item("Missing", "Field", "NoSuchField"));
            definition.Children.Items[1].Unit = "vials";
            Dictionary<string, TriPlusIIParameterDefinition> parameterDefinitions = new Dictionary<string, TriPlusIIParameterDefinition>();
            parameterDefinitions["Count"] = new TriPlusIIParameterDefinition { DisplayName = "Number of vials" };

            IDictionary<string, DataValue> parameters = DataDefinitionUtility.GetParameters(new Sample(), definition, parameterDefinitions);
            // Sub adds no key of its own, and its Volume joins the flat list. Its Name meets the
            // existing Name key, which keeps "outer" rather than "inner".
            Assert.Equal(new[] { "Name", "Count", "Describe", "Volume", "Missing" }, parameters.Keys);
            Assert.Equal("outer", parameters["Name"].Value);
            Assert.Equal(4, parameters["Count"].Value);
            Assert.Equal("vials", parameters["Count"].Unit);
            // Count's Description comes from its entry in parameterDefinitions. Name has no entry,
            // so its Description is the text its item carries, "Name".
            Assert.Equal("Number of vials", parameters["Count"].Description);
            Assert.Equal("Name", parameters["Name"].Description);
            Assert.Equal("described", parameters["Describe"].Value);
            Assert.Equal(2.5, parameters["Volume"].Value);
            // When Data names no member, the key is still present, with a null value.
            Assert.Null(parameters["Missing"].Value);

            IDictionary<string, DataValue> status = DataDefinitionUtility.GetParameters(new TriPlusIIStatusData(),
                DataDefinitionUtility.GetMethodDataDefinitionItem("TriPlusIIStatusData"), null);
            // A new TriPlusIIStatusData gives the same DeviceName as AppEnvironment's default, and
            // a null parameterDefinitions is accepted.
            Assert.Equal("TriPlus 100 LS", status["DeviceName"].Value);
            Assert.Equal(VirInstStatus.ServerFailed, status["VirInstStatus"].Value);
            // A null object gives an empty dictionary.
            Assert.Empty(DataDefinitionUtility.GetParameters(null, definition, null));
        }
    }
}
