namespace Brimerel.TriPlusII.DataObjects
{
    /// <summary>
    /// A value read through a definition item, with its unit and display text.
    /// </summary>
    public class DataValue
    {
        public object Value;

        public string Unit;

        public string Description;

        public bool IsReferenceType;
    }
}
