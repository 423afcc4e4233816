// Replacement for the StreamDeckLib package, which no registry serves: only the members that the plugin uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using StreamDeckLib.Messages;

namespace StreamDeckLib
{
    public class ActionUuidAttribute : Attribute
    {
        public string Uuid { get; set; }
    }

    public abstract class BaseStreamDeckActionWithSettingsModel<T> where T : new()
    {
        public ConnectionManager Manager { get; set; }

        public T SettingsModel { get; set; } = new();

        public virtual Task OnKeyUp(StreamDeckEventPayload args) => Task.CompletedTask;

        public virtual Task OnWillAppear(StreamDeckEventPayload args) => LoadSettings(args);

        public virtual Task OnDidReceiveSettings(StreamDeckEventPayload args) => LoadSettings(args);

        private Task LoadSettings(StreamDeckEventPayload args)
        {
            SettingsModel = args.payload.GetProperty("settings").Deserialize<T>();
            return Task.CompletedTask;
        }
    }

    public class ConnectionManager
    {
        private readonly Dictionary<string, Type> actionTypes = new();
        private readonly Dictionary<string, dynamic> actions = new();
        private readonly ClientWebSocket socket = new();
        private string[] args;
        private ILogger logger;

        public static ConnectionManager Initialize(string[] args, ILoggerFactory loggerFactory) => new() { args = args, logger = loggerFactory.CreateLogger<ConnectionManager>() };

        public ConnectionManager RegisterAllActions(Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes())
            {
                string uuid = type.GetCustomAttribute<ActionUuidAttribute>()?.Uuid;
                if (uuid != null)
                {
                    actionTypes[uuid] = type;
                }
            }
            return this;
        }

        public async Task StartAsync()
        {
            await socket.ConnectAsync(new Uri("ws://localhost:" + Argument("-port")), default);
            await SendAsync(new { @event = Argument("-registerEvent"), uuid = Argument("-pluginUUID") });
            byte[] buffer = new byte[65536];
            while (true)
            {
                MemoryStream message = new();
                WebSocketReceiveResult result;
                do
                {
                    result = await socket.ReceiveAsync(buffer, default);
                    message.Write(buffer, 0, result.Count);
                }
                while (!result.EndOfMessage);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, default);
                    return;
                }
                try
                {
                    await HandleAsync(JsonSerializer.Deserialize<StreamDeckEventPayload>(message.ToArray()));
                }
                catch (Exception e)
                {
                    logger.LogError(e, "The event could not be handled");
                }
            }
        }

        public Task ShowOkAsync(string context) => SendAsync(new { @event = "showOk", context });

        public Task ShowAlertAsync(string context) => SendAsync(new { @event = "showAlert", context });

        public Task SetStateAsync(string context, int state) => SendAsync(new { @event = "setState", context, payload = new { state } });

        private async Task HandleAsync(StreamDeckEventPayload args)
        {
            if (!actionTypes.TryGetValue(args.action ?? "", out Type type))
            {
                return;
            }
            if (!actions.TryGetValue(args.context, out dynamic action))
            {
                action = actions[args.context] = Activator.CreateInstance(type);
                action.Manager = this;
            }
            // Only keyUp, willAppear and didReceiveSettings reach an action in this stub, and any
            // other event, such as keyDown or willDisappear, is dropped. StreamDeckLib also passes
            // those events to their own virtual handlers on the action.
            await (args.@event switch
            {
                "keyUp" => action.OnKeyUp(args),
                "willAppear" => action.OnWillAppear(args),
                "didReceiveSettings" => action.OnDidReceiveSettings(args),
                _ => Task.CompletedTask
            });
        }

        private Task SendAsync(object message) => socket.SendAsync(JsonSerializer.SerializeToUtf8Bytes(message), WebSocketMessageType.Text, true, default);

        private string Argument(string name) => args[Array.IndexOf(args, name) + 1];
    }
}

namespace StreamDeckLib.Messages
{
    public class StreamDeckEventPayload
    {
        public string @event { get; set; }

        public string action { get; set; }

        public string context { get; set; }

        public JsonElement payload { get; set; }
    }
}

namespace StreamDeckLib.Config
{
    public class ConfigurationBuilder : IDisposable
    {
        public ILoggerFactory LoggerFactory { get; } = Microsoft.Extensions.Logging.LoggerFactory.Create(builder => builder.AddConsole());

        public static ConfigurationBuilder BuildDefaultConfiguration(string[] args) => new();

        public void Dispose() => LoggerFactory.Dispose();
    }
}
