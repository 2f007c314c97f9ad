// Stand-in for the Toppen gateway: in place of calling the phone, it prints the code it made.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.Json;

var codes = new Dictionary<string, string>();
var listener = new HttpListener();
listener.Prefixes.Add(args.Length > 0 ? args[0] : "http://localhost:5080/");
listener.Start();

while (true)
{
    var context = listener.GetContext();
    var path = context.Request.HttpMethod == "POST" ? context.Request.Url.AbsolutePath : "";
    var body = path.StartsWith("/en/api/v01/call/") ? JsonDocument.Parse(context.Request.InputStream).RootElement : default;
    string Field(string name) => body.GetProperty(name).GetString();

    context.Response.StatusCode = path switch
    {
        "/en/api/v01/call/call-request/" => Send(Field("phone"), Field("country_phone")),
        "/en/api/v01/call/code-verify/" => codes.GetValueOrDefault(Field("phone")) == Field("code") ? 200 : 400,
        _ => 404
    };
    context.Response.Close();
}

int Send(string phone, string country)
{
    codes[phone] = Random.Shared.Next(10000).ToString("D4");
    Console.WriteLine($"{phone} ({country}): {codes[phone]}");
    return 200;
}
