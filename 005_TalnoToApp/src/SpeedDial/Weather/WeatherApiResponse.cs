using System.Collections.Generic;
using Newtonsoft.Json;

namespace TalnoTo.App.SpeedDial.Weather
{
    /// <summary>
    /// The forecast answer of the weather service (WeatherAPI.com's forecast.json): the place,
    /// the current conditions and the days asked for. Field names are the service's own.
    /// </summary>
    public sealed class WeatherApiResponse
    {
        public WeatherLocation location { get; set; }

        public WeatherCurrent current { get; set; }

        public WeatherForecast forecast { get; set; }
    }

    public sealed class WeatherLocation
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        public string region { get; set; }

        public string country { get; set; }

        [JsonProperty("tz_id")]
        public string TimeZoneId { get; set; }

        /// <summary>The place's local time, "yyyy-MM-dd H:mm".</summary>
        public string localtime { get; set; }
    }

    public sealed class WeatherConditionText
    {
        public string text { get; set; }

        public int code { get; set; }
    }

    public sealed class WeatherCurrent
    {
        public double temp_c { get; set; }

        public double temp_f { get; set; }

        public WeatherConditionText condition { get; set; }

        public double feelslike_c { get; set; }

        public double feelslike_f { get; set; }

        public int humidity { get; set; }

        public double wind_kph { get; set; }

        public double wind_mph { get; set; }

        public string wind_dir { get; set; }

        public double uv { get; set; }
    }

    public sealed class WeatherForecast
    {
        public List<Forecastday> forecastday { get; set; }
    }

    /// <summary>One day of the forecast.</summary>
    public sealed class Forecastday
    {
        /// <summary>"yyyy-MM-dd".</summary>
        public string date { get; set; }

        public WeatherDay day { get; set; }

        public WeatherAstro astro { get; set; }
    }

    public sealed class WeatherDay
    {
        public double maxtemp_c { get; set; }

        public double maxtemp_f { get; set; }

        public double mintemp_c { get; set; }

        public double mintemp_f { get; set; }

        public WeatherConditionText condition { get; set; }

        public int daily_chance_of_rain { get; set; }

        public int daily_chance_of_snow { get; set; }
    }

    /// <summary>Sun and moon times of the day, "hh:mm tt".</summary>
    public sealed class WeatherAstro
    {
        public string sunrise { get; set; }

        public string sunset { get; set; }

        public string moonrise { get; set; }

        public string moonset { get; set; }
    }
}
