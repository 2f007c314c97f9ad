/*
 * Contract for requesting a code for a phone, then checking it.
 */
using RestSharp;

namespace Clients.Toppen.Interfaces;

public interface IToppenClient
{
    RestResponse SendSmsCode(string phone, string country);
    RestResponse VerifyCode(string phone, string code);
}
