namespace Brimerel.TriPlusII.Definitions
{
    using System;

    /// <summary>
    /// The name an event was published under and the data that came with it.
    /// </summary>
    public class DataEventArgs : EventArgs
    {
        public string Name;

        public object Data;
    }

    public delegate void DataEventHandler(object sender, DataEventArgs e);
}
