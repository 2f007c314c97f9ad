/*
 * Tests ToppenClient against a one-shot local HttpListener that records the method, path and body
 * of one request and replies with a chosen status. The facts compare that record and the returned
 * status, and the theory checks how calls behave with no config or an unparsable base URL.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Clients.Toppen.Clients;
using Clients.Toppen.Models;
using Serilog;
using Serilog.Events;
using Xunit;

namespace Clients.Toppen.Tests;

public class ToppenClientTests
{
    private readonly RecordingLogger _logger = new();

    [Fact]
    public async Task SendSmsCode_PostsCallRequestAndReturnsGatewayStatus()
    {
        var (url, request) = Listen(202);

        var response = new ToppenClient(new ToppenConfig { ToppenApiBaseUrl = url }, _logger)
            .SendSmsCode("+7", "RU");

        // Pins the JSON field names and their order, and checks that silently is sent as false.
        Assert.Equal(("POST /en/api/v01/call/call-request/",
            "{\"phone\":\"+7\",\"country_phone\":\"RU\",\"silently\":false}"), await request);
        Assert.Equal(HttpStatusCode.Accepted, response.StatusCode);
    }

    [Fact]
    public async Task VerifyCode_PostsCodeVerifyAndLogsRejection()
    {
        var (url, request) = Listen(400);

        var response = new ToppenClient(new ToppenConfig { ToppenApiBaseUrl = url }, _logger)
            .VerifyCode("+7", "1234");

        Assert.Equal(("POST /en/api/v01/call/code-verify/",
            "{\"phone\":\"+7\",\"code\":\"1234\"}"), await request);
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        // RecordingLogger keeps only the last event's level, so this shows a Warning was the final
        // write.
        Assert.Equal(LogEventLevel.Warning, _logger.Level);
    }

    [Theory]
    [InlineData(null, null)]
    [InlineData("not a url", typeof(UriFormatException))]
    public void NoConfigOrBadUrl_ReturnsEmptyResponseOrTheError(string baseUrl, Type error)
    {
        // With a null config the expected type is null, so neither call may carry an exception,
        // and ErrorMessage must then be null too.
        var client = new ToppenClient(baseUrl == null ? null : new ToppenConfig { ToppenApiBaseUrl = baseUrl }, _logger);

        foreach (var response in new[] { client.SendSmsCode("+7", "RU"), client.VerifyCode("+7", "1234") })
        {
            Assert.Equal(error, response.ErrorException?.GetType());
            Assert.Equal(response.ErrorException?.Message, response.ErrorMessage);
        }
    }

    private static (string Url, Task<(string, string)> Request) Listen(int status)
    {
        // Binding port 0 lets the OS choose a free port, which is released at once for the
        // HttpListener to claim.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = $"http://localhost:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();

        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();

        // Serves a single request on a background task and then stops; WaitAsync fails the await
        // after five seconds if no request arrives.
        return (url, Task.Run(() =>
        {
            var context = listener.GetContext();
            var recorded = ($"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath}",
                new StreamReader(context.Request.InputStream).ReadToEnd());
            context.Response.StatusCode = status;
            context.Response.Close();
            listener.Stop();
            return recorded;
        }).WaitAsync(TimeSpan.FromSeconds(5)));
    }

    private class RecordingLogger : ILogger
    {
        public LogEventLevel? Level { get; private set; }

        public void Write(LogEvent logEvent) => Level = logEvent.Level;
    }
}
