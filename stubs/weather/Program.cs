// Stand-in for WeatherAPI.com's forecast.json (https://api.weatherapi.com/v1/forecast.json),
// which the speed dial's weather panel (WeatherApiProvider) asks for a place's current
// conditions and today's forecast. A small HTTP server on 127.0.0.1 answering
// GET /v1/forecast.json?key=K&q=PLACE&days=N[&dt=yyyy-MM-dd] in the shape WeatherApiResponse
// reads (location, current, forecast.forecastday[day, astro]). Nothing is canned: a place given
// as "lat,lon" is taken as it is, a place name is turned into coordinates by a hash of the name;
// the temperatures follow the latitude and the season of the date, the sun times follow the
// day length at that latitude, and the sky and the chance of rain or snow follow a hash of the
// place and the date. No key, no place or a place with no letters or digits get the service's
// error answers ({"error": {"code", "message"}}, 401 or 400).
// Usage: weather --port N. It prints "listening on <url>" once it listens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WeatherStandIn
{
    internal static class Program
    {
        public const string Path = "/v1/forecast.json";
        private static readonly CultureInfo En = CultureInfo.GetCultureInfo("en-US");

        private static int Main(string[] args)
        {
            int i = Array.IndexOf(args, "--port");
            int port = i >= 0 && i + 1 < args.Length ? int.Parse(args[i + 1]) : 8087;
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.Out.WriteLine("listening on http://127.0.0.1:" + port + Path);
            Console.Out.Flush();
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                    try { Answer(context.Response, 500, Error(9999, "Internal application error.")); } catch (Exception) { }
                }
            }
            return 0;
        }

        private static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            if (request.Url.AbsolutePath != Path || request.HttpMethod != "GET")
            {
                Answer(context.Response, 400, Error(1005, "API request url is invalid."));
                return;
            }
            string key = request.QueryString["key"];
            string q = (request.QueryString["q"] ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(key))
            {
                Answer(context.Response, 401, Error(1002, "API key is invalid or not provided."));
                return;
            }
            if (q.Length == 0)
            {
                Answer(context.Response, 400, Error(1003, "Parameter q is missing."));
                return;
            }
            if (!q.Any(char.IsLetterOrDigit))
            {
                Answer(context.Response, 400, Error(1006, "No matching location found."));
                return;
            }
            int days;
            if (!int.TryParse(request.QueryString["days"], NumberStyles.Integer, CultureInfo.InvariantCulture, out days)) days = 1;
            days = Math.Max(1, Math.Min(14, days));
            DateTime? dt = null;
            DateTime asked;
            if (DateTime.TryParseExact(request.QueryString["dt"] ?? string.Empty, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out asked)) dt = asked;
            Answer(context.Response, 200, Forecast(q, days, dt, DateTime.UtcNow));
        }

        /// <summary>The forecast of <paramref name="q"/> for <paramref name="days"/> days from
        /// <paramref name="dt"/> (else the place's today), as the service writes it.</summary>
        internal static JObject Forecast(string q, int days, DateTime? dt, DateTime utcNow)
        {
            double lat, lon;
            string name, country;
            if (!Coordinates(q, out lat, out lon))
            {
                uint h = Hash(q.ToLowerInvariant());
                lat = Math.Round((h % 12000) / 100.0 - 60, 2);
                lon = Math.Round((h / 12000 % 36000) / 100.0 - 180, 2);
                name = En.TextInfo.ToTitleCase(q.ToLowerInvariant());
                country = "Standland";
            }
            else
            {
                name = lat.ToString("0.00", CultureInfo.InvariantCulture) + "," + lon.ToString("0.00", CultureInfo.InvariantCulture);
                country = string.Empty;
            }
            int offset = (int)Math.Round(lon / 15);
            DateTime local = utcNow.AddHours(offset);
            DateTime first = dt ?? local.Date;

            var forecastDays = new JArray();
            for (int d = 0; d < days; d++)
            {
                DateTime date = first.AddDays(d);
                Sky sky = SkyOf(q, date, Temperature(lat, date, 14));
                double max = Temperature(lat, date, 14), min = Temperature(lat, date, 4);
                double dayHours = DayLength(lat, date);
                TimeSpan sunrise = TimeSpan.FromHours(12 - dayHours / 2), sunset = TimeSpan.FromHours(12 + dayHours / 2);
                // The moon rises about 50 minutes later each day of its 29.5-day cycle.
                double moonAge = ((date - new DateTime(2000, 1, 6)).TotalDays % 29.53 + 29.53) % 29.53;
                TimeSpan moonrise = TimeSpan.FromHours((6 + moonAge * 24 / 29.53) % 24), moonset = TimeSpan.FromHours((18 + moonAge * 24 / 29.53) % 24);
                forecastDays.Add(new JObject
                {
                    { "date", date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) },
                    { "day", new JObject
                        {
                            { "maxtemp_c", max }, { "maxtemp_f", F(max) }, { "mintemp_c", min }, { "mintemp_f", F(min) },
                            { "condition", Condition(sky) },
                            { "daily_chance_of_rain", sky.Snow ? 0 : sky.Chance }, { "daily_chance_of_snow", sky.Snow ? sky.Chance : 0 },
                        } },
                    { "astro", new JObject
                        {
                            { "sunrise", Clock(sunrise) }, { "sunset", Clock(sunset) },
                            { "moonrise", Clock(moonrise) }, { "moonset", Clock(moonset) },
                        } },
                });
            }

            DateTime nowDate = dt ?? local;
            double hour = dt.HasValue ? 12 : local.TimeOfDay.TotalHours;
            // The day's warmth peaks at 14:00 and is lowest at 04:00.
            double temp = Math.Round(Temperature(lat, nowDate, 4) + (Temperature(lat, nowDate, 14) - Temperature(lat, nowDate, 4)) * (1 - Math.Cos((hour - 4) / 20 * 2 * Math.PI)) / 2, 1);
            Sky now = SkyOf(q, nowDate.Date, Temperature(lat, nowDate.Date, 14));
            uint w = Hash(q + nowDate.ToString("yyyyMMddHH", CultureInfo.InvariantCulture));
            double windKph = Math.Round(w % 400 / 10.0, 1);
            double feels = Math.Round(temp - (temp < 10 ? windKph / 10 : 0) + (temp > 26 ? now.Cloud / 10.0 : 0), 1);
            string[] directions = { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" };
            double uv = now.Cloud >= 8 || hour < 7 || hour > 19 ? 0 : Math.Round(Math.Max(0, 11 * Math.Cos(lat * Math.PI / 180) * (1 - now.Cloud / 10.0)), 1);

            return new JObject
            {
                { "location", new JObject
                    {
                        { "name", name }, { "region", string.Empty }, { "country", country },
                        { "lat", lat }, { "lon", lon },
                        { "tz_id", offset == 0 ? "Etc/GMT" : "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset) },
                        { "localtime", local.ToString("yyyy-MM-dd H:mm", CultureInfo.InvariantCulture) },
                    } },
                { "current", new JObject
                    {
                        { "temp_c", temp }, { "temp_f", F(temp) },
                        { "condition", Condition(now) },
                        { "feelslike_c", feels }, { "feelslike_f", F(feels) },
                        { "humidity", Math.Min(100, 35 + now.Cloud * 5 + now.Chance / 4) },
                        { "wind_kph", windKph }, { "wind_mph", Math.Round(windKph / 1.609344, 1) },
                        { "wind_dir", directions[w / 400 % 16] },
                        { "uv", uv },
                    } },
                { "forecast", new JObject { { "forecastday", forecastDays } } },
            };
        }

        /// <summary>"lat,lon" as the service takes it.</summary>
        private static bool Coordinates(string q, out double lat, out double lon)
        {
            lat = lon = 0;
            string[] parts = q.Split(',');
            return parts.Length == 2
                && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lon)
                && Math.Abs(lat) <= 90 && Math.Abs(lon) <= 180;
        }

        /// <summary>Degrees Celsius at the hour of <paramref name="date"/>: 28 at the equator, less
        /// toward the poles; summer (July in the north, January in the south) warmer.</summary>
        private static double Temperature(double lat, DateTime date, int hour)
        {
            double season = Math.Cos((date.DayOfYear - 196) / 365.25 * 2 * Math.PI) * Math.Sign(lat);
            double mean = 28 - 0.45 * Math.Abs(lat) + season * Math.Abs(lat) / 90 * 18;
            return Math.Round(mean + (hour == 14 ? 5 : -5), 1);
        }

        /// <summary>Hours of daylight at the latitude on the date (the sun's declination).</summary>
        private static double DayLength(double lat, DateTime date)
        {
            double declination = 23.44 * Math.Sin((284 + date.DayOfYear) / 365.0 * 2 * Math.PI) * Math.PI / 180;
            double cos = -Math.Tan(lat * Math.PI / 180) * Math.Tan(declination);
            return 2 * Math.Acos(Math.Max(-1, Math.Min(1, cos))) * 180 / Math.PI / 15;
        }

        private struct Sky
        {
            public int Cloud;
            public int Chance;
            public bool Snow;
        }

        /// <summary>Cloud (tenths) and the chance of rain or snow of the place on the date.</summary>
        private static Sky SkyOf(string q, DateTime date, double warmest)
        {
            uint h = Hash(q.ToLowerInvariant() + "|" + date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            int cloud = (int)(h % 11);
            return new Sky { Cloud = cloud, Chance = cloud < 6 ? 0 : (cloud - 5) * 18, Snow = warmest < 2 };
        }

        private static JObject Condition(Sky sky)
        {
            int code;
            string text;
            if (sky.Chance >= 72) { code = sky.Snow ? 1225 : 1195; text = sky.Snow ? "Heavy snow" : "Heavy rain"; }
            else if (sky.Chance > 0) { code = sky.Snow ? 1213 : 1183; text = sky.Snow ? "Light snow" : "Light rain"; }
            else if (sky.Cloud <= 1) { code = 1000; text = "Sunny"; }
            else if (sky.Cloud <= 3) { code = 1003; text = "Partly cloudy"; }
            else if (sky.Cloud <= 4) { code = 1006; text = "Cloudy"; }
            else { code = 1009; text = "Overcast"; }
            return new JObject { { "text", text }, { "code", code } };
        }

        private static double F(double celsius)
        {
            return Math.Round(celsius * 9 / 5 + 32, 1);
        }

        private static string Clock(TimeSpan time)
        {
            return new DateTime(2000, 1, 1).AddMinutes(Math.Round(time.TotalMinutes) % 1440).ToString("hh:mm tt", En);
        }

        private static uint Hash(string text)
        {
            using (SHA256 sha = SHA256.Create())
                return BitConverter.ToUInt32(sha.ComputeHash(Encoding.UTF8.GetBytes(text)), 0);
        }

        private static JObject Error(int code, string message)
        {
            return new JObject { { "error", new JObject { { "code", code }, { "message", message } } } };
        }

        private static void Answer(HttpListenerResponse response, int status, JObject body)
        {
            byte[] bytes = new UTF8Encoding(false).GetBytes(body.ToString(Formatting.None));
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
        }
    }
}
