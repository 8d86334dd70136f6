// Stand-in for the maker's Brimerel.GCMS.Win32 library, which is not part of this product: the
// structured-storage mode flags and storage interface that this library uses.
using System;
using System.IO;

namespace Brimerel.GCMS.Win32
{
    /// <summary>
    /// Structured-storage open modes, with COM's STGM values.
    /// </summary>
    [Flags]
    public enum StgMode
    {
        ReadWrite = 0x2,
        ShareExclusive = 0x10,
        Create = 0x1000
    }

    /// <summary>
    /// An open storage whose named streams can be opened, or with Create made anew.
    /// </summary>
    public interface IStorage
    {
        Stream OpenStream(string name, StgMode mode);
    }
}
