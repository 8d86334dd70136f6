/*
 * Exercises the publish and subscribe path: handlers register by event type and name, publishing
 * calls those whose type and name match, and unsubscribing stops delivery. The second test works
 * on a new EventManager rather than the shared static EventUtility.
 */
namespace TriPlusII.Common.Tests
{
    using System;
    using System.Collections.Generic;

    using Brimerel.TriPlusII.Definitions;
    using Brimerel.TriPlusII.Utilities;
    using Xunit;

    public class EventTests
    {
        [Fact]
        public void SubscribersGetWhatIsPublishedUntilTheyUnsubscribe()
        {
            List<string> received = new List<string>();
            DataEventHandler handler = delegate (object sender, DataEventArgs e)
            {
                received.Add(e.Name + "=" + e.Data);
            };

            EventUtility.SubscribeEvent(eEventType.Status, "Tray", handler);
            // Name matching ignores case: the handler was registered under a capitalised name and
            // still receives this, and e.Name carries the publisher's spelling.
            EventUtility.PublishEvent(this, eEventType.Status, "tray", 1);
            // Same name but another type, so it is not delivered.
            EventUtility.PublishEvent(this, eEventType.Method, "Tray", 2);
            EventUtility.UnsubscribeEvent(eEventType.Status, "Tray", handler);
            EventUtility.PublishEvent(this, eEventType.Status, "Tray", 3);
            Assert.Equal(new[] { "tray=1" }, received);
        }

        [Fact]
        public void AnEmptyNameGetsEveryNameOfItsTypeAndAThrowingHandlerDoesNotStopTheNext()
        {
            EventManager manager = new EventManager();
            List<string> received = new List<string>();
            // Throws on every call; the later handlers must still run, so publishing has to catch
            // failures per handler.
            manager.Subscribe(eEventType.Sequence, "Run", delegate (object sender, DataEventArgs e)
            {
                throw new InvalidOperationException("handler fails");
            });
            manager.Subscribe(eEventType.Sequence, "Run", delegate (object sender, DataEventArgs e)
            {
                received.Add("named " + e.Name);
            });
            // An empty name subscribes to every name of the Sequence type, the empty name
            // included.
            manager.Subscribe(eEventType.Sequence, "", delegate (object sender, DataEventArgs e)
            {
                received.Add("any " + e.Name);
            });

            manager.PublishEvent(this, eEventType.Sequence, "Run", null);
            manager.PublishEvent(this, eEventType.Sequence, "Stop", null);
            manager.PublishEvent(this, eEventType.Sequence, "", null);
            manager.PublishEvent(this, eEventType.Status, "Run", null);
            // Run reaches the named handler and then the catch-all, in subscription order; Stop
            // and the empty name reach only the catch-all; the Status publish reaches nothing.
            Assert.Equal(new[] { "named Run", "any Run", "any Stop", "any " }, received);
        }
    }
}
