/*
 * Learns a URL's size, range support, validators, type and Content-Disposition text before
 * downloading. ProbeAsync first sends a HEAD and keeps its answer when the status is 200, 204,
 * 206, 301 or 302 and the answer shows range support or a length, or is a plain 200. Otherwise, or
 * when HEAD throws HttpRequestException without cancellation, it sends a GET for byte 0 alone and
 * returns whatever that response says. Both requests share one client and the same header
 * filtering, and BuildProbeResult turns either response into a ProbeResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using VelsaNex.Core.Interfaces;
using VelsaNex.Core.Models;

namespace VelsaNex.Core.Services
{
    /// <summary>
    /// Network implementation of IUrlProbe using a combination of HEAD and GET requests with ranges.
    /// </summary>
    public sealed class HttpUrlProbe : IUrlProbe
    {
        /// <inheritdoc/>
        public async Task<ProbeResult> ProbeAsync(Uri url, DownloadOptions? options = null, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(url, nameof(url));

            using var client = HttpClientFactoryProvider.CreateClient(options);

            // 1. Attempt HEAD Request
            try
            {
                using var headRequest = CreateRequest(HttpMethod.Head, url, options);
                // ResponseHeadersRead returns as soon as headers arrive, so the probe never waits
                // for a body.
                using var headResponse = await client.SendAsync(headRequest, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);

                // A 204, 206, 301 or 302 HEAD answer with neither range support nor a length, and
                // any other status, falls through to the GET.
                if (IsSuccessfulProbeStatus(headResponse.StatusCode))
                {
                    var headResult = BuildProbeResult(url, headResponse);
                    // If host supports byte ranges or exposes explicit content length, we're good!
                    if (headResult.SupportsRange || headResult.ContentLength.HasValue || headResult.StatusCode == HttpStatusCode.OK)
                    {
                        return headResult;
                    }
                }
            }
            catch (HttpRequestException) when (!cancellationToken.IsCancellationRequested)
            {
                // Fallthrough to GET request if HEAD fails or is blocked
            }

            // 2. HEAD Failed, blocked, or missing metadata: Try GET request with Range: bytes=0-0
            using var getRangeRequest = CreateRequest(HttpMethod.Get, url, options);
            // Asking for bytes 0-0 keeps the body to one byte on a range-aware server, whose 206
            // carries the total size in Content-Range; a server ignoring Range answers 200 with
            // its full Content-Length instead.
            getRangeRequest.Headers.Range = new RangeHeaderValue(0, 0);

            using var getResponse = await client.SendAsync(getRangeRequest, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
            // No status check here: a failing GET still yields a ProbeResult carrying its
            // StatusCode, while exceptions from this request propagate to the caller.
            return BuildProbeResult(url, getResponse);
        }

        /// <summary>
        /// Referer is set through the typed property, and User-Agent comes from the client
        /// defaults. Those two names are skipped in the custom list, as is Range, which ProbeAsync
        /// sets itself.
        /// </summary>
        private static HttpRequestMessage CreateRequest(HttpMethod method, Uri url, DownloadOptions? options)
        {
            var request = new HttpRequestMessage(method, url);
            
            if (options?.Referer is not null)
            {
                request.Headers.Referrer = options.Referer;
            }

            if (options?.Headers is not null)
            {
                foreach (var (name, value) in options.Headers)
                {
                    if (!string.Equals(name, "User-Agent", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(name, "Referer", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(name, "Range", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Headers.TryAddWithoutValidation(name, value);
                    }
                }
            }
            return request;
        }

        private static bool IsSuccessfulProbeStatus(HttpStatusCode status)
        {
            return status switch
            {
                HttpStatusCode.OK or HttpStatusCode.NoContent or HttpStatusCode.PartialContent or HttpStatusCode.Moved or HttpStatusCode.Found => true,
                _ => false
            };
        }

        private static ProbeResult BuildProbeResult(Uri originalUrl, HttpResponseMessage response)
        {
            // The handler updates RequestUri after following redirects, so FinalUrl reflects the
            // last hop.
            var finalUri = response.RequestMessage?.RequestUri ?? originalUrl;

            // Content headers are copied after response headers, so a name present in both keeps
            // the content value; lookups ignore case.
            var headers = new Dictionary<string, IEnumerable<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (var h in response.Headers)
            {
                headers[h.Key] = h.Value;
            }
            foreach (var h in response.Content.Headers)
            {
                headers[h.Key] = h.Value;
            }

            // Determine if server supports byte-range requests
            bool supportsRange = false;
            // Any of three signs counts as range support: Accept-Ranges: bytes, a 206 status or a
            // Content-Range header. A server that omits Accept-Ranges but honours the 0-0 GET is
            // therefore still detected.
            if (response.Headers.AcceptRanges.Any(r => string.Equals(r, "bytes", StringComparison.OrdinalIgnoreCase)))
            {
                supportsRange = true;
            }
            else if (response.StatusCode == HttpStatusCode.PartialContent)
            {
                supportsRange = true;
            }
            else if (response.Content.Headers.ContentRange is not null)
            {
                supportsRange = true;
            }

            // Extract total file content length
            long? totalContentLength = null;
            // The total in Content-Range comes first, so "bytes 0-0/1048576" gives 1048576.
            // Content-Length is used only outside a 206, where it measures the partial body, which
            // is 1 byte for the probe.
            if (response.Content.Headers.ContentRange?.Length.HasValue == true)
            {
                totalContentLength = response.Content.Headers.ContentRange.Length.Value;
            }
            else if (response.StatusCode == HttpStatusCode.PartialContent && response.Content.Headers.ContentRange?.To.HasValue == true)
            {
                totalContentLength = response.Content.Headers.ContentRange.Length;
            }
            else if (response.Content.Headers.ContentLength.HasValue && response.StatusCode != HttpStatusCode.PartialContent)
            {
                totalContentLength = response.Content.Headers.ContentLength.Value;
            }

            // Extract Content-Disposition filename
            string? contentDispositionFileName = null;
            // The whole header text is stored, joined with "; " when it arrives as several values,
            // rather than a parsed filename; content headers are checked first.
            if (response.Content.Headers.TryGetValues("Content-Disposition", out var contentDispositionValues))
            {
                contentDispositionFileName = string.Join("; ", contentDispositionValues);
            }
            else if (response.Headers.TryGetValues("Content-Disposition", out var cdValuesFromHeaders))
            {
                contentDispositionFileName = string.Join("; ", cdValuesFromHeaders);
            }

            return new ProbeResult
            {
                OriginalUrl = originalUrl,
                FinalUrl = finalUri,
                StatusCode = response.StatusCode,
                ContentLength = totalContentLength,
                SupportsRange = supportsRange,
                ETag = response.Headers.ETag?.Tag,
                LastModified = response.Content.Headers.LastModified,
                ContentDispositionFileName = contentDispositionFileName,
                ContentType = response.Content.Headers.ContentType?.MediaType,
                Headers = headers
            };
        }
    }
}
