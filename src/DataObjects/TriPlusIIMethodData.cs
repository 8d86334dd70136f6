namespace Brimerel.TriPlusII.DataObjects
{
    public class TriPlusIIMethodData
    {
        /// <summary>
        /// The text a parameter is shown with.
        /// </summary>
        public static string GetParameterDisplay(TriPlusIIParameterDefinition definition)
        {
            return definition.DisplayName;
        }
    }
}
