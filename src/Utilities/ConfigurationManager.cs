/*
 * Holds one settings object of type T and persists it either to a registry subkey under HKLM or to
 * a file. The registry path and the actual reads and writes come from the virtual SettingsKey,
 * Load(RegistryKey) and Save(RegistryKey), which do nothing in this base class. File storage goes
 * through MethodUtility.Read and Write. Failures are logged rather than thrown.
 */
namespace Brimerel.TriPlusII.Utilities
{
    using System;
    using System.IO;
    using Microsoft.Win32;

    /// <summary>
    /// T must be cloneable because DataInfo hands out copies.
    /// </summary>
    public class ConfigurationManager<T> where T : class, ICloneable, new()
    {
        protected T m_dataInfo = new T();

        /// <summary>
        /// With load true, the base constructor calls the virtual Load. A derived class's
        /// Load(RegistryKey) and SettingsKey overrides therefore run before that class's own
        /// constructor body.
        /// </summary>
        public ConfigurationManager(bool load)
        {
            if (load)
            {
                Load();
            }
        }

        public T DataInfo
        {
            get 
            {
                // Each read returns a fresh copy, so callers that change the result do not touch
                // the stored settings. The setter stores the given reference without copying it.
                return m_dataInfo.Clone() as T;
            }

            set 
            {
                m_dataInfo = value;
            }
        }

        public void Load()
        {
            try
            {
                // OpenSubKey gives null when the key is absent; nothing is read then, and the
                // current values stay.
                using (RegistryKey settingsKey = Registry.LocalMachine.OpenSubKey(SettingsKey()))
                {
                    if (settingsKey != null)
                    {
                        Load(settingsKey);
                    } //End (settingsKey != null)
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ToString(), ex);
            }
        }

        public void Save(T dataInfo)
        {
            try
            {
                // Stored before the registry write, so the in-memory settings change even if the
                // write then fails.
                m_dataInfo = dataInfo;
                // CreateSubKey opens the key, or creates it when it is missing.
                using (RegistryKey settingsKey = Registry.LocalMachine.CreateSubKey(SettingsKey()))
                {
                    Save(settingsKey);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ToString(), ex);
            }
        }

        public bool Load(string fileName)
        {
            try
            {
                // An empty name or a missing file leaves the settings unchanged and still returns
                // true.
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        m_dataInfo = MethodUtility.Read<T>(fs);
                    }
                    // A null result from MethodUtility.Read is replaced by a new T, so m_dataInfo
                    // does not stay null after a file load.
                    if (null == m_dataInfo)
                    {
                        m_dataInfo = new T();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
                return false;
            }

            return true;
        }

        public bool Save(T dataInfo, string fileName)
        {
            try
            {
                // Unlike Save(T), this does not store dataInfo in m_dataInfo. An empty name writes
                // nothing and returns true, and FileMode.Create overwrites an existing file.
                if (!string.IsNullOrEmpty(fileName))
                {
                    using (FileStream fs = new FileStream(fileName, FileMode.Create))
                    {
                        if (!MethodUtility.Write<T>(dataInfo, fs))
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The base versions report success without doing anything.
        /// </summary>
        public virtual bool SendConfigToInstrument()
        {
            //Empty implementation by default
            return true;
        }

        public virtual bool GetConfigFromInstrument()
        {
            //Empty implementation by default
            return true;
        }

        protected virtual void Load(RegistryKey key)
        {
            //Empty implementation by default
        }

        protected virtual void Save(RegistryKey key)
        {
            //Empty implementation by default
        }

        /// <summary>
        /// Subkey path under HKLM used by Load() and Save(T).
        /// </summary>
        protected virtual string SettingsKey()
        {
            return "Unknown";
        }
    }
}
