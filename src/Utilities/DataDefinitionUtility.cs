/*
 * Supplies method data definitions as a tree of ItemValue nodes and reads values out of such
 * trees. The definitions are built once, on the first lookup. They come from an XML resource
 * embedded in the executing assembly plus several hard-coded syringe groups. They are kept in one
 * static ItemsValue that all callers share. Lookups go through GetMethodDataDefinitionItem, which
 * ProcessItems also uses to replace "Item" children with the children of the definition they name.
 * GetParameters walks a definition against a live object, fetches each value through
 * DataAccessorUtility and returns the values as DataValue entries keyed by item ID.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

using Brimerel.TriPlusII.DataObjects;

namespace Brimerel.TriPlusII.Utilities
{
    public class DataDefinitionUtility
    {
        /// <summary>
        /// Guards the first build of m_methodItemDefsValue. Monitor locks are re-entrant, so
        /// InitMethodItemDefsValue can take this lock again while its caller already holds it.
        /// </summary>
        private static object m_lock = new object();
        /// <summary>
        /// All loaded definitions, null until the first lookup. Every caller shares this tree, so a
        /// change made to a returned item is seen by later lookups.
        /// </summary>
        private static ItemsValue m_methodItemDefsValue = null;

        public static ItemValue GetMethodDataDefinitionItem(string ID)
        {
            // The field is non-null as soon as loading starts, so a load that fails after that
            // point is not retried. The check is made under the lock, so another thread waits
            // until loading has ended.
            lock (m_lock)
            {
                if (m_methodItemDefsValue == null)
                {
                    InitMethodItemDefsValue();
                }
            }
            // The search runs after the lock is released. The first match in list order wins, so
            // an item from the XML shadows a hard-coded item with the same ID.
            return GetItem(m_methodItemDefsValue, ID);
        }

        /// <summary>
        /// Expands a definition in place. Each direct child of Type "Item" is replaced by the
        /// children of the definition named by its ID, after that definition has itself been
        /// expanded the same way. For children [B (Item "X"), A], where X holds [C, D], the result
        /// is [A, C, D], so the order changes. A null item, Children or Items returns with no
        /// change.
        /// </summary>
        public static void ProcessItems(ref ItemValue item)
        {
            if (item == null
                || item.Children == null
                || item.Children.Items == null)
            {
                return;
            }

            // Matches and their expansions are gathered first because the list cannot be changed
            // while the foreach enumerates it. Index k in both lists refers to the same child.
            List<ItemValue> childItems = new List<ItemValue>();
            List<ItemValue> childDefinitionItems = new List<ItemValue>();

            foreach (ItemValue childItem in item.Children.Items)
            {
                if (childItem.Type == "Item")
                {
                    ItemValue childDefinitionItem
                        = GetMethodDataDefinitionItem(childItem.ID);
                    // The definition comes from the shared cache, so expanding it here changes the
                    // cached copy. Later lookups of that ID then return it already expanded.
                    ProcessItems(ref childDefinitionItem);

                    childItems.Add(childItem);
                    childDefinitionItems.Add(childDefinitionItem);
                }
            }

            for (int k = 0; k < childItems.Count; k++)
            {
                // Remove drops the first equal entry and AddRange appends. Each expanded group
                // therefore lands after all remaining children and after groups added earlier in
                // this loop.
                item.Children.Items.Remove(childItems[k]);
                item.Children.Items.AddRange(childDefinitionItems[k].Children.Items);
            }
        }

        /// <summary>
        /// Linear search of the top-level Items only, comparing IDs case-insensitively with the
        /// current culture. The first match wins. Null is returned when defs or its Items is null
        /// or nothing matches.
        /// </summary>
        public static ItemValue GetItem(ItemsValue defs, string ID)
        {
            ItemValue retVal = null;
            if (defs != null && defs.Items != null)
            {
                foreach (ItemValue item in defs.Items)
                {
                    if (String.Compare(item.ID, ID, true) == 0)
                    {
                        retVal = item;
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Parses the Data of the first item whose ID matches, ignoring case, as a double in the
        /// current culture. Returns defaultValue when defs, its Items or a match is missing. A
        /// matched Data that does not parse throws instead of falling back to the default.
        /// </summary>
        public static double GetData(ItemsValue defs, string ID, double defaultValue)
        {
            double retVal = defaultValue;
            if (defs != null && defs.Items != null)
            {
                foreach (ItemValue item in defs.Items)
                {
                    if (String.Compare(item.ID, ID, true) == 0)
                    {
                        retVal = double.Parse(item.Data.ToString());
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same lookup as the double overload, but it uses int.Parse, so a matched value such as
        /// "2.5" throws rather than being rounded.
        /// </summary>
        public static int GetData(ItemsValue defs, string ID, int defaultValue)
        {
            int retVal = defaultValue;
            if (defs != null && defs.Items != null)
            {
                foreach (ItemValue item in defs.Items)
                {
                    if (String.Compare(item.ID, ID, true) == 0)
                    {
                        retVal = int.Parse(item.Data.ToString());
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Flattens obj into a dictionary keyed by item ID, guided by the children of itemDef. A
        /// "SubClass" child names, in its Data, a field of obj whose value is read and walked
        /// recursively with that child's own children. Any other child is read from obj by its Type
        /// and Data. Each key is added only once, so the first occurrence in walk order wins. A
        /// null obj or itemDef gives an empty dictionary.
        /// </summary>
        public static IDictionary<string, DataValue> GetParameters(object obj,
                                    ItemValue itemDef,
                                    IDictionary<string, TriPlusIIParameterDefinition> parameterDefinitions)
        {
            IDictionary<string, DataValue> retVal = new Dictionary<string, DataValue>();

            if (obj == null || itemDef == null)
            {
                return retVal;
            }

            object itemValue = null;
            DataValue valueTemp = null;

            foreach (ItemValue childItem in itemDef.Children.Items)
            {
                // This Type match is case-sensitive, unlike the ID lookups in GetItem.
                if (string.Compare(childItem.Type, "SubClass", StringComparison.CurrentCulture) == 0)
                {
                    object subobj = DataAccessorUtility.GetValue(obj,
                                                            "Field",
                                                            childItem.Data);
                    // A null field value or a SubClass with no children adds nothing.
                    if (subobj != null
                        && childItem.Children.Items != null)
                    {
                        IDictionary<string, DataValue> parameters =
                                GetParameters(subobj, childItem, parameterDefinitions);
                        foreach (string key in parameters.Keys)
                        {
                            if (!retVal.Keys.Contains(key))
                            {
                                retVal.Add(key, parameters[key]);
                            }
                        }
                    }
                }
                else
                {
                    itemValue = GetValue(obj,
                                        childItem.Type,
                                        childItem.Data,
                                        childItem);

                    // An ID that is already present keeps its first value, and this value is
                    // dropped.
                    if (!retVal.Keys.Contains(childItem.ID))
                    {
                        valueTemp = new DataValue();
                        valueTemp.Value = itemValue;
                        valueTemp.Unit = childItem.Unit;
                        valueTemp.IsReferenceType = childItem.IsReferenceType;
                        // Description uses the display text of a non-null parameter definition
                        // with the same ID. Otherwise it falls back to the ID itself, which also
                        // happens when no definitions are passed.
                        if (parameterDefinitions != null)
                        {
                            if (parameterDefinitions.ContainsKey(childItem.ID)
                                && parameterDefinitions[childItem.ID] != null)
                            {
                                valueTemp.Description =
                                    TriPlusIIMethodData.GetParameterDisplay(parameterDefinitions[childItem.ID]);
                            }
                            else
                            {
                                valueTemp.Description = childItem.ID;
                            }
                        }
                        else
                        {
                            valueTemp.Description = childItem.ID;
                        }
                        retVal.Add(childItem.ID, valueTemp);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Forwards only type and name to DataAccessorUtility. para is not passed on.
        /// </summary>
        private static object GetValue(object obj, string type, string name, ItemValue para)
        {
            return DataAccessorUtility.GetValue(obj, type, name);
        }

        /// <summary>
        /// Builds the definition set. An empty ItemsValue is stored first. It is replaced by the
        /// deserialized embedded XML when the resource exists and is not empty. The hard-coded
        /// groups below are then appended. Any exception is logged and swallowed, leaving the field
        /// with whatever had been built by then.
        /// </summary>
        private static void InitMethodItemDefsValue()
        {
            try
            {
                lock (m_lock)
                {
                    m_methodItemDefsValue = new ItemsValue();
                    string resourcePath = @"TriPlusII.Common.TriPlusII.MethodDataDefinition.xml";
                    // The manifest name must match the embedded resource exactly. A wrong name
                    // gives a null stream, which is logged and leaves only the hard-coded groups.
                    Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourcePath);
                    if (stream != null)
                    {
                        string methodItemDefs;
                        // Disposing the reader also closes the resource stream.
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            methodItemDefs = sr.ReadToEnd();
                        }
                        if (!string.IsNullOrEmpty(methodItemDefs))
                        {
                            m_methodItemDefsValue
                                = (ItemsValue)ValueObjectBase.Deserialize(typeof(ItemsValue),
                                                    methodItemDefs);
                            if (m_methodItemDefsValue != null)
                            {
                                // FinalSerializer runs on the deserialized result before the
                                // hard-coded groups are appended to it.
                                m_methodItemDefsValue.FinalSerializer();
                            }
                        }
                    }
                    else
                    {
                        LogUtility.LogMessage("Wrong path: " + resourcePath);
                    }

                    #region Liquid Syringe Types

                    // Each syringe type is an item whose ID is the volume joined by "_" to 57 or
                    // 85, with four children. The _57 entry always has NeedleLength "45" and the
                    // _85 entry "73", while the volume and flow limits are the same within each
                    // pair. For example "5_85" gets Volume "5", NeedleLength "73",
                    // MaxAspirateFlowRate "25" and MaxDispenseFlowRate "50".
                    ItemValue liquids_Syringe_Types = CreateItemValue("Liquids_Syringe_Types", null);
                    m_methodItemDefsValue.Items.Add(liquids_Syringe_Types);

                    // Only the 0.5 entries take their ID and Volume text from
                    // NumberGeneratorUtility.DoubleFormat. The others use literal integer strings,
                    // so their IDs do not depend on that format.
                    string volume0 = string.Format(NumberGeneratorUtility.DoubleFormat, 0.5);
                    string ID_Syringe_Type = volume0 + "_57";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, volume0, "45", "10", "10");

                    ID_Syringe_Type = volume0 + "_85";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, volume0, "73", "10", "10");

                    ID_Syringe_Type = "1_57";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "1", "45", "20", "20");

                    ID_Syringe_Type = "1_85";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "1", "73", "20", "20");

                    ID_Syringe_Type = "5_57";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "5", "45", "25", "50");

                    ID_Syringe_Type = "5_85";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "5", "73", "25", "50");

                    ID_Syringe_Type = "10_57";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "10", "45", "25", "100");

                    ID_Syringe_Type = "10_85";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "10", "73", "25", "100");

                    ID_Syringe_Type = "25_57";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "25", "45", "25", "225");

                    ID_Syringe_Type = "25_85";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "25", "73", "25", "225");

                    ID_Syringe_Type = "50_57";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "50", "45", "125", "900");

                    ID_Syringe_Type = "50_85";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "50", "73", "125", "900");

                    ID_Syringe_Type = "100_57";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "100", "45", "125", "900");

                    ID_Syringe_Type = "100_85";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "100", "73", "125", "900");

                    ID_Syringe_Type = "250_57";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "250", "45", "125", "2000");

                    ID_Syringe_Type = "250_85";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "250", "73", "125", "2000");

                    ID_Syringe_Type = "500_57";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "500", "45", "250", "2000");

                    ID_Syringe_Type = "500_85";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "500", "73", "250", "2000");

                    ID_Syringe_Type = "1000_57";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "1000", "45", "500", "2000");

                    ID_Syringe_Type = "1000_85";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "1000", "73", "500", "2000");

                    // Entries are appended in the order written, so the 10000 pair comes before
                    // the 2500 and 5000 pairs in the list.
                    ID_Syringe_Type = "10000_57";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "10000", "45", "1000", "2000");

                    ID_Syringe_Type = "10000_85";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "10000", "73", "1000", "2000");

                    ID_Syringe_Type = "2500_57";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "2500", "45", "1000", "100");

                    ID_Syringe_Type = "2500_85";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "2500", "73", "1000", "100");

                    ID_Syringe_Type = "5000_57";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "5000", "45", "1000", "100");

                    ID_Syringe_Type = "5000_85";
                    AddSyringeTypeItem(liquids_Syringe_Types, ID_Syringe_Type, "5000", "73", "1000", "100");

                    #endregion

                    #region Liquid Syringe Volumes

                    // Volume lists are items whose children carry only Data, each formatted with
                    // DoubleFormat. This list has 11 values from 0.5 to 10000.
                    ItemValue liquids_Syringe_Volumes = CreateItemValue("Liquids_Syringe_Volumes", null);
                    m_methodItemDefsValue.Items.Add(liquids_Syringe_Volumes);

                    string volume = string.Format(NumberGeneratorUtility.DoubleFormat, 0.5);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 1);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 5);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 10);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 25);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 50);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 100);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 250);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 500);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 1000);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 10000);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    // The variable is reused for a second list, Liquids_Syringe_Volumes_85, which
                    // holds the 8 values from 5 to 1000.
                    liquids_Syringe_Volumes = CreateItemValue("Liquids_Syringe_Volumes_85", null);
                    m_methodItemDefsValue.Items.Add(liquids_Syringe_Volumes);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 5);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 10);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 25);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 50);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 100);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 250);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 500);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    volume = string.Format(NumberGeneratorUtility.DoubleFormat, 1000);
                    AddItemValue(liquids_Syringe_Volumes, null, volume);

                    #endregion

                    #region Headspace Syringe Volumes

                    // Three headspace volumes: 1, 2.5 and 5.
                    ItemValue headspace_Syringe_Volumes = CreateItemValue("Headspace_Syringe_Volumes", null);
                    m_methodItemDefsValue.Items.Add(headspace_Syringe_Volumes);

                    string valueTemp = string.Format(NumberGeneratorUtility.DoubleFormat, 1);
                    AddItemValue(headspace_Syringe_Volumes, null, valueTemp);

                    valueTemp = string.Format(NumberGeneratorUtility.DoubleFormat, 2.5);
                    AddItemValue(headspace_Syringe_Volumes, null, valueTemp);

                    valueTemp = string.Format(NumberGeneratorUtility.DoubleFormat, 5);
                    AddItemValue(headspace_Syringe_Volumes, null, valueTemp);

                    #endregion

                    #region LiquidsSchemes

                    // The _LS list holds the 10 values from 0.5 to 1000, the same as
                    // Liquids_Syringe_Volumes without 10000.
                    ItemValue liquidsScheme_Syringe_Volumes = CreateItemValue("Liquids_Syringe_Volumes_LS", null);
                    m_methodItemDefsValue.Items.Add(liquidsScheme_Syringe_Volumes);

                    string volumeNew = string.Format(NumberGeneratorUtility.DoubleFormat, 0.5);
                    AddItemValue(liquidsScheme_Syringe_Volumes, null, volumeNew);

                    volumeNew = string.Format(NumberGeneratorUtility.DoubleFormat, 1);
                    AddItemValue(liquidsScheme_Syringe_Volumes, null, volumeNew);

                    volumeNew = string.Format(NumberGeneratorUtility.DoubleFormat, 5);
                    AddItemValue(liquidsScheme_Syringe_Volumes, null, volumeNew);

                    volumeNew = string.Format(NumberGeneratorUtility.DoubleFormat, 10);
                    AddItemValue(liquidsScheme_Syringe_Volumes, null, volumeNew);

                    volumeNew = string.Format(NumberGeneratorUtility.DoubleFormat, 25);
                    AddItemValue(liquidsScheme_Syringe_Volumes, null, volumeNew);

                    volumeNew = string.Format(NumberGeneratorUtility.DoubleFormat, 50);
                    AddItemValue(liquidsScheme_Syringe_Volumes, null, volumeNew);

                    volumeNew = string.Format(NumberGeneratorUtility.DoubleFormat, 100);
                    AddItemValue(liquidsScheme_Syringe_Volumes, null, volumeNew);

                    volumeNew = string.Format(NumberGeneratorUtility.DoubleFormat, 250);
                    AddItemValue(liquidsScheme_Syringe_Volumes, null, volumeNew);

                    volumeNew = string.Format(NumberGeneratorUtility.DoubleFormat, 500);
                    AddItemValue(liquidsScheme_Syringe_Volumes, null, volumeNew);

                    volumeNew = string.Format(NumberGeneratorUtility.DoubleFormat, 1000);
                    AddItemValue(liquidsScheme_Syringe_Volumes, null, volumeNew);

                    #endregion
                }
            }
            catch (Exception err)
            {
                // The error is not rethrown, so GetMethodDataDefinitionItem returns null for IDs
                // the build never reached rather than raising an exception.
                LogUtility.LogError(err);
            }
        }

        /// <summary>
        /// Adds one syringe type under parent: a child with the given ID and no Data, holding
        /// Volume, NeedleLength, MaxAspirateFlowRate and MaxDispenseFlowRate children in that
        /// order.
        /// </summary>
        private static void AddSyringeTypeItem(ItemValue parent, string id, string volume, string needleLength, string maxAspirateFlowRate, string maxDispenseFlowRate)
        {
            ItemValue item_Syringe_Type = AddItemValue(parent, id, null);
            AddItemValue(item_Syringe_Type, "Volume", volume);
            AddItemValue(item_Syringe_Type, "NeedleLength", needleLength);
            AddItemValue(item_Syringe_Type, "MaxAspirateFlowRate", maxAspirateFlowRate);
            AddItemValue(item_Syringe_Type, "MaxDispenseFlowRate", maxDispenseFlowRate);
        }

        /// <summary>
        /// A null or empty id or data is not assigned, so that property keeps the value ItemValue
        /// gives it on construction.
        /// </summary>
        private static ItemValue CreateItemValue(string id, string data)
        {
            ItemValue item = new ItemValue();
            if (!string.IsNullOrEmpty(id))
            {
                item.ID = id;
            }

            if (!string.IsNullOrEmpty(data))
            {
                item.Data = data;
            }
            return item;
        }

        /// <summary>
        /// Appends the new item to parent.Children.Items and returns it so further children can be
        /// added. parent must already have a non-null Children.Items list.
        /// </summary>
        private static ItemValue AddItemValue(ItemValue parent, string id, string data)
        {
            ItemValue item = CreateItemValue(id, data);
            parent.Children.Items.Add(item);
            return item;
        }
    }
}
