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
    [ActionUuid(Uuid = "io.dralalix.executeapplet")]
    public class DralaLixAction : BaseStreamDeckActionWithSettingsModel<ExecuteAppletSettingsModel>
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
                // Key and Identifier come from the button's saved settings and are appended to the
                // query as they stand. Both are empty when the button has not been configured.
                HttpResponseMessage response = await client.GetAsync(Program.DralaLixApi + "/streamdeck/execute?key=" + SettingsModel.Key + "&identifier=" + SettingsModel.Identifier);

                // Any status outside the 2xx range shows the alert on the button. The response
                // body is never read by this action.
                if (response.IsSuccessStatusCode)
                {
                    await Manager.ShowOkAsync(args.context);
                }
                else
                {
                    await Manager.ShowAlertAsync(args.context);
                }
            }
        }
    }
}
