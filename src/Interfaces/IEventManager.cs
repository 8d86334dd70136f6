/*
 * Subscribers and publishers meet on a pair of event type and name; PublishEvent also carries the
 * sender and the data.
 */
namespace Brimerel.TriPlusII.Interfaces
{
    using Brimerel.TriPlusII.Definitions;

    public interface IEventManager
    {
        void Subscribe(eEventType type, string name, DataEventHandler eh);

        void Unsubscribe(eEventType type, string name, DataEventHandler eh);

        void PublishEvent(object sender, eEventType type, string name, object data);
    }
}
