/*
 * Thin wrappers over System.IO file calls that catch and log any exception and then return
 * normally, so callers never see a failure. Reads return "" when the file is missing or cannot be
 * read.
 */
using System;
using System.IO;


namespace Brimerel.TriPlusII.Utilities
{
    public class FileUtility
    {
        public static void DeleteFile(string filename)
        {
            try
            {
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
            }
        }

        public static void WriteStringToFile(string dir, string filename, string data)
        {
            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // The path is joined with a backslash, so dir C:\Data and filename a.txt give
                // C:\Data\a.txt. An existing file is overwritten.
                File.WriteAllText(dir + "\\" + filename, data);
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
            }
        }

        public static void CreateDirectory(string dir)
        {
            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
            }
        }

        public static void WriteStringToFile(string fullFilename, string data)
        {
            try
            {
                // Does not create the directory, so a missing directory fails and is only logged.
                File.WriteAllText(fullFilename, data);
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
            }
        }

        public static string ReadStringFromFile(string fullFilename)
        {
            // "" is returned both for a missing file and for a failed read, so callers cannot tell
            // these apart from an empty file.
            string data = "";
            try
            {
                if (File.Exists(fullFilename))
                {
                    data = File.ReadAllText(fullFilename);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
            }

            return data;
        }

        public static string ReadStringFromFile(string dir, string filename)
        {
            string data = "";
            try
            {
                // Uses the same backslash join as WriteStringToFile(dir, filename, data).
                if (File.Exists(dir + "\\" + filename))
                {
                    data = File.ReadAllText(dir + "\\" + filename);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
            }

            return data;
        }
    }
}
