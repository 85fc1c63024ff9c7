/*
 * Settable strings for a custom master server host and certificate.
 */
namespace Scope.Core
{
    public interface IMasterServerConfiguration
    {
        string CustomMasterCert { get; set; }
        string CustomMasterHost { get; set; }
    }
}
