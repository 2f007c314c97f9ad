/*
 * Runs a synchronous RestSharp request and logs any unsuccessful response as a warning with its
 * resource, status and body, then returns the response unchanged to the caller.
 */
using RestSharp;
using Serilog;

namespace Clients.General.Extensions;

public static class RestClientExtensions
{
    public static RestResponse Execute(this RestClient client, RestRequest request, ILogger logger)
    {
        var response = client.Execute(request);

        if (!response.IsSuccessful)
        {
            logger.Warning(response.ErrorException,
                "Request to {Resource} failed with {StatusCode}: {Content}",
                request.Resource, response.StatusCode, response.Content);
        }

        return response;
    }
}
