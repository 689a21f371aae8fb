/*
 * Converts a forecast response into the text lines and image names the weather card shows.
 * Describe is the entry point: it picks today's forecast entry, then classifies the condition
 * code, the temperatures and the time of day through the smaller helpers, and fills a fresh
 * Display. Every text field starts empty and stays empty when its source data is missing. The
 * helpers keep no state, so each result depends only on its arguments.
 */
using System;
using System.Globalization;
using System.Linq;
using App.Strings;

namespace TalnoTo.App.SpeedDial.Weather
{
    /// <summary>Turns provider data into the card's displayed lines.</summary>
    public static class WeatherRules
    {
        /// <summary>
        /// The code sets are tested in order and the first match wins; a code in no set, including
        /// the 0 used when the condition is missing, gives Unknown. Example: 1195 is absent from
        /// Sunny through Rain and found in HeavyRain.
        /// </summary>
        public static WeatherCondition ConditionOf(int code)
        {
            if (Sunny.Contains(code)) return WeatherCondition.Sunny;
            if (PartlyCloudy.Contains(code)) return WeatherCondition.PartlyCloudy;
            if (Cloudy.Contains(code)) return WeatherCondition.Cloudy;
            if (Overcast.Contains(code)) return WeatherCondition.Overcast;
            if (Mist.Contains(code)) return WeatherCondition.Mist;
            if (Rain.Contains(code)) return WeatherCondition.Rain;
            if (HeavyRain.Contains(code)) return WeatherCondition.HeavyRain;
            if (Snow.Contains(code)) return WeatherCondition.Snow;
            if (Sleet.Contains(code)) return WeatherCondition.Sleet;
            if (Thunder.Contains(code)) return WeatherCondition.Thunder;
            return WeatherCondition.Unknown;
        }

        /// <summary>
        /// No code appears in two of these sets, so reordering the checks in ConditionOf would not
        /// change any result.
        /// </summary>
        private static readonly int[] Sunny = { 1000 };
        private static readonly int[] PartlyCloudy = { 1003 };
        private static readonly int[] Cloudy = { 1006 };
        private static readonly int[] Overcast = { 1009 };
        private static readonly int[] Mist = { 1030, 1135, 1147 };
        private static readonly int[] Rain = { 1063, 1072, 1150, 1153, 1168, 1171, 1180, 1183, 1186, 1189, 1198, 1240 };
        private static readonly int[] HeavyRain = { 1192, 1195, 1201, 1243, 1246 };
        private static readonly int[] Snow = { 1066, 1114, 1117, 1210, 1213, 1216, 1219, 1222, 1225, 1255, 1258 };
        private static readonly int[] Sleet = { 1069, 1204, 1207, 1237, 1249, 1252, 1261, 1264 };
        private static readonly int[] Thunder = { 1087, 1273, 1276, 1279, 1282 };

        /// <summary>
        /// Each condition maps to one image name; Unknown and any other value fall to the default
        /// name, which is also the fallback in TimeOfDayImageName and Describe.
        /// </summary>
        public static string ImageName(WeatherCondition condition)
        {
            switch (condition)
            {
                case WeatherCondition.Sunny: return StringTable.Text225();
                case WeatherCondition.PartlyCloudy: return StringTable.Text226();
                case WeatherCondition.Cloudy: return StringTable.Text227();
                case WeatherCondition.Overcast: return StringTable.Text228();
                case WeatherCondition.Mist: return StringTable.Text229();
                case WeatherCondition.Rain: return StringTable.Text230();
                case WeatherCondition.HeavyRain: return StringTable.Text231();
                case WeatherCondition.Snow: return StringTable.Text232();
                case WeatherCondition.Sleet: return StringTable.Text233();
                case WeatherCondition.Thunder: return StringTable.Text234();
                default: return StringTable.Text235();
            }
        }

        /// <summary>
        /// The two band scales differ only at the sixth stop (32 against 33), so a value of 32.5
        /// gives band 5 as a temperature but band 4 as feels-like.
        /// </summary>
        public static int TemperatureBand(double celsius) => BandOf(celsius, 5, 17, 21, 24, 28, 32, 38);
        public static int FeelsLikeBand(double celsius) => BandOf(celsius, 5, 17, 21, 24, 28, 33, 38);

        /// <summary>
        /// Counts the leading stops that the value reaches, stopping at the first stop above it.
        /// Example: 22.5 passes 5, 17 and 21 and stops at 24, giving band 3; below 5 gives 0, and
        /// 38 or more gives 7. Because the test is written as not-less-than, NaN passes every stop
        /// and gives 7.
        /// </summary>
        private static int BandOf(double celsius, params double[] stops)
        {
            var band = stops.TakeWhile(stop => !(celsius < stop)).Count();
            return band == 0 ? 0 : band;
        }

        /// <summary>
        /// Clamps the band to the array, so -1 gives the first image and 9 gives the last; bands 0
        /// to 7 map one-to-one to the eight names.
        /// </summary>
        public static string TemperatureImageName(int band) => TemperatureImages[Math.Max(0, Math.Min(TemperatureImages.Length - 1, band))];

        private static readonly string[] TemperatureImages =
        {
            StringTable.Text266(), StringTable.Text267(), StringTable.Text268(), StringTable.Text269(),
            StringTable.Text270(), StringTable.Text271(), StringTable.Text272(), StringTable.Text273(),
        };

        public static string TimeOfDayImageName(TimeOfDay time)
        {
            switch (time)
            {
                case TimeOfDay.Dawn: return StringTable.Text236();
                case TimeOfDay.Day: return StringTable.Text237();
                case TimeOfDay.Sunset: return StringTable.Text238();
                case TimeOfDay.Night: return StringTable.Text239();
                default: return StringTable.Text235();
            }
        }

        /// <summary>
        /// Each phase is judged against a one-hour window around sunrise and sunset. Example with
        /// sunrise 06:00 and sunset 18:00: 04:00 is Night, 05:30 and 06:45 are Dawn, 12:00 is Day,
        /// and 17:30 and 18:40 are Sunset. In a day of two hours or less, the Dawn check comes
        /// first and wins.
        /// </summary>
        public static TimeOfDay TimeOfDayAt(DateTime now, DateTime sunrise, DateTime sunset, DateTime moonrise, DateTime moonset)
        {
            if (now < sunrise)
                return sunrise.Subtract(now).TotalHours <= 1 ? TimeOfDay.Dawn : TimeOfDay.Night;
            if (now >= sunrise && now <= sunset)
            {
                if (now.Subtract(sunrise).TotalHours <= 1) return TimeOfDay.Dawn;
                if (sunset.Subtract(now).TotalHours <= 1) return TimeOfDay.Sunset;
                return TimeOfDay.Day;
            }
            // This covers the first hour after sunset regardless of the moon times, so the
            // branches below are reached only more than an hour after sunset.
            if (now >= sunset && now.Subtract(sunset).TotalHours <= 1)
                return TimeOfDay.Sunset;
            // With moonrise at 22:00, 21:00 is Night here; once now is past moonrise the next
            // branch returns Night both before and after moonset.
            if (now >= sunset && now <= moonrise)
                return now.Subtract(sunset).TotalHours <= 1 ? TimeOfDay.Sunset : TimeOfDay.Night;
            if ((now >= moonrise && now <= moonset) || now > moonset)
                return TimeOfDay.Night;
            return TimeOfDay.Unknown;
        }

        /// <summary>
        /// The bounds are exclusive upper limits: 2.9 gives the first description, 3 the second,
        /// 5.9 the second, 11 the last, and any negative value the first.
        /// </summary>
        public static string UvDescription(double uvIndex)
        {
            if (uvIndex < 3) return StringTable.Text240();
            if (uvIndex < 6) return StringTable.Text241();
            if (uvIndex < 8) return StringTable.Text242();
            if (uvIndex < 11) return StringTable.Text243();
            return StringTable.Text244();
        }

        /// <summary>
        /// Only the time part of the parsed text is kept and placed on the given day, so "06:42 AM"
        /// becomes that day at 06:42. Text that does not parse, null included, gives 1 January
        /// 1900.
        /// </summary>
        public static DateTime AstroTime(string text, DateTime day)
        {
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var time)
                ? day.Date + time.TimeOfDay
                : new DateTime(1900, 1, 1);
        }

        /// <summary>
        /// The 1 January 1900 result for unparseable text never equals today, so Describe falls
        /// back to the first forecast entry when no date parses.
        /// </summary>
        public static DateTime DayOf(string text) =>
            DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                ? date.Date
                : new DateTime(1900, 1, 1);

        /// <summary>
        /// Text fields start empty so concatenation and Short never meet null; the image fields
        /// start null and stay null when Describe has no data for them.
        /// </summary>
        public sealed class Display
        {
            public string Location = string.Empty;
            public string TimeZone = string.Empty;
            public string LocalTime = string.Empty;

            public string CurrentTemperature = string.Empty;
            public string CurrentCondition = string.Empty;
            public string FeelsLike = string.Empty;
            public string Humidity = string.Empty;
            public string Wind = string.Empty;
            public string Uv = string.Empty;
            public string ForecastTemperature = string.Empty;
            public string ForecastCondition = string.Empty;
            public string Precipitation = string.Empty;

            public string SunriseSunset = string.Empty;
            public string ConditionImage;
            public string TemperatureImage;
            public string FeelsLikeImage;
            public string TimeOfDayImage;

            /// <summary>The small box view's line: temperature, then condition.</summary>
            public string Short => (CurrentTemperature + (CurrentCondition.Length > 0 ? StringTable.Text139() + CurrentCondition : string.Empty)).Trim();
        }

        /// <summary>Computes every line the card shows. <paramref name="previous"/> supplies the
        /// time-of-day image when the phase of the day cannot be determined.</summary>
        public static Display Describe(WeatherApiResponse weather, bool fahrenheit, DateTime now, Display previous = null)
        {
            // Null weather returns an all-empty Display with null images, and previous is not
            // consulted.
            var result = new Display();
            if (weather == null) return result;
            var unit = fahrenheit ? StringTable.Text246() : StringTable.Text245();

            result.Location = weather.location?.Name ?? string.Empty;
            if (weather.location != null && !string.IsNullOrEmpty(weather.location.country))
                result.Location += StringTable.Text247() + weather.location.country;
            result.TimeZone = weather.location?.TimeZoneId ?? string.Empty;
            // The Fahrenheit setting also chooses which of two clock formats is used for the local
            // time. When the text is missing or does not parse, LocalTime stays empty.
            if (weather.location != null && !string.IsNullOrEmpty(weather.location.localtime) &&
                DateTime.TryParse(weather.location.localtime, CultureInfo.InvariantCulture, DateTimeStyles.None, out var localTime))
                result.LocalTime = localTime.ToString(StringTable.Text248(), CultureInfo.InvariantCulture) + StringTable.Text139() + localTime.ToString(fahrenheit ? StringTable.Text250() : StringTable.Text249(), CultureInfo.InvariantCulture);

            Forecastday forecastDay = null;
            if (weather.forecast != null && weather.forecast.forecastday != null && weather.forecast.forecastday.Count > 0)
            {
                // The entry dated today is preferred; when none matches, the first entry is used.
                forecastDay = weather.forecast.forecastday.FirstOrDefault(f => DayOf(f.date) == now.Date) ?? weather.forecast.forecastday[0];
                if (forecastDay.astro != null)
                {
                    // The astro times are anchored to today's date even when the chosen entry is
                    // for another day.
                    var astroDay = now.Date;
                    var phase = TimeOfDayAt(now, AstroTime(forecastDay.astro.sunrise, astroDay), AstroTime(forecastDay.astro.sunset, astroDay),
                        AstroTime(forecastDay.astro.moonrise, astroDay), AstroTime(forecastDay.astro.moonset, astroDay));
                    result.TimeOfDayImage = phase == TimeOfDay.Unknown ? previous?.TimeOfDayImage : TimeOfDayImageName(phase);
                }
                else result.TimeOfDayImage = StringTable.Text235();
            }
            else result.TimeOfDayImage = StringTable.Text235();

            // Without current data, every current-condition line stays empty and the three current
            // images stay null.
            if (weather.current != null)
            {
                var current = weather.current;
                // The displayed value follows the unit setting, but the band images below are
                // always computed from the Celsius readings, so switching units never changes the
                // image. Example: temp_c 22.5 gives band 3 and the fourth temperature image.
                result.CurrentTemperature = (fahrenheit ? current.temp_f : current.temp_c).ToString(StringTable.Text251(), CultureInfo.InvariantCulture) + unit;
                result.CurrentCondition = current.condition?.text ?? string.Empty;
                result.TemperatureImage = TemperatureImageName(TemperatureBand(current.temp_c));
                // A missing condition passes code 0, which ConditionOf maps to Unknown and so to
                // the default image.
                result.ConditionImage = ImageName(ConditionOf(current.condition != null ? current.condition.code : 0));
                result.FeelsLike = StringTable.Text252() + (fahrenheit ? current.feelslike_f : current.feelslike_c).ToString(StringTable.Text251(), CultureInfo.InvariantCulture) + unit;
                result.FeelsLikeImage = TemperatureImageName(FeelsLikeBand(current.feelslike_c));
                // Humidity is appended with default number formatting, not the fixed format used
                // for the other readings.
                result.Humidity = StringTable.Text253() + current.humidity + StringTable.Text145();
                // The wind speed field and its unit suffix are switched together with the
                // temperature unit.
                result.Wind = fahrenheit
                    ? StringTable.Text254() + current.wind_mph.ToString(StringTable.Text251(), CultureInfo.InvariantCulture) + StringTable.Text256() + current.wind_dir
                    : StringTable.Text254() + current.wind_kph.ToString(StringTable.Text251(), CultureInfo.InvariantCulture) + StringTable.Text255() + current.wind_dir;
                // The UV line shows the raw index and then its description, so 6.5 shows as the
                // third description.
                result.Uv = StringTable.Text257() + current.uv.ToString(StringTable.Text251(), CultureInfo.InvariantCulture) + StringTable.Text123() + UvDescription(current.uv) + StringTable.Text124();
            }

            if (forecastDay != null && forecastDay.day != null)
            {
                var day = forecastDay.day;
                // The maximum comes first and then the minimum; the separator and the unit suffix
                // both differ between the two unit settings.
                result.ForecastTemperature = fahrenheit
                    ? StringTable.Text258() + day.maxtemp_f.ToString(StringTable.Text251(), CultureInfo.InvariantCulture) + StringTable.Text260() + day.mintemp_f.ToString(StringTable.Text251(), CultureInfo.InvariantCulture) + StringTable.Text246()
                    : StringTable.Text258() + day.maxtemp_c.ToString(StringTable.Text251(), CultureInfo.InvariantCulture) + StringTable.Text259() + day.mintemp_c.ToString(StringTable.Text251(), CultureInfo.InvariantCulture) + StringTable.Text245();
                result.ForecastCondition = day.condition?.text ?? string.Empty;
                // A snow chance wins over any rain chance, so snow 10 with rain 80 shows only the
                // snow line; with neither above zero, the no-precipitation text is used.
                if (day.daily_chance_of_snow > 0) result.Precipitation = StringTable.Text261() + day.daily_chance_of_snow + StringTable.Text145();
                else if (day.daily_chance_of_rain > 0) result.Precipitation = StringTable.Text262() + day.daily_chance_of_rain + StringTable.Text145();
                else result.Precipitation = StringTable.Text263();
                // Sunrise and sunset are shown as the provider's raw strings, not as parsed times.
                if (forecastDay.astro != null)
                    result.SunriseSunset = StringTable.Text264() + forecastDay.astro.sunrise + StringTable.Text265() + forecastDay.astro.sunset;
            }

            return result;
        }
    }
}
