using System;
using System.IO;
using System.Xml.Serialization;
using Brimerel.GCMS.IO;

namespace Brimerel.TriPlusII.Utilities
{
    /// <summary>
    /// Utility to load and save method from file or into file, with compression.
    /// We use GZIP method to compress the stream 
    /// </summary>
    public class MethodUtility
    {
        /// <summary>
        /// One serializer field is shared by all calls and replaced on each call. m_Lock keeps
        /// another thread from swapping it mid-use.
        /// </summary>
        static XmlSerializer m_serializer;
        private static object m_Lock = new object();

        #region "Old Methods for Methods"

        /// <summary>
        /// load method.
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="filename">file name to load from</param>
        /// <param name="devicekey">key of device</param>
        /// <returns></returns>
        public static T Load<T>(string filename, string devicekey)
        {

            // Any failure is logged and yields default(T), which is null for reference types. This
            // includes a missing file, storage or "Data" stream.
            T method = default(T);
            try
            {
                // Read data from disk file.
                using (OLEStorage tmpStorage = new OLEStorage(filename, Brimerel.GCMS.Win32.StgMode.ShareExclusive))
                {
                    // The file holds one sub-storage per device key, each with a "Data" stream of
                    // gzip-compressed XML.
                    using (OLEStorage devStorage = tmpStorage.OpenStorage(devicekey, Brimerel.GCMS.Win32.StgMode.ShareExclusive))
                    {
                        using (System.IO.Stream stream = new OLEStream(devStorage, "Data", Brimerel.GCMS.Win32.StgMode.ShareExclusive))
                        {
                            method = Read<T>(stream);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
                method = default(T);
            }
            return method;
        }

        /// <summary>
        /// read from a stream.
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="stream">stream to read</param>
        /// <returns></returns>
        public static T Read<T>(System.IO.Stream stream)
        {
            lock (m_Lock)
            {

                m_serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));

                // leaveOpen is true, so the caller's stream stays open and stays owned by the
                // caller. The content must be gzip-compressed XML; plain XML fails.
                using (System.IO.Compression.GZipStream compressor = new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Decompress, true))
                {
                    // No catch here: deserialization errors propagate to the caller.
                    return (T)m_serializer.Deserialize(compressor);
                }
            }
        }

        /// <summary>
        /// deserialize a stream.
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="serializedMethod"></param>
        /// <returns></returns>
        public static T Deserialize<T>(byte[] serializedMethod)
        {
            using (MemoryStream stream = new MemoryStream(serializedMethod))
            {
                return MethodUtility.Read<T>(stream);
            }
        }

        /// <summary>
        /// write into file with device key
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="data">data to save</param>
        /// <param name="filename">filename to save to.</param>
        /// <param name="devicekey">hardware device key</param>
        /// <returns></returns>
        public static bool Write<T>(object data, string filename, string devicekey)
        {

            try
            {
                // The lock is held across the whole storage write. The nested Write re-enters it
                // on the same thread, which Monitor allows.
                lock (m_Lock)
                {

                    m_serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                    using (OLEStorage tmpStorage = new OLEStorage(filename, Brimerel.GCMS.Win32.StgMode.ReadWrite | Brimerel.GCMS.Win32.StgMode.ShareExclusive | Brimerel.GCMS.Win32.StgMode.Create))
                    {
                        using (OLEStorage devStorage = tmpStorage.OpenStorage(devicekey, Brimerel.GCMS.Win32.StgMode.ReadWrite | Brimerel.GCMS.Win32.StgMode.ShareExclusive | Brimerel.GCMS.Win32.StgMode.Create))
                        {

                            using (System.IO.Stream stream = new OLEStream(devStorage, "Data", Brimerel.GCMS.Win32.StgMode.ReadWrite | Brimerel.GCMS.Win32.StgMode.ShareExclusive | Brimerel.GCMS.Win32.StgMode.Create))
                            {
                                if (!Write<T>(data, stream))
                                {
                                    return false;
                                }
                            }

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
        /// Write method into given stream
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="data">method</param>
        /// <param name="stream">stream</param>
        /// <returns></returns>
        public static bool Write<T>(object data, System.IO.Stream stream)
        {

            try
            {
                lock (m_Lock)
                {
                    m_serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                    // leaveOpen keeps the target stream open. Disposing the compressor at the end
                    // of this block writes the gzip trailer, so the stream is complete only after
                    // it.
                    using (System.IO.Compression.GZipStream compressor = new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Compress, true))
                    {
                        m_serializer.Serialize(compressor, data);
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
        /// Write method text into a stream
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="data">method</param>
        /// <param name="stream">stream</param>
        /// <returns></returns>
        public static bool WriteText<T>(T data, System.IO.Stream stream)
        {
            try
            {
                // GetMethodText is called by name. If the result is null or not an IList<string>,
                // nothing is written and true is still returned.
                System.Collections.Generic.IList<string> textCollection = DataAccessorUtility.ExecuteMethod(data, "GetMethodText") as System.Collections.Generic.IList<string>;
                if (textCollection != null)
                {
                    foreach (string text in textCollection)
                    {
                        // Each line is written as UTF-16 little-endian without a byte order mark
                        // and ends with '\n'. "ab" becomes 6 bytes.
                        byte[] buffer = System.Text.Encoding.Unicode.GetBytes(text + '\n');
                        stream.Write(buffer, 0, buffer.Length);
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
        /// serialize the object
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="data">object to serialize</param>
        /// <returns>serialized byte array</returns>
        public static byte[] Serialize<T>(object data)
        {
            using (System.IO.MemoryStream stream = new MemoryStream())
            {
                try
                {
                    if (!Write<T>(data, stream))
                    {
                        return null;
                    }
                    return stream.ToArray();
                }
                catch (Exception ex)
                {
                    LogUtility.LogError(ex);
                }

            }

            return null;
        }

        /// <summary>
        /// load from Ole Storage
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="storage">OLE storage</param>
        /// <returns></returns>
        public static T LoadMethod<T>(Brimerel.GCMS.Win32.IStorage storage) where T : class, new()
        {
            // Unlike Load(filename, devicekey), a failure here returns a new T rather than null.
            T method = new T();
            try
            {
                using (System.IO.Stream stream = new OLEStream(storage, "Data", Brimerel.GCMS.Win32.StgMode.ShareExclusive))
                {

                    method = Read<T>(stream);
                }

            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
            }
            return method;
        }

        /// <summary>
        /// Save method to OLE Storage
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="storage">OLE Storage</param>
        /// <param name="data">method to save</param>
        /// <returns></returns>
        public static bool SaveMethod<T>(Brimerel.GCMS.Win32.IStorage storage, T data)
        {
            try
            {
                // Writes the "Data" stream directly into the caller's storage, which the caller
                // opens and disposes.
                using (System.IO.Stream stream = new OLEStream(storage, "Data", Brimerel.GCMS.Win32.StgMode.ReadWrite | Brimerel.GCMS.Win32.StgMode.ShareExclusive | Brimerel.GCMS.Win32.StgMode.Create))
                {
                    if (!Write<T>(data, stream))
                    {
                        return false;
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
        /// save method text into file
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="storage">OLE storage</param>
        /// <param name="data">method to save</param>
        /// <returns></returns>
        public static bool SaveMethodText<T>(Brimerel.GCMS.Win32.IStorage storage, T data)
        {
            try
            {
                // A "Text" stream beside "Data" holds the readable method text.
                using (System.IO.Stream stream = new OLEStream(storage, "Text", Brimerel.GCMS.Win32.StgMode.ReadWrite | Brimerel.GCMS.Win32.StgMode.ShareExclusive | Brimerel.GCMS.Win32.StgMode.Create))
                {
                    if (!WriteText<T>(data, stream))
                    {
                        return false;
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
        #endregion

        /// <summary>
        /// load from file handle
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="handle">file handle to load from</param>
        /// <returns></returns>
        public static T Load<T>(IntPtr handle) where  T: class, new()
        {
            // This layout is shared with Save(IntPtr, T): a 300-byte header holding the compressed
            // XML of the body length, then the compressed body itself.
            T method = new T();
            FileStream fs = null;

            try
            {
                // ownsHandle is false, so the caller keeps the handle. Reading starts at the
                // handle's current position.
                fs = new System.IO.FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read);
                byte[] buffer = new byte[300];
                fs.Read(buffer, 0, buffer.Length);

                // The header's zero padding follows the compressed length.
                int methodLength = MethodUtility.Deserialize<int>(buffer);

                buffer = new byte[methodLength];
                fs.Read(buffer, 0, buffer.Length);

                method = MethodUtility.Deserialize<T>(buffer);
                // The result is never null; failures fall back to a new T.
                if (method == null)
                {
                    method = new T();
                }

            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
            }
            finally
            {
                // Marks the handle invalid so this FileStream cannot use or release it after
                // return.
                if (fs != null)
                    fs.SafeFileHandle.SetHandleAsInvalid();
            }
            return method;
        }

        /// <summary>
        /// Get number of bytes in the stream
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="data">data to check</param>
        /// <returns>number of bytes in the stream</returns>
        public static int GetNumberOfBytesInStream<T>(object data)
        {
            using (System.IO.MemoryStream stream = new MemoryStream())
            {
                try
                {
                    Write<T>(data, stream);
                    return (int)stream.Length;
                }
                catch (Exception ex)
                {
                    LogUtility.LogError(ex);
                }

            }

            return 0;

        }
        /// <summary>
        /// save to file handle
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="handle">file handle to save to</param>
        /// <param name="data">method to save</param>
        /// <returns></returns>
        public static bool Save<T>(IntPtr handle, T data)
        {
            FileStream fs = null;
            bool isSave = true;
            try
            {
                // Writing starts at the handle's current position, which is where Load will start
                // reading.
                fs = new System.IO.FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.ReadWrite);

                // The body is compressed once here only to measure it, and again below to write
                // it. Load reads exactly this many bytes, so both passes must give the same size.
                int methodLength = MethodUtility.GetNumberOfBytesInStream<T>(data);
                MethodUtility.Write<int>(methodLength, fs);

                int sizeOfLength = MethodUtility.GetNumberOfBytesInStream<int>(methodLength);

                // Pads the header to the 300 bytes Load reads first. If the compressed length
                // takes 180 bytes, 120 zero bytes follow. A header over 300 bytes gives a negative
                // size, which throws and makes the save return false.
                int blankLength = 300 - sizeOfLength;
                byte[] buffer = new byte[blankLength];
                fs.Write(buffer, 0, blankLength);

                isSave = MethodUtility.Write<T>(data, fs);
                // The handle is marked invalid below, so what is still buffered is written now.
                fs.Flush();
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
                isSave = false;
            }
            finally
            {
                if (fs != null)
                    fs.SafeFileHandle.SetHandleAsInvalid();
            }
            return isSave;
        }

        /// <summary>
        /// load from a file
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="fileName">file name to load from</param>
        /// <param name="isSucceeded">Whether the load is succeeded</param>
        /// <returns>method object</returns>
        public static T Load<T>(string fileName, ref bool isSucceeded) where T : class, new()
        {
            T method = new T();
            // Never returns null. After any failure, isSucceeded is false and the returned object
            // is a new T.
            isSucceeded = true;
            try
            {
                // Expects the bare compressed XML written by Save(string, T), with no 300-byte
                // header.
                using (FileStream fs = new System.IO.FileStream(fileName, FileMode.Open, FileAccess.Read))
                {

                    method = Read<T>(fs);
                    if (method == null)
                    {
                        method = new T();
                        isSucceeded = false;
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
                isSucceeded = false;
            }
            return method;
        }

        /// <summary>
        /// save to a file
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="fileName">file to save into</param>
        /// <param name="data">method to save</param>
        /// <returns></returns>
        public static bool Save<T>(string fileName, T data)
        {

            try
            {

                using (FileStream fs = new System.IO.FileStream(fileName, FileMode.Create))
                {
                    if (!MethodUtility.Write<T>(data, fs))
                    {
                        return false;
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
        /// save method text into a file
        /// </summary>
        /// <typeparam name="T">type of the method to serialize</typeparam>
        /// <param name="fileName">file name to save to</param>
        /// <param name="data">method to save</param>
        /// <returns></returns>
        public static bool SaveText<T>(string fileName, T data)
        {

            try
            {

                // The text written is UTF-16 lines from WriteText, not compressed XML.
                using (FileStream fs = new System.IO.FileStream(fileName, FileMode.Create))
                {
                    if (!MethodUtility.WriteText<T>(data, fs))
                    {
                        return false;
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

    }
}
