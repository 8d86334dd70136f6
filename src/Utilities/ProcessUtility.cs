using System;
using System.Diagnostics;


namespace Brimerel.TriPlusII.Utilities
{
    /// <summary>
    /// process management utility
    /// </summary>
    public class ProcessUtility
    {
        /// <summary>
        /// Kill all processes with specified name
        /// </summary>
        /// <param name="name">name of the process to kill</param>
        public static void KillAllProcessesByName(string name)
        {
            // Names match without the ".exe" extension, and no match gives an empty array. Kill
            // returns before the process exits. A process that has already exited or cannot be
            // killed is logged, and the rest are still killed.
            Process[] processes = Process.GetProcessesByName(name);
            if (processes != null)
            {
                foreach (Process p in processes)
                {
                    try
                    {
                        p.Kill();
                    }
                    catch (Exception ex)
                    {
                        LogUtility.LogError(ex);
                    }
                }
            }
        }

        /// <summary>
        /// check if the process with given name exists.
        /// </summary>
        /// <param name="name">name of the process</param>
        /// <returns>process exist</returns>
        public static bool IsProcessExistedByName(string name)
        {
            Process[] processes = Process.GetProcessesByName(name);
            if (processes != null && processes.Length > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Start the process with name
        /// </summary>
        /// <param name="name">process name</param>
        /// <returns>process id</returns>
        public static int StartProcess(string name)
        {
            using (Process p = new Process())
            {
                // By default the name is started through the shell, so it may be a file path or a
                // document. If no new process is started, reading Id throws.
                p.StartInfo.FileName = name;
                p.Start();
                return p.Id;
            }
        }

        /// <summary>
        /// Start the process with name 
        /// </summary>
        /// <param name="name">process name</param>
        /// <param name="parameter">parameter to pass to the process</param>
        /// <returns>process id</returns>
        public static int StartProcess(string name, string parameter)
        {
            using (Process p = new Process())
            {
                p.StartInfo.FileName = name;
                p.StartInfo.Arguments = parameter;
                p.Start();
                return p.Id;
            }
        }

        /// <summary>
        /// Kill process with id
        /// </summary>
        /// <param name="id">id of the process to kill</param>
        public static void KillProcessByID(int id)
        {
            // GetProcessById throws ArgumentException when no process has this id.
            Process p = Process.GetProcessById(id);
            if (p != null)
            {
                p.Kill();
            }
        }
    }
}
