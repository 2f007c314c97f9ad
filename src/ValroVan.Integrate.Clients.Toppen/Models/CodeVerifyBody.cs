/*
 * JSON body that pairs a phone number with the code to verify.
 */
using Newtonsoft.Json;

namespace Clients.Toppen.Models;

public class CodeVerifyBody
{
    [JsonProperty("phone")] public string Phone { get; set; }

    [JsonProperty("code")] public string Code { get; set; }
}
