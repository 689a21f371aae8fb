// Stand-in for CidToolbox.LicenseClient.LicenseGateOptions: the product's licence settings,
// kept only for the messages of the refusing stand-in gate.
namespace CidToolbox.LicenseClient
{
    public class LicenseGateOptions
    {
        public string ProductCode { get; set; }

        public string Endpoint { get; set; }

        public string ProductName { get; set; }

        /// <summary>Days a valid licence may run offline.</summary>
        public int DaysOffline { get; set; }
    }
}
