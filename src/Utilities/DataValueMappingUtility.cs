/*
 * Maps a fixed set of injection-mode keys to display text taken from ResourceUtility, and back
 * again. The table and two parallel arrays of its keys and values are filled once, on first use by
 * either method, under a shared lock.
 */
using System;
using System.Collections;

namespace Brimerel.TriPlusII.Utilities
{
    /// <summary>
    /// DataValueMappingUtility
    /// </summary>
    public class DataValueMappingUtility
    {
        private static object m_lock = new object();
        private static Hashtable m_DataValueHashtable = null;
        /// <summary>
        /// arrValues[i] is the display text for arrKeys[i]. Both are copied from the same
        /// Hashtable, whose Keys and Values enumerate in matching order.
        /// </summary>
        private static string [] arrValues;
        private static string [] arrKeys;

        /// <summary>
        /// Convert the string value to display.
        /// </summary>
        public static string DataToString(string key)
        {
            // An unknown key, or any error during the lookup, returns the key unchanged.
            try
            {
                // The check is made under the lock, so no lookup reads the table while another
                // thread fills it.
                lock (m_lock)
                {
                    if (m_DataValueHashtable == null)
                    {
                        Init();
                    }
                }
                if (m_DataValueHashtable.Contains(key))
                {
                    return (string)m_DataValueHashtable[key];
                }
                else
                {
                    return key.ToString();
                }
            }
            catch
            {
                return key.ToString();
            }
        }

        /// <summary>
        /// Reverse lookup that returns the key whose display text equals stringVal, compared
        /// case-sensitively in the current culture. For example, the text for InjectionMode_Basic
        /// returns "InjectionMode_Basic". If two keys share the same text, the one first in
        /// Hashtable order wins. Returns "" when nothing matches or the arrays were never filled.
        /// </summary>
        public static string GetKeyOfString(string stringVal)
        {
            lock (m_lock)
            {
                if (m_DataValueHashtable == null)
                {
                    Init();
                }
            }
            if (arrValues == null)
            {
                return "";
            }
            for (int i = 0; i < arrValues.GetLength(0); i++)
            {
                if (string.Compare(arrValues[i].ToString(), stringVal) == 0)
                {
                    return arrKeys[i].ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// Hashtable.Add rejects duplicate keys, so each key here must be distinct. If
        /// ResourceUtility throws partway, the error is logged, the table stays partly filled and
        /// the arrays are not assigned. Because the table is then non-null, Init does not run
        /// again.
        /// </summary>
        private static void Init()
        {
            try
            {
                lock (m_lock)
                {
                    m_DataValueHashtable = new Hashtable();
                    m_DataValueHashtable.Add("InjectionMode_Basic", ResourceUtility.GetString("InjectionMode_Basic"));
                    m_DataValueHashtable.Add("InjectionMode_Enrichment", ResourceUtility.GetString("InjectionMode_Enrichment"));
                    m_DataValueHashtable.Add("InjectionMode_Enrichment_Needle_Solvent_Wash", ResourceUtility.GetString("InjectionMode_Enrichment_Needle_Solvent_Wash"));
                    m_DataValueHashtable.Add("InjectionMode_Internal_Standard_Double", ResourceUtility.GetString("InjectionMode_Internal_Standard_Double"));
                    m_DataValueHashtable.Add("InjectionMode_Internal_Standard_Post", ResourceUtility.GetString("InjectionMode_Internal_Standard_Post"));
                    m_DataValueHashtable.Add("InjectionMode_Needle_Solvent_Wash", ResourceUtility.GetString("InjectionMode_Needle_Solvent_Wash"));
                    m_DataValueHashtable.Add("InjectionMode_Solvent_Flush_Double", ResourceUtility.GetString("InjectionMode_Solvent_Flush_Double"));
                    m_DataValueHashtable.Add("InjectionMode_Solvent_Flush_Post", ResourceUtility.GetString("InjectionMode_Solvent_Flush_Post"));

                    int count = m_DataValueHashtable.Values.Count;
                    arrValues = new string[count];
                    arrKeys = new string[count];
                    m_DataValueHashtable.Values.CopyTo(arrValues, 0);
                    m_DataValueHashtable.Keys.CopyTo(arrKeys, 0);
                }
            }
            catch (Exception err)
            {
                LogUtility.LogError(err);
            }
        }
    }
}
