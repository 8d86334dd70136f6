namespace Brimerel.TriPlusII.Definitions
{
    /// <summary>
    /// Kind of an event; with the event name it forms the key that EventManager stores handlers
    /// under.
    /// </summary>
    public enum eEventType
    {
        General,
        Status,
        Method,
        Sequence
    }
}
