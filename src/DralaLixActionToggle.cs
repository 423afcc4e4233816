using System;
using StreamDeckLib;
using StreamDeckLib.Messages;
using System.Threading.Tasks;
using StreamDeckPlugin.Models;
using System.Net.Http;

namespace StreamDeckPlugin
{
    /// <summary>
    /// An action for when a button is pressed on the Stream Deck
    /// This attribute is for Stream Deck so it knows which action to associate it with
    /// </summary>
    [ActionUuid(Uuid = "io.dralalix.toggle")]
    public class DralaLixActionToggle : BaseStreamDeckActionWithSettingsModel<ToggleAppletSettingsModel>
    {
        /// <summary>
        /// Called when the Stream Deck button with the bound UUID has been pressed
        /// </summary>
        /// <param name="args">some data passed to this method</param>
        /// <returns></returns>
        public override async Task OnKeyUp(StreamDeckEventPayload args)
        {
            using (HttpClient client = new HttpClient())
            {
                HttpResponseMessage response = await client.GetAsync(Program.DralaLixApi + "/streamdeck/toggle?key=" + SettingsModel.Key);

                if (response.IsSuccessStatusCode)
                {
                    // The OK mark is shown before the body is read, so it reflects only the status
                    // code.
                    await Manager.ShowOkAsync(args.context);

                    // Only the exact body "true" counts as enabled. Any other text, including
                    // "True" or trailing whitespace, gives state 0.
                    bool enabled = (await response.Content.ReadAsStringAsync() == "true");

                    if (enabled)
                    {
                        // State 1 shows the automation as on, and state 0 shows it as off.
                        await Manager.SetStateAsync(args.context, 1);
                    }
                    else
                    {
                        await Manager.SetStateAsync(args.context, 0);
                    }
                }
                else
                {
                    await Manager.ShowAlertAsync(args.context);
                }
            }
        }
        /// <summary>
        /// A visible instance was created on the Stream Deck for a button
        /// </summary>
        /// <param name="args">some data passed to this method</param>
        /// <returns></returns>             
        public override async Task OnWillAppear(StreamDeckEventPayload args)
        {
            await base.OnWillAppear(args);

            using (HttpClient client = new HttpClient())
            {
                // This only reads the status, so a button appearing on the device never flips the
                // automation.
                HttpResponseMessage response = await client.GetAsync(Program.DralaLixApi + "/streamdeck/status?key=" + SettingsModel.Key);

                if (response.IsSuccessStatusCode)
                {
                    bool enabled = (await response.Content.ReadAsStringAsync() == "true");

                    if (enabled)
                    {
                        await Manager.SetStateAsync(args.context, 1);
                    }
                    else
                    {
                        await Manager.SetStateAsync(args.context, 0);
                    }
                }
                else
                {
                    // A failed status check shows the alert and leaves the button's shown state
                    // unchanged.
                    await Manager.ShowAlertAsync(args.context);
                }
            }
        }
    }
}
