// Stand-in for the Stream Deck application and device: starts the plugin, sends it each input line as an event and
// prints each message that it sends.
using System.Diagnostics;
using System.Net;
using System.Net.WebSockets;
using System.Text;

HttpListener listener = new();
listener.Prefixes.Add("http://localhost:28196/");
listener.Start();
Process plugin = Process.Start(args[0], [.. args[1..], "-port", "28196", "-pluginUUID", "io.dralalix", "-registerEvent", "registerPlugin", "-info", "{}"]);
WebSocket socket = (await (await listener.GetContextAsync()).AcceptWebSocketAsync(null)).WebSocket;
Task printing = Task.Run(async () =>
{
    byte[] buffer = new byte[65536];
    WebSocketReceiveResult result;
    while ((result = await socket.ReceiveAsync(buffer, default)).MessageType != WebSocketMessageType.Close)
    {
        Console.Write(Encoding.UTF8.GetString(buffer, 0, result.Count) + (result.EndOfMessage ? "\n" : ""));
    }
});
while (Console.ReadLine() is string line)
{
    await socket.SendAsync(Encoding.UTF8.GetBytes(line), WebSocketMessageType.Text, true, default);
}
await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, default);
await printing;
await plugin.WaitForExitAsync();
