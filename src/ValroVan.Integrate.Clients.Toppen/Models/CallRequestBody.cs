/*
 * JSON body for requesting a code; Silently is sent as false unless set.
 */
using Newtonsoft.Json;

namespace Clients.Toppen.Models;

public class CallRequestBody
{
    [JsonProperty("phone")] public string Phone { get; set; }

    [JsonProperty("country_phone")] public string CountryPhone { get; set; }

    [JsonProperty("silently")] public bool Silently { get; set; }
}
