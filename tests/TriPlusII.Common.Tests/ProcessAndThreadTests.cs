/*
 * Checks the process helpers by starting copies of sleep and finding or killing them by name or by
 * id, the thread helpers that build named threads with a chosen apartment and background flag, and
 * UIThread's behaviour when a control has no window handle. The process test runs its own renamed
 * copy of the executable, so name lookups and kills reach only the processes it started.
 */
namespace TriPlusII.Common.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;

    using Brimerel.TriPlusII.Utilities;
    using Xunit;

    public class ProcessAndThreadTests
    {
        /// <summary>
        /// A copy of sleep under a name unique to the calling test, so that only the processes
        /// the test starts itself go by that name.
        /// </summary>
        private static string UniqueSleep()
        {
            // Ten hex characters from a GUID after a fixed prefix keep the name short and unique
            // for each call.
            string file = Path.Combine(Path.GetTempPath(), "tp" + Guid.NewGuid().ToString("N").Substring(0, 10));
            File.Copy("/bin/sleep", file);
            // The copy needs the execute bit before it can be started.
            Process.Start("chmod", "+x " + file).WaitForExit();
            return file;
        }

        private static bool Exits(int id)
        {
            try
            {
                // Waits up to ten seconds for the process to end.
                return Process.GetProcessById(id).WaitForExit(10000);
            }
            catch (ArgumentException)
            {
                // GetProcessById throws ArgumentException when no process has that id, which
                // counts here as exited.
                return true;
            }
        }

        [Fact]
        public void StartedProcessesAreFoundByNameAndKilledByIdAndByName()
        {
            string file = UniqueSleep();
            string name = Path.GetFileName(file);
            try
            {
                Assert.False(ProcessUtility.IsProcessExistedByName(name));
                // The argument keeps the process alive for a minute, long enough for it to be
                // found and killed.
                int first = ProcessUtility.StartProcess(file, "60");
                Assert.True(ProcessUtility.IsProcessExistedByName(name));
                ProcessUtility.KillProcessByID(first);
                Assert.True(Exits(first));

                int second = ProcessUtility.StartProcess(file, "60");
                int third = ProcessUtility.StartProcess(file, "60");
                ProcessUtility.KillAllProcessesByName(name);
                Assert.True(Exits(second));
                Assert.True(Exits(third));
                Assert.False(ProcessUtility.IsProcessExistedByName(name));
                // Killing an id that no longer exists throws ArgumentException.
                Assert.Throws<ArgumentException>(() => ProcessUtility.KillProcessByID(second));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ThreadsAreCreatedUnstartedWithNameAndApartmentAndStartedOnRequest()
        {
            int ran = 0;
            Thread created = ThreadUtility.CreateThread("Worker", true, ApartmentState.STA, delegate { ran++; });
            Assert.Equal("Worker", created.Name);
            Assert.True(created.IsBackground);
            Assert.Equal(ApartmentState.STA, created.GetApartmentState());
            // CreateThread must not start the thread: its state is only Unstarted together with
            // Background.
            Assert.Equal(System.Threading.ThreadState.Unstarted | System.Threading.ThreadState.Background, created.ThreadState);

            Thread started = ThreadUtility.StartThread("Runner", false, ApartmentState.MTA, delegate { ran++; });
            // StartThread starts the thread at once; Join gives true when it ends within ten
            // seconds, and the count of 1 shows that only this delegate ran, since the first
            // thread was never started.
            Assert.True(started.Join(10000));
            Assert.Equal(1, ran);
        }

        [Fact]
        public void UIThreadRunsCodeOnTheCallingThreadWhenTheControlHasNoHandle()
        {
            int thread = -1;
            // A new Control has no handle, so the delegate must run synchronously on the calling
            // thread instead of being passed to a UI thread.
            GenericUtilities.UIThread(new Control(), delegate { thread = Thread.CurrentThread.ManagedThreadId; });
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
        }
    }
}
