namespace Brimerel.TriPlusII.DataObjects
{
    /// <summary>
    /// Definition of a method parameter, as far as it is shown.
    /// </summary>
    public class TriPlusIIParameterDefinition
    {
        public string DisplayName;
    }
}
