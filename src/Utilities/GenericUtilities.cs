/*
 * Static helpers used across the program. They build template and log paths under the program
 * folder or the shared Documents folder, search directories, parse enums, copy objects by
 * serialization or by reflection over public fields, compare objects field by field, find IPv4
 * addresses and move work onto a WinForms UI thread. The shared-folder paths come from the shell
 * through the Shell32 P/Invoke class, and their root folders are created on demand. DirSearch,
 * Copy and Clone log and swallow failures, while the path, enum and address helpers let exceptions
 * through.
 */
namespace Brimerel.TriPlusII.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using System.Collections;
    using System.Runtime.Serialization.Formatters.Binary;

    public class GenericUtilities
    {
        /// <summary>
        /// Windows shell folder lookup through P/Invoke. CSIDL holds the shell's folder identifiers
        /// and flags; only CommonDocuments is used here.
        /// </summary>
        private class Shell32
        {
            public enum CSIDL
            {
                Desktop = 0x0000,
                Internet = 0x0001,
                Programs = 0x0002,
                Controls = 0x0003,
                Printers = 0x0004,
                Personal = 0x0005,
                Favorites = 0x0006,
                Startup = 0x0007,
                Recent = 0x0008,
                SendTo = 0x0009,
                BitBucket = 0x000a,
                StartMenu = 0x000b,
                MyDocuments = Personal,
                MyMusic = 0x000d,
                MyVideo = 0x000e,
                DesktopDirectory = 0x0010,
                Drives = 0x0011,
                Network = 0x0012,
                NetHood = 0x0013,
                Fonts = 0x0014,
                Templates = 0x0015,
                CommonStartMenu = 0x0016,
                CommonPrograms = 0X0017,
                CommonStartup = 0x0018,
                CommonDesktopDirectory = 0x0019,
                AppData = 0x001a,
                PrintHood = 0x001b,
                LocalAppData = 0x001c,
                AltStartup = 0x001d,
                CommonAltStartup = 0x001e,
                CommonFavorites = 0x001f,
                InternetCache = 0x0020,
                Cookies = 0x0021,
                History = 0x0022,
                CommonAppData = 0x0023,
                Windows = 0x0024,
                System = 0x0025,
                ProgramFiles = 0x0026,
                MyPictures = 0x0027,
                Profile = 0x0028,
                SystemX86 = 0x0029,
                ProgramFilesX86 = 0x002a,
                ProgramFilesCommon = 0x002b,
                ProgramFilesCommonX86 = 0x002c,
                CommonTemplates = 0x002d,
                CommonDocuments = 0x002e,
                CommonAdminTools = 0x002f,
                AdminTools = 0x0030,
                Connections = 0x0031,
                CommonMusic = 0x0035,
                CommonPictures = 0x0036,
                CommonVideo = 0x0037,
                Resources = 0x0038,
                ResourcesLocalized = 0x0039,
                CommonOEMLinks = 0x003a,
                CDBurnArea = 0x003b,
                ComputersNearMe = 0x003d,
                FlagCreate = 0x8000,
                FlagDontVerify = 0x4000,
                FlagDontUnexpand = 0x2000,
                FlagNoAlias = 0x1000,
                FlagPerUserInit = 0x0800,
                FlagMask = 0xff00
            }

            /// <summary>
            /// The caller must preallocate lpszPath with room for the path. fCreate true asks the
            /// shell to create the folder if it does not exist, and the call returns false on
            /// failure.
            /// </summary>
            [DllImport("Shell32.dll")]
            public static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] StringBuilder lpszPath, [In] CSIDL nFolder, bool fCreate);
        }

        /// <summary>
        /// These are relative to the shared Documents folder returned by GetRootPath.
        /// </summary>
        private const string UserTemplateDirName = @"TriPlus100LS\Data\Template";
        private const string LogFileDirName = @"TriPlus100LS\LogFile";

        public static string StartupPath
        {
            get
            {
                // Directory of the assembly that contains this class, which need not be the
                // process's working directory.
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        public static string GetSystemTemplatePath(string workingMode)
        {
            // With StartupPath C:\App and workingMode "X", this gives C:\App\Data\Template\X; an
            // empty mode stops at Data\Template. Neither folder is created.
            string templatePath = Path.Combine(StartupPath, @"Data\Template");

            if (!string.IsNullOrEmpty(workingMode))
            {
                // Working mode is not null or empty
                templatePath = Path.Combine(templatePath, workingMode);
            }

            return templatePath;
        }

        public static string GetUserTemplatePath(string workingMode)
        {

            // GetRootPath creates the base template folder. The working-mode subfolder added below
            // is not created.
            string templatePath = GetRootPath(UserTemplateDirName);

            if (!string.IsNullOrEmpty(workingMode))
            {
                // Working mode is not null or empty
                templatePath = Path.Combine(templatePath, workingMode);
            }

            return templatePath;
        }

        public static string GetLogFilePath(string fileName)
        {
            // The log folder is created if it is missing; the file itself is not.
            return Path.Combine(GetRootPath(LogFileDirName), fileName);
        }

        public static string TemplateExt
        {
            get
            {
                // File extension, with its leading dot, used for template files.
                return ".TriPlusRSH_template";
            }
        }

        public static string CreateCombinePath(string path1, string path2)
        {
            // If path2 is rooted, Path.Combine returns path2 alone. CreateDirectory also makes any
            // missing parent folders.
            string path = Path.Combine(path1, path2);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        public static string GetRootPath(string rootDirName)
        {
            // 260 characters, the classic Windows MAX_PATH, for the shell to fill.
            StringBuilder path = new StringBuilder(260);

            // Asks for the shared Documents folder with create set to true. Failure throws instead
            // of returning a path.
            if (!Shell32.SHGetSpecialFolderPath(IntPtr.Zero, path, Shell32.CSIDL.CommonDocuments, true))
            {
                throw new ApplicationException("Unable to get path to common documents.");
            }

            return CreateCombinePath(path.ToString(), rootDirName);
        }

        /// <summary>
        /// Looks recursively under the subdirectories of sDir for a file matching sFile, which may
        /// hold * and ? wildcards. Files directly inside sDir are not checked.
        /// </summary>
        public static string DirSearch(string sDir, string sFile)
        {
            string fullName = "";
            try
            {
                foreach (string d in Directory.GetDirectories(sDir))
                {
                    // GetFiles returns paths that already start with d, so when d is rooted
                    // Path.Combine gives back files[i] unchanged. Only the first match in each
                    // directory is taken.
                    string[] files = Directory.GetFiles(d, sFile);
                    for (int i = 0; i < files.Length; i++)
                    {
                        fullName = files[i];
                        fullName = Path.Combine(d, fullName);
                        break;
                    }

                    // The search goes deeper only while nothing has been found. The loop continues
                    // after a match, and a later subdirectory with a match directly inside it
                    // replaces the earlier result.
                    if (fullName.Length == 0)
                    {
                        fullName = DirSearch(d, sFile);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An access error ends the search at that level. Whatever was found so far is
                // returned.
                LogUtility.LogError(ex);
            }
            return fullName;
        }

        public static T EnumParse<T>(string value)
        {
            // Null or empty input gives default(T), the enum's zero value. Other text goes to
            // Enum.Parse, which is case-sensitive, also accepts numeric strings and throws
            // ArgumentException for unknown names.
            T result = default(T);

            if (!string.IsNullOrEmpty(value))
            {
                result = (T)Enum.Parse(typeof(T), value);
            }

            return result;
        }

        public static T EnumParse<T>(object value)
        {
            if (null != value)
            {
                // Uses ToString, so either an enum value of the same type or its name parses back
                // to that value.
                return EnumParse<T>(value.ToString());
            }

            return default(T);
        }

        public static object Copy(object fromObj)
        {
            // Deep copy through binary serialization, so every object in the graph must be marked
            // serializable. Any failure is logged and gives null.
            object toObj = null;
            try
            {
                //1.  Create a memory stream
                MemoryStream memStream = new MemoryStream();
                //2.  Create a Binary Formatter
                BinaryFormatter binaryFormatter = new BinaryFormatter(); 
                //3. Serialize it to a stream
                binaryFormatter.Serialize(memStream, fromObj); 
                //4. Reset the Position in the stream
                memStream.Position = 0; 
                //5. Deserialize it back to a copy object
                toObj = binaryFormatter.Deserialize(memStream); 
                memStream.Close();
            }
            catch (Exception ex)
            {
                LogUtility.LogError("", ex);
            }
            return toObj;
        }

        public static object Clone(object fromObj)
        {
            // Needs a public parameterless constructor, and this line runs outside the try, so a
            // type without one throws to the caller. Wherever nothing is copied below, the new
            // instance keeps the values its field initializers set.
            object toObj = Activator.CreateInstance(fromObj.GetType());

            try
            {
                // Covers public instance fields only. Properties backed by private fields keep the
                // new instance's values.
                FieldInfo[] fromObjFields = fromObj.GetType().GetFields();
                foreach (FieldInfo fieldInfo in fromObjFields)
                {
                    FieldInfo toFieldInfo = toObj.GetType().GetField(fieldInfo.Name);
                    // Strings and arrays count as ICloneable, so they go through Clone. An
                    // ICloneable field that is null in the source keeps the new instance's default
                    // rather than becoming null.
                    System.Type type_ICloneable = fieldInfo.FieldType.GetInterface("ICloneable", true);
                    if (!fieldInfo.IsStatic)
                    {
                        // Set the value to the new field to the specified type
                        if (type_ICloneable != null)
                        {
                            ICloneable item = (ICloneable)fieldInfo.GetValue(fromObj);
                            if (item != null)
                            {
                                toFieldInfo.SetValue(toObj, item.Clone());
                            }
                        }
                        else
                        {
                            // Non-cloneable values are assigned directly, so reference types end
                            // up shared between both objects; lists and dictionaries are copied
                            // below.
                            toFieldInfo.SetValue(toObj, fieldInfo.GetValue(fromObj));
                        }
                        // Strings are also IEnumerable but are neither IList nor IDictionary, so
                        // they pass through this block unchanged.
                        System.Type type_IEnumerable = fieldInfo.FieldType.GetInterface("IEnumerable", true);
                        // If the dataObj is an enumerable that is not null
                        if (type_IEnumerable != null && fieldInfo.GetValue(fromObj) != null)
                        {
                            IEnumerable fromEnumerable = (IEnumerable)fieldInfo.GetValue(fromObj);
                            System.Type type_IList = toFieldInfo.FieldType.GetInterface("IList", true);
                            System.Type type_IDictionary = toFieldInfo.FieldType.GetInterface("IDictionary", true);
                            int i = 0;
                            // If the dataObj is an instance of IList
                            if (type_IList != null)
                            {
                                // For an array field, Clone above already made a separate array,
                                // so no new list is built here and only its ICloneable elements
                                // are replaced. A List<int> field gets a new list with the same
                                // ints; a List<byte[]> field gets a new list whose arrays are each
                                // cloned.
                                IList iList = (IList)toFieldInfo.GetValue(toObj);
                                // A list that is not ICloneable was assigned above and is shared
                                // with the source, so the copy gets a list of its own.
                                if (iList == fromEnumerable)
                                {
                                    // The replacement has the same runtime type and is made
                                    // through its parameterless constructor.
                                    iList = (IList)Activator.CreateInstance(iList.GetType());
                                    foreach (object item in fromEnumerable)
                                    {
                                        iList.Add(item);
                                    }
                                    toFieldInfo.SetValue(toObj, iList);
                                }
                                foreach (object item in fromEnumerable)
                                {
                                    type_ICloneable = item?.GetType().GetInterface("ICloneable", true);
                                    if (type_ICloneable != null)
                                    {
                                        ICloneable clone = (ICloneable)item;
                                        // Elements that are not ICloneable stay shared with the
                                        // source. Null elements are skipped by the ?. check.
                                        iList[i] = clone.Clone();
                                    }

                                    ++i;
                                }
                            }
                            // Or an instance of IDictionary
                            else if (type_IDictionary != null)
                            {
                                IDictionary iDic = (IDictionary)toFieldInfo.GetValue(toObj);
                                // The same holds for a dictionary that is not ICloneable. Its
                                // entries are read as an IDictionary, which gives DictionaryEntry
                                // items for generic dictionaries too.
                                if (iDic == fromEnumerable)
                                {
                                    iDic = (IDictionary)Activator.CreateInstance(iDic.GetType());
                                    foreach (DictionaryEntry pair in (IDictionary)fromEnumerable)
                                    {
                                        iDic.Add(pair.Key, pair.Value);
                                    }
                                    toFieldInfo.SetValue(toObj, iDic);
                                }
                                i = 0;
                                foreach (DictionaryEntry pair in (IDictionary)fromEnumerable)
                                {
                                    // Only values are cloned; keys are reused as they are.
                                    type_ICloneable = pair.Value?.GetType().GetInterface("ICloneable", true);
                                    if (type_ICloneable != null)
                                    {
                                        ICloneable clone = (ICloneable)pair.Value;
                                        iDic[pair.Key] = clone.Clone();
                                    }

                                    ++i;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure part-way is logged, and the partly filled copy is still returned.
                LogUtility.LogError("", ex);
            }

            return toObj;
        }

        public static int Compare(object x, object y, Type type)
        {
            // Walks the public fields of type and returns the first non-zero result, or 0 when
            // every checked field matches.
            FieldInfo[] fieldInfos = type.GetFields();
            int res = 0;
            foreach (FieldInfo fieldInfo in fieldInfos)
            {
                if (!fieldInfo.IsStatic)
                {
                    // Set the value to the new field to the specified type
                    object baseObj = fieldInfo.GetValue(x);
                    // A null field in x matches neither branch and is skipped. So is a field that
                    // is neither comparable nor cloneable, such as a List<T>. A bool true against
                    // false gives 1 and ends the comparison.
                    if (baseObj is System.IComparable)
                    {
                        IComparable comObj = baseObj as IComparable;
                        object cmpObj = fieldInfo.GetValue(y);
                        res = comObj.CompareTo(cmpObj);
                        if (res != 0)
                        {
                            return res;
                        }                        
                    }
                    // if it is non-comparable object
                    else if (baseObj is System.ICloneable)
                    {
                        // A cloneable value that is not comparable is compared by its own public
                        // fields. An array has none, so two arrays always compare as 0 here.
                        res = Compare(fieldInfo.GetValue(x), fieldInfo.GetValue(y), baseObj.GetType());
                        if (res != 0)
                        {
                            return res;
                        }
                    }
                }
            }
            return res;
        }

        public static IPAddress GetIPAddress(string hostName)
        {
            IPAddress localIp = null;
            IdnMapping idn = new IdnMapping();
            // Round-trips the name through IdnMapping, converting it to ASCII and back to Unicode.
            string hostNameEx = idn.GetUnicode(idn.GetAscii(hostName));

            // GetHostEntry throws SocketException when the name cannot be resolved.
            IPAddress[] addresses = Dns.GetHostEntry(hostNameEx).AddressList;
            foreach (IPAddress ip in addresses)
            {
                LogUtility.LogMessage("IP Address: " + ip.ToString() + " AddressFamily: " + ip.AddressFamily.ToString() + " IsIPv6LinkLocal: " + ip.IsIPv6LinkLocal.ToString() + " IsIPv6Multicast: " + ip.IsIPv6Multicast.ToString() + " IsIPv6SiteLocal: " + ip.IsIPv6SiteLocal.ToString() + " IsLoopback: " + IPAddress.IsLoopback(ip).ToString());

                //Choose IP V4 and not LoopBackIPv4 address
                if (!ip.IsIPv6LinkLocal && ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && !IPAddress.IsLoopback(ip))
                {
                    // Keeps overwriting, so the last IPv4 non-loopback address wins. The result is
                    // null when there is none.
                    localIp = ip;
                }
            }
            return localIp;
        }

        public static List<IPAddress> GetAllNetworkIPAddresses(ref List<IPAddress> maskList)
        {
            List<IPAddress> list = new List<IPAddress>();
            // maskList is cleared and then filled in step with the returned list, so mask i
            // belongs to address i.
            maskList.Clear();

            
            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface adapter in adapters)
            {
                IPInterfaceProperties properties = adapter.GetIPProperties();
                LogUtility.LogMessage(string.Format("Network Adapter: {0}", adapter.Name));

                UnicastIPAddressInformationCollection uniCast = properties.UnicastAddresses;

                IPAddress ip = null;
                foreach (UnicastIPAddressInformation uni in uniCast)
                {
                    ip = uni.Address;

                    LogUtility.LogMessage(string.Format("IP address: {0}, Family: {1}, Is Loopback: {2}, IsIPv6LinkLocal: {3}, Mask: {4}",
                        ip,
                        ip.AddressFamily,
                        IPAddress.IsLoopback(ip),
                        ip.IsIPv6LinkLocal,
                        uni.IPv4Mask != null ? uni.IPv4Mask.ToString() : "None"));

                    //Choose IP V4 and not LoopBackIPv4 address
                    if (!ip.IsIPv6LinkLocal && ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && !IPAddress.IsLoopback(ip))
                    {
                        list.Add(ip);
                        maskList.Add(uni.IPv4Mask);
                    }
                }

                System.Console.WriteLine();
            }
            return list;
        }

        public static void UIThread(Control control, MethodInvoker code)
        {
            if (control.InvokeRequired)
            {
                // BeginInvoke queues code on the control's thread and returns at once, so code may
                // run after UIThread returns. On the UI thread it runs synchronously instead.
                control.BeginInvoke(code);
                return;
            }

            code.Invoke();
        }

        public static string GetDeviceName(int type)
        {
            // 0 selects General_DeviceName. Any other value, including a negative one, selects
            // General_DeviceName_LS.
            if (0 == type)
            {
                return ResourceUtility.GetString("General_DeviceName");
            }
            else
            {
                return ResourceUtility.GetString("General_DeviceName_LS");
            }
        }
    }
}
