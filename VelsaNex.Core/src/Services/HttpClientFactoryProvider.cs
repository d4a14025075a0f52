/*
 * Builds a fresh HttpClient on its own SocketsHttpHandler. It applies fixed connection settings,
 * then whatever proxy, cookies, credentials, timeout, user agent, referrer and extra headers
 * DownloadOptions supplies. The client owns its handler, so disposing the client also releases the
 * handler's pooled connections. User-Agent and Referer entries in the custom header list are
 * skipped because dedicated options set them.
 */
using System;
using System.Net;
using System.Net.Http;
using VelsaNex.Core.Models;

namespace VelsaNex.Core.Services
{
    /// <summary>
    /// Centralizes the creation of HttpClient instances with unified configurations.
    /// </summary>
    public static class HttpClientFactoryProvider
    {
        /// <summary>
        /// Creates a new, fully configured HttpClient instance.
        /// </summary>
        public static HttpClient CreateClient(DownloadOptions? options = null, bool allowAutoRedirect = true)
        {
            // Decompression is off, so body bytes and lengths match what the server sent.
            // Keep-alive pings are sent only while requests are active, and automatic redirects
            // stop after 10 hops.
            var handler = new SocketsHttpHandler
            {
                AllowAutoRedirect = allowAutoRedirect,
                MaxAutomaticRedirections = 10,
                AutomaticDecompression = DecompressionMethods.None,
                PooledConnectionLifetime = TimeSpan.FromMinutes(15),
                PooledConnectionIdleTimeout = TimeSpan.FromMinutes(2),
                ConnectTimeout = TimeSpan.FromSeconds(30),
                EnableMultipleHttp2Connections = true,
                KeepAlivePingDelay = TimeSpan.FromSeconds(30),
                KeepAlivePingTimeout = TimeSpan.FromSeconds(10),
                KeepAlivePingPolicy = HttpKeepAlivePingPolicy.WithActiveRequests
            };

            // Configure Proxy
            if (options?.Proxy is not null)
            {
                handler.Proxy = options.Proxy;
                handler.UseProxy = true;
            }

            // Configure Cookies
            if (options?.Cookies is not null)
            {
                handler.CookieContainer = options.Cookies;
                handler.UseCookies = true;
            }

            // Configure Credentials
            if (options?.Credentials is not null)
            {
                handler.Credentials = options.Credentials;
                // PreAuthenticate lets the handler send credentials up front on later requests
                // instead of waiting for a 401 challenge each time.
                handler.PreAuthenticate = true;
            }

            var client = new HttpClient(handler, disposeHandler: true)
            {
                Timeout = options?.Timeout ?? TimeSpan.FromSeconds(100)
            };

            // Configure User-Agent
            var userAgent = options?.UserAgent ?? "VelsaNex-IDM/1.0 (Windows NT 10.0; Win64; x64)";
            // ParseAdd throws on a value that is not a valid product or comment list, so a
            // malformed UserAgent option makes client creation fail.
            client.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);

            // Configure Referer default header
            if (options?.Referer is not null)
            {
                client.DefaultRequestHeaders.Referrer = options.Referer;
            }

            // Configure Custom Headers
            if (options?.Headers is not null)
            {
                foreach (var (name, value) in options.Headers)
                {
                    if (!string.Equals(name, "User-Agent", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(name, "Referer", StringComparison.OrdinalIgnoreCase))
                    {
                        // TryAddWithoutValidation skips format checks and returns false, ignored
                        // here, for names it rejects, such as content headers like Content-Type.
                        client.DefaultRequestHeaders.TryAddWithoutValidation(name, value);
                    }
                }
            }

            return client;
        }
    }
}
