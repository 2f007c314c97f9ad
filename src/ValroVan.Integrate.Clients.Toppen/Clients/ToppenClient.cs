/*
 * Calls a remote code service over HTTP with JSON POST requests: SendSmsCode sends a phone and
 * country, and VerifyCode sends a phone and the received code. Each call builds a new RestClient
 * from the configured base URL and disposes of it when the method returns. Neither method throws:
 * a missing config gives an empty response, and an exception is logged and returned inside the
 * response.
 */
using System;
using Clients.General.Extensions;
using Clients.Toppen.Interfaces;
using Clients.Toppen.Models;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;
using Serilog;

namespace Clients.Toppen.Clients;

public class ToppenClient : IToppenClient
{
    private const string SendSmsPath = "/en/api/v01/call/call-request/";
    private const string VerifyCodePath = "/en/api/v01/call/code-verify/";

    private readonly ToppenConfig _toppenConfig;
    private readonly ILogger _logger;

    public ToppenClient(ToppenConfig toppenConfig, ILogger logger)
    {
        _toppenConfig = toppenConfig;
        _logger = logger;
    }

    public RestResponse SendSmsCode(string phone, string country)
    {
        try
        {
            // A null config returns a default RestResponse with no error set, and no network call
            // is made.
            if (_toppenConfig == null)
            {
                return new RestResponse();
            }

            // The using declaration disposes of the client when the method exits, after Execute
            // has produced the response.
            using var client = GetClient();

            var body = new CallRequestBody
            {
                Phone = phone,
                CountryPhone = country
            };

            var request = new RestRequest
            {
                Resource = SendSmsPath,
                Method = Method.Post,
                Timeout = (int)TimeSpan.FromSeconds(10).TotalMilliseconds
            }.AddJsonBody(body);

            return client.Execute(request, _logger);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "An error occurred while sending SMS: " + ex.Message);

            return new RestResponse
            {
                ErrorException = ex,
                ErrorMessage = ex.Message
            };
        }
    }


    /// <summary>
    /// Follows the same steps as SendSmsCode, but posts a phone and code body to the verify path.
    /// </summary>
    public RestResponse VerifyCode(string phone, string code)
    {
        try
        {
            if (_toppenConfig == null)
            {
                return new RestResponse();
            }

            using var client = GetClient();

            var body = new CodeVerifyBody
            {
                Phone = phone,
                Code = code
            };

            var request = new RestRequest
            {
                Resource = VerifyCodePath,
                Method = Method.Post,
                Timeout = (int)TimeSpan.FromSeconds(10).TotalMilliseconds
            }.AddJsonBody(body);

            return client.Execute(request, _logger);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "An error occurred while sending SMS: " + ex.Message);

            return new RestResponse
            {
                ErrorException = ex,
                ErrorMessage = ex.Message
            };
        }
    }

    /// <summary>
    /// The client follows at most two redirects, does not throw when deserialization fails, and
    /// does not send Expect: 100-continue.
    /// </summary>
    private RestClient GetClient()
    {
        var restClientOptions = new RestClientOptions(_toppenConfig.ToppenApiBaseUrl)
        {
            MaxTimeout = (int)TimeSpan.FromSeconds(5).TotalMilliseconds,
            FollowRedirects = true,
            MaxRedirects = 2,
            ThrowOnDeserializationError = false,
            Expect100Continue = false
        };

        var restClient = new RestClient(restClientOptions);
        restClient.UseNewtonsoftJson();

        return restClient;
    }
}
