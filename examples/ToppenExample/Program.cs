/*
 * Command-line driver: args[0] is the gateway URL; with args[1] "send" it requests a code for
 * phone args[2], otherwise it verifies args[2] against code args[3].
 */
using System;
using Clients.Toppen.Clients;
using Clients.Toppen.Models;
using Serilog;

var config = new ToppenConfig { ToppenApiBaseUrl = args[0] };
var client = new ToppenClient(config, new LoggerConfiguration().WriteTo.Console().CreateLogger());

var response = args[1] == "send"
    ? client.SendSmsCode(args[2], config.ToppenCountryCode)
    : client.VerifyCode(args[2], args[3]);

Console.WriteLine(response.ErrorMessage ?? $"{(int)response.StatusCode} {response.Content}");
