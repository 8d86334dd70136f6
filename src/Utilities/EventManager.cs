/*
 * Routes published data to handlers registered per event type and name, keyed by the upper-cased
 * type and name joined together. Handlers subscribed with an empty name act as catch-alls: they
 * get every event of their type. Publishing calls each handler in turn and logs any exception a
 * handler throws.
 */
namespace Brimerel.TriPlusII.Utilities
{
    using System;
    using System.Collections.Generic;
    using Brimerel.TriPlusII.Definitions;
    using Brimerel.TriPlusII.Interfaces;

    public class EventManager : IEventManager
    {
        /// <summary>
        /// Maps each combined key to its multicast handler. A key stays in the table with a null
        /// value after its last handler is removed.
        /// </summary>
        private Dictionary<string, Delegate> m_EventTable;

        public EventManager()
        {
            m_EventTable = new Dictionary<string, Delegate>();
        }

        public void Subscribe(eEventType type, string name, DataEventHandler eh)
        {
            // Adding null first lets Delegate.Combine build the chain the same way for new and
            // existing keys. Subscribing the same handler twice makes it run twice.
            string key = GetKey(type, name);
            if (!IsExist(key))
            {
                // add
                m_EventTable.Add(key, null);
            }

            m_EventTable[key] = (DataEventHandler)Delegate.Combine((DataEventHandler)m_EventTable[key], eh);
        }

        public void Unsubscribe(eEventType type, string name, DataEventHandler eh)
        {
            string key = GetKey(type, name);
            if (IsExist(key))
            {
                // Delegate.Remove drops the last matching occurrence. Removing a handler that is
                // not subscribed leaves the chain as it is.
                m_EventTable[key] = (DataEventHandler)Delegate.Remove((DataEventHandler)m_EventTable[key], eh);
            }
        }

        /// <summary>
        /// Handlers for the exact name run first, then the catch-all handlers for the type; both
        /// get the original name in their args.
        /// </summary>
        public void PublishEvent(object sender, eEventType type, string name, object data)
        {
            string key = GetKey(type, name);
            if (IsExist(key))
            {
                HandleEvents((DataEventHandler)m_EventTable[key], sender, type, name, data);
            }

            // With an empty name both keys are the same, so this check stops the catch-all
            // handlers from running twice.
            if (name != string.Empty)
            {
                key = GetKey(type, string.Empty);
                if (IsExist(key))
                {
                    HandleEvents((DataEventHandler)m_EventTable[key], sender, type, name, data);
                }
            }
        }

        private void HandleEvents(DataEventHandler eventHandler, object sender, eEventType type, string name, object data)
        {
            if (null == eventHandler)
            {
                return;
            }

            Delegate[] invocationList = eventHandler.GetInvocationList();
            foreach (Delegate d in invocationList)
            {
                // Each handler gets its own DataEventArgs, so changes one handler makes to it do
                // not reach the next.
                DataEventArgs args = new DataEventArgs();
                args.Name = name;
                args.Data = data;
                DataEventHandler dh = (d as DataEventHandler);
                try
                {
                    // A handler that throws is logged, and the remaining handlers still run.
                    dh(sender, args);
                }
                catch (Exception ex)
                {
                    LogUtility.LogError(ex);
                }
            }
        }

        private bool IsExist(string key)
        {
            return m_EventTable.ContainsKey(key);
        }

        private string GetKey(eEventType type, string name)
        {
            // Case-insensitive: a type whose ToString is Status with name "temp" or "TEMP" gives
            // "STATUSTEMP". A null name throws NullReferenceException.
            return type.ToString().ToUpper() + name.ToUpper();
        }
    }
}
