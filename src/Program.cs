/*
 * Starts the plugin: builds the default configuration from the command-line arguments, registers
 * this assembly's actions with the connection manager and runs until it finishes.
 */
using System;
using System.Threading.Tasks;
using StreamDeckLib;
using StreamDeckLib.Config;
using Microsoft.Extensions.Logging;

namespace StreamDeckPlugin
{
    class Program
    {
        /// <summary>
        /// Read once: without DRALALIX_API, every request goes to this built-in base address.
        /// </summary>
        public static readonly string DralaLixApi = Environment.GetEnvironmentVariable("DRALALIX_API") ?? "https://api.dralalix.example";

        static async Task Main(string[] args)
        {
            // Disposed only after StartAsync completes.
            using (var config = ConfigurationBuilder.BuildDefaultConfiguration(args))
            {
                await ConnectionManager.Initialize(args, config.LoggerFactory)
                                       .RegisterAllActions(typeof(Program).Assembly)
                                   .StartAsync();
            }
        }
    }
}
