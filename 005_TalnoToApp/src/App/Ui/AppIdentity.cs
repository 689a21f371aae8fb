using CidToolbox.LicenseClient;

namespace App.Ui
{
    /// <summary>
    /// One place for the product's identity and the license settings that follow from it.
    /// </summary>
    internal static class LicenseSetup
    {
        /// <summary>Product code the license is issued for.</summary>
        public const string ProductCode = "RenleFen";

        /// <summary>Used in dialog captions within the app.</summary>
        public const string DisplayName = "RenleFen";

        /// <summary>
        /// Passed to the gate as its Endpoint.
        /// </summary>
        public const string ServerUrl = "https://licensing.example";

        /// <summary>Days a valid license may run offline since its last check.</summary>
        public const int OfflineDays = 30;

        /// <summary>
        /// Set only in CheckLicense, once the gate has been configured; it stays false until
        /// CheckLicense runs.
        /// </summary>
        private static bool _licensed;
        public const string DebugNotice = "Licensing is switched off in this Debug build.";

        /// <summary>True once the license gate has been configured and consulted.</summary>
        public static bool IsLicensed() => _licensed;

        /// <summary>Whether the license check runs; always true.</summary>
        public static bool IsLicenseCheckEnabled() => true;

        /// <summary>The license gate settings for this product.</summary>
        public static LicenseGateOptions CreateOptions() =>
            new LicenseGateOptions
            {
                ProductCode = ProductCode,
                Endpoint = ServerUrl,
                ProductName = DisplayName,
                DaysOffline = OfflineDays,
            };

        /// <summary>
        /// Configures the license gate and resolves it. Returns true when the app may run.
        /// </summary>
        public static bool CheckLicense(string[] args)
        {
            if (!IsLicenseCheckEnabled()) return true;
            // Passes takes no options of its own, so the gate is given this product's settings
            // first.
            LicenseGate.Configure(CreateOptions());
            _licensed = true;
            // A null args is replaced by an empty array, so Passes never receives null.
            return LicenseGate.Passes(args ?? new string[0]);
        }
    }
}
