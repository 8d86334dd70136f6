/*
 * Builds named Thread objects that run a parameterless delegate, with the given background flag
 * and apartment state. StartThread also starts the thread it builds.
 */
namespace Brimerel.TriPlusII.Utilities
{
    using System.Threading;

    public class ThreadUtility
    {
        public static Thread CreateThread(string name, bool isBackground, ApartmentState state, ThreadMethod threadMethod)
        {
            Thread thread = new Thread(threadMethod.Invoke);
            thread.Name = name;
            thread.IsBackground = isBackground;
            // Apartment state can be set only before Start; setting it after the thread has
            // started throws.
            thread.SetApartmentState(state);
            return thread;
        }

        public static Thread StartThread(string name, bool isBackground, ApartmentState state, ThreadMethod threadMethod)
        {
            Thread thread = CreateThread(name, isBackground, state, threadMethod);
            thread.Start();
            return thread;
        }

        public delegate void ThreadMethod();
    }
}
