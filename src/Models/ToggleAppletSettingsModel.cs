/*
 * Holds the key that the toggle action sends to the toggle and status endpoints.
 */
namespace StreamDeckPlugin.Models
{
    public class ToggleAppletSettingsModel
    {
        public string Key { get; set; } = "";
    }
}
