/*
 * Sends a JSON report to a relay over HTTP POST and turns every outcome into a ReportSendResult
 * instead of throwing. SendAsync builds a fresh handler and client on each call, posts the body as
 * UTF-8 JSON, maps failed statuses and transport exceptions to fixed messages, and hands a
 * successful body to ParseResponse. ParseResponse accepts only an object whose accepted field is
 * the JSON boolean true and whose referenceId passes a length and character check. Failure is the
 * single builder of failed results, so a false Ok always carries an Error message.
 */
namespace TalnoTo.App.ReportSending
{
    /// <summary>POST the assembled report to the relay and
    /// interpret the {accepted, referenceId} response. Nothing extra is
    /// added to the transport: no API key, no Authorization header.
    /// TLS 1.2 is forced explicitly.</summary>
    public sealed class HttpReportTransport : IReportTransport
    {
        public const string DefaultEndpoint = "https://reports.example/api/report";
        public const int TimeoutSeconds = 10;

        private readonly string endpoint;
        private readonly int timeoutSeconds;

        /// <summary>
        /// The parameterless constructor takes the endpoint from application settings and uses the
        /// default timeout of TimeoutSeconds.
        /// </summary>
        public HttpReportTransport() : this(TalnoTo.App.Settings.OutsideServices.ReportEndpoint) { }

        public HttpReportTransport(string endpoint)
            : this(endpoint, TimeoutSeconds) { }

        /// <summary>
        /// This is the only constructor that can set a timeout other than TimeoutSeconds; neither
        /// value is checked here.
        /// </summary>
        internal HttpReportTransport(string endpoint, int timeoutSeconds)
        {
            this.endpoint = endpoint;
            this.timeoutSeconds = timeoutSeconds;
        }

        public async System.Threading.Tasks.Task<ReportSendResult> SendAsync(string json)
        {
            try
            {
                // The OR adds TLS 1.2 to the process-wide protocol set without removing protocols
                // already enabled, so it affects every later connection in the process, not just
                // this one.
                System.Net.ServicePointManager.SecurityProtocol |=
                    System.Net.SecurityProtocolType.Tls12;

                // No cookies, no default credentials, no redirects.
                System.Net.Http.HttpClientHandler handler
                    = new System.Net.Http.HttpClientHandler();
                handler.UseCookies = false;
                handler.UseDefaultCredentials = false;
                handler.AllowAutoRedirect = false;
                try
                {
                    using (var client = new System.Net.Http.HttpClient(handler))
                    {
                        // HttpClient reports an elapsed timeout as a TaskCanceledException, which
                        // the first catch below turns into the timed-out message naming this many
                        // seconds.
                        client.Timeout =
                            System.TimeSpan.FromSeconds(timeoutSeconds);
                        client.DefaultRequestHeaders.UserAgent.ParseAdd(RelayMessages.UserAgent);

                        // A null json is sent as an empty body rather than failing, and
                        // UTF8Encoding(false) means no byte-order mark is written before the JSON.
                        using (var content = new System.Net.Http.StringContent(
                            json ?? string.Empty,
                            new System.Text.UTF8Encoding(false),
                            RelayMessages.JsonContentType))
                        {
                            using (var response = await client.PostAsync(endpoint, content)
                                .ConfigureAwait(false))
                            {
                                // The body is read before the status check but is only used on
                                // success; a failed status is reported from its code alone.
                                string body = await response.Content.ReadAsStringAsync()
                                    .ConfigureAwait(false);
                                // Example: a 503 yields HttpError + "503" + ServerRejection, while
                                // a 429 gets its own message.
                                if (!response.IsSuccessStatusCode)
                                {
                                    // 4xx/5xx: the status code alone explains it.
                                    // A 429 (rate limited) is the one case worth
                                    // naming plainly.
                                    return Failure(response.StatusCode ==
                                        (System.Net.HttpStatusCode)429
                                            ? RelayMessages.TooManyRequests
                                            : RelayMessages.HttpError +
                                              ((int)response.StatusCode).ToString() +
                                              RelayMessages.ServerRejection);
                                }
                                return ParseResponse(body);
                            }
                        }
                    }
                }
                finally
                {
                    // Disposing in finally releases the handler on every path, including
                    // exceptions thrown by PostAsync.
                    handler.Dispose();
                }
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {
                // With the default timeout, the message is the prefix, then "10", then the suffix.
                // Both specific catches must stay ahead of the general one, which takes everything
                // else.
                return Failure(RelayMessages.ConnectionTimedOutPrefix + timeoutSeconds.ToString()
                               + RelayMessages.ConnectionTimedOutSuffix);
            }
            catch (System.Net.Http.HttpRequestException)
            {
                return Failure(RelayMessages.CouldNotReach);
            }
            catch (System.Exception)
            {
                return Failure(RelayMessages.CouldNotSend);
            }
        }

        /// <summary>Exact-shape interpreter for the relay response:
        /// {accepted: true, referenceId: "..."} means success and returns the
        /// referenceId; anything else — including malformed JSON — is a
        /// failure. A referenceId that is too long or contains
        /// whitespace, angle-bracket or quote characters is rejected.</summary>
        internal static ReportSendResult ParseResponse(string body)
        {
            try
            {
                // JObject.Parse throws on malformed text and on JSON that is not an object, such
                // as an array or a bare string; the catch below turns both into
                // ResponseUnrecognized.
                Newtonsoft.Json.Linq.JObject root =
                    Newtonsoft.Json.Linq.JObject.Parse(body ?? string.Empty);
                Newtonsoft.Json.Linq.JToken acceptedToken =
                    root[RelayMessages.ResponseAcceptedField];
                string rawReferenceId =
                    (string)root[RelayMessages.ResponseReferenceIdField];

                // Only a real JSON boolean true passes. A missing field, the string "true", the
                // number 1 or false all give ResponseRejected.
                if (acceptedToken == null
                    || acceptedToken.Type != Newtonsoft.Json.Linq.JTokenType.Boolean
                    || !(bool)acceptedToken)
                {
                    return Failure(RelayMessages.ResponseRejected);
                }

                // The check runs on the untrimmed value: 64 characters pass and 65 fail, and a
                // space, CR, LF, angle bracket or double quote anywhere in it rejects it.
                if (string.IsNullOrWhiteSpace(rawReferenceId)
                    || rawReferenceId.Length > 64
                    || rawReferenceId.IndexOfAny(
                           new char[] { ' ', '\r', '\n', '<', '>', '"' }) >= 0)
                {
                    return Failure(RelayMessages.ResponseUnrecognized);
                }

                return new ReportSendResult
                {
                    Ok = true,
                    ReferenceId = rawReferenceId.Trim()
                };
            }
            catch (System.Exception)
            {
                // Anything that isn't the one good JSON object is a failure,
                // even if it's technically valid JSON of another shape.
                return Failure(RelayMessages.ResponseUnrecognized);
            }
        }

        private static ReportSendResult Failure(string error)
        {
            return new ReportSendResult { Ok = false, Error = error };
        }
    }
}
