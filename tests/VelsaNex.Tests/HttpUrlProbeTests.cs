/*
 * Serves three paths from an HttpListener on a free loopback port and records each request, so the
 * tests can check both what HttpUrlProbe reports and what it sent: metadata from a HEAD, a
 * one-byte ranged GET after a refused HEAD, and the final URL after a redirect. xUnit builds a new
 * instance per test, so each test has its own listener and request list.
 */
using System.Net;
using System.Net.Sockets;
using VelsaNex.Core.Models;
using VelsaNex.Core.Services;

namespace VelsaNex.Tests;

public sealed class HttpUrlProbeTests : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly string _baseUrl;
    private readonly List<HttpListenerRequest> _requests = new();

    public HttpUrlProbeTests()
    {
        var port = FreePort();
        _baseUrl = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(_baseUrl);
        _listener.Start();
        // The serving loop runs in the background without being awaited; it ends when Dispose
        // closes the listener and GetContextAsync throws.
        _ = ServeAsync();
    }

    public void Dispose() => _listener.Close();

    [Fact]
    public async Task Head_GivesFileMetadata_AndClientSendsOptionHeaders()
    {
        var cookies = new CookieContainer();
        cookies.Add(new Uri(_baseUrl), new Cookie("session", "s1"));
        var options = new DownloadOptions
        {
            UserAgent = "TestAgent/2.0",
            Referer = new Uri("http://referer.test/page"),
            Headers = new Dictionary<string, string> { ["X-Custom"] = "42" },
            Cookies = cookies
        };

        var result = await new HttpUrlProbe().ProbeAsync(new Uri(_baseUrl + "file.zip"), options);

        Assert.Equal(HttpStatusCode.OK, result.StatusCode);
        Assert.Equal(1234, result.ContentLength);
        Assert.True(result.SupportsRange);
        Assert.Equal("\"v1\"", result.ETag);
        Assert.Equal(new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.Zero), result.LastModified);
        Assert.Contains("file.zip", result.ContentDispositionFileName);
        Assert.Equal("application/zip", result.ContentType);
        // A successful HEAD needs no follow-up, so exactly one request arrives.
        var request = Assert.Single(_requests);
        Assert.Equal("HEAD", request.HttpMethod);
        Assert.Equal("TestAgent/2.0", request.UserAgent);
        Assert.Equal("http://referer.test/page", request.Headers["Referer"]);
        Assert.Equal("42", request.Headers["X-Custom"]);
        // The container's cookie for the base URL arrives as a Cookie header.
        Assert.Equal("session=s1", request.Headers["Cookie"]);
    }

    [Fact]
    public async Task RefusedHead_FallsBackToRangedGet()
    {
        var result = await new HttpUrlProbe().ProbeAsync(new Uri(_baseUrl + "nohead"));

        // The size 5000 comes from the total in the Content-Range header, not from the one-byte
        // body.
        Assert.Equal(HttpStatusCode.PartialContent, result.StatusCode);
        Assert.Equal(5000, result.ContentLength);
        Assert.True(result.SupportsRange);
        Assert.Equal(new[] { "HEAD", "GET" }, _requests.Select(r => r.HttpMethod));
        Assert.Equal("bytes=0-0", _requests[1].Headers["Range"]);
        // Without a UserAgent option the probe sends its own default agent.
        Assert.StartsWith("VelsaNex-IDM/1.0", _requests[1].UserAgent);
    }

    [Fact]
    public async Task Redirect_GivesFinalUrl()
    {
        var result = await new HttpUrlProbe().ProbeAsync(new Uri(_baseUrl + "old"));

        // The redirect is followed, and the result keeps both the requested and the final URL.
        Assert.Equal(new Uri(_baseUrl + "file.zip"), result.FinalUrl);
        Assert.Equal(new Uri(_baseUrl + "old"), result.OriginalUrl);
    }

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }

            // The serving loop adds from its own continuation while tests read the list, so
            // additions are locked.
            lock (_requests)
            {
                _requests.Add(context.Request);
            }

            var response = context.Response;
            switch (context.Request.Url!.AbsolutePath)
            {
                case "/old":
                    response.Redirect(_baseUrl + "file.zip");
                    break;
                // This guarded case must stay above the plain /nohead case, or HEAD requests would
                // get the 206 answer.
                case "/nohead" when context.Request.HttpMethod == "HEAD":
                    response.StatusCode = 405;
                    break;
                case "/nohead":
                    response.StatusCode = 206;
                    response.AddHeader("Content-Range", "bytes 0-0/5000");
                    // One body byte matches the range 0-0 announced in Content-Range.
                    response.OutputStream.WriteByte(0);
                    break;
                default:
                    response.ContentType = "application/zip";
                    response.ContentLength64 = 1234;
                    response.AddHeader("Accept-Ranges", "bytes");
                    response.AddHeader("ETag", "\"v1\"");
                    response.AddHeader("Last-Modified", "Fri, 02 Jan 2026 03:04:05 GMT");
                    response.AddHeader("Content-Disposition", "attachment; filename=\"file.zip\"");
                    break;
            }

            response.Close();
        }
    }

    private static int FreePort()
    {
        // Port 0 lets the system pick a free port, which is read and then released for
        // HttpListener to bind.
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        var port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        return port;
    }
}
