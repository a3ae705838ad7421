/*
 * Flat JSON body with a terminal GUID, component key and device name, each under the snake_case
 * key in its attribute.
 */
using System;
using Newtonsoft.Json;

namespace Plugin.App.Models.Tasks
{
    public class AppSubscribePayload
    {
        [JsonProperty("terminal_id")]
        public Guid TerminalId { get; set; }

        [JsonProperty("component_key")]
        public string ComponentKey { get; set; }

        [JsonProperty("device_name")]
        public string DeviceName { get; set; }
    }
}
