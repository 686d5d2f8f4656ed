/*
 * Base connection settings holding only a Timeout, for concrete connection types to extend.
 */
namespace RDTShared
{
    public abstract class AConnectionInfo : IConnectionInfo
    {
        public int Timeout { get; set; }
    }
}
