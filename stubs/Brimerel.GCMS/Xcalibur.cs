// Stand-in for the maker's Brimerel.GCMS.Xcalibur library, which is not part of this product:
// only the member this library uses.
namespace Brimerel.GCMS.Xcalibur
{
    /// <summary>
    /// State of the virtual instrument server.
    /// </summary>
    public enum VirInstStatus
    {
        ServerFailed
    }
}
