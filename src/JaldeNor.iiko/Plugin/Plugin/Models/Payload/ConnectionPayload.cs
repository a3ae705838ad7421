/*
 * Defines the JSON shape, read and written through Newtonsoft.Json, of a "connection" section
 * holding a terminal GUID and component name, and a "terminal_info" section nesting terminal,
 * terminal group and restaurant, each as an id and name. The JsonProperty attributes fix the
 * snake_case keys, so renaming a C# property leaves the JSON unchanged.
 */
using System;
using Newtonsoft.Json;

namespace Plugin.App.Models.Payload
{
    public class ConnectionPayload
    {
        [JsonProperty("connection")]
        public PayloadConnectionInfo Connection { get; set; }

        [JsonProperty("terminal_info")]
        public PayloadIIkoInfo Iiko { get; set; }
    }

    public class PayloadConnectionInfo
    {
        /// <summary>
        /// When deserializing, a missing key leaves Guid.Empty, and a value that is not a valid
        /// GUID makes Newtonsoft.Json throw.
        /// </summary>
        [JsonProperty("terminal_id")]
        public Guid TerminalId { get; set; }

        [JsonProperty("component_name")]
        public string ComponentName { get; set; }
    }

    public class PayloadIIkoInfo
    {
        [JsonProperty("terminal")]
        public PayloadTerminalInfo Terminal { get; set; }

        [JsonProperty("terminal_group")]
        public PayloadTerminalGroupInfo TerminalGroup { get; set; }

        [JsonProperty("restaurant")]
        public PayloadRestaurantInfo Restaurant { get; set; }
    }

    public class PayloadTerminalInfo
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class PayloadTerminalGroupInfo
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class PayloadRestaurantInfo
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
