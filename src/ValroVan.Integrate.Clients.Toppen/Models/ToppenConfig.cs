/*
 * Settings for the code service; properties that are not set keep these defaults.
 */
namespace Clients.Toppen.Models;

public class ToppenConfig
{
    public bool UseToppenSms { get; set; }
    public string ToppenApiBaseUrl { get; set; } = "https://sms-gateway.example";
    public string ToppenCountryCode { get; set; } = "RU";
}
