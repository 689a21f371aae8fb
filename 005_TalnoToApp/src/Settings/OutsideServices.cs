using System.Configuration;

namespace TalnoTo.App.Settings
{
    /// <summary>
    /// The addresses of the two outside services: the report relay and the weather API. Each is
    /// read once from the program's configuration (appSettings "ReportEndpoint" and
    /// "WeatherEndpoint" in RenleFen.exe.config); without one, the address the code names is used.
    /// A try or a test points them at this machine.
    /// </summary>
    public static class OutsideServices
    {
        public const string ReportEndpointKey = "ReportEndpoint";
        public const string WeatherEndpointKey = "WeatherEndpoint";

        public static string ReportEndpoint { get; set; } = Read(ReportEndpointKey, ReportSending.HttpReportTransport.DefaultEndpoint);

        public static string WeatherEndpoint { get; set; } = Read(WeatherEndpointKey, SpeedDial.Weather.WeatherApiProvider.DefaultEndpoint);

        private static string Read(string key, string fallback)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrWhiteSpace(value) ? fallback : value.Trim();
        }
    }
}
