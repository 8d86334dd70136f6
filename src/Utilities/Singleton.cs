/*
 * Lazily creates one T per closed generic type on the first read of Instance, under a lock taken
 * on every read. T keeps its public constructor, so there is a single instance only while callers
 * go through Instance.
 */
namespace Brimerel.TriPlusII.Utilities
{
    public class Singleton<T> where T : class, new()
    {
        private static T _instance;

        private Singleton()
        {
        }

        public static T Instance
        {
            get
            {
                lock (typeof(Singleton<T>))
                {
                    if (Singleton<T>._instance == null)
                    {
                        Singleton<T>._instance = new T();
                    }
                }

                return Singleton<T>._instance;
            }
        }
    }
}
