// Stand-in for the DralaLix service: answers the plugin's three calls and keeps each key's automation in memory.
using System.Collections.Concurrent;

WebApplication app = WebApplication.Create(args);
ConcurrentDictionary<string, bool> automations = new();
app.MapGet("/streamdeck/execute", (string key, string identifier) =>
    string.IsNullOrEmpty(key) ? Results.Unauthorized() : string.IsNullOrEmpty(identifier) ? Results.NotFound() : Results.Ok());
app.MapGet("/streamdeck/toggle", (string key) =>
    string.IsNullOrEmpty(key) ? Results.Unauthorized() : Results.Ok(automations.AddOrUpdate(key, true, (_, on) => !on)));
app.MapGet("/streamdeck/status", (string key) =>
    string.IsNullOrEmpty(key) ? Results.Unauthorized() : Results.Ok(automations.GetValueOrDefault(key)));
app.Run();
