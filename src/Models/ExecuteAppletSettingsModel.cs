/*
 * Holds the key and identifier that the execute action puts in its request URL.
 */
namespace StreamDeckPlugin.Models
{
    public class ExecuteAppletSettingsModel
    {
        public string Key { get; set; } = "";

        public string Identifier { get; set; } = "";
    }
}
