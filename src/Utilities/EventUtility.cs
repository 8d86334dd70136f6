/*
 * Static wrappers forward publish, subscribe and unsubscribe calls to one shared event manager;
 * when that manager is null, each call silently does nothing.
 */
using System;
using Brimerel.TriPlusII.Definitions;
using Brimerel.TriPlusII.Interfaces;

namespace Brimerel.TriPlusII.Utilities
{
    public class EventUtility
    {
        /// <summary>
        /// This is read once, when the class is first used, so a later change to the singleton is
        /// never seen here.
        /// </summary>
        private static IEventManager Instance = Singleton<EventManager>.Instance;
        public static void PublishEvent(Object sender, eEventType type, string name, object data)
        {
            if (Instance != null)
            {
                Instance.PublishEvent(sender, type, name, data);
            }
        }

        public static void SubscribeEvent(eEventType type, string name, DataEventHandler eh)
        {
            if (Instance != null)
            {
                Instance.Subscribe(type, name, eh);
            }
        }

        public static void UnsubscribeEvent(eEventType type, string name, DataEventHandler eh)
        {
            if (Instance != null)
            {
                Instance.Unsubscribe(type, name, eh);
            }
        }
    }
}
