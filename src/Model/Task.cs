/*
 * Describes one unit of work exchanged with the relay as JSON. Each property maps to a snake_case
 * key, and the type enum travels as its name. WebSocket builds these to send and deserializes
 * incoming ones, then acts on type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Send2Phone.Model
{
  public class Task
  {
    /// <summary>
    /// StringEnumConverter writes Type.MESSAGE as "MESSAGE" rather than a number, so reordering
    /// members leaves the wire format unchanged.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Type
    {
      FETCH,
      REGISTER,
      REGISTER_ERROR,
      DELETE_DEVICE,
      DELETE_CHAT,
      MESSAGE,
      UPDATE,
      RENAME_REG,
      REG_UPDATE,
      PREMIUM
    }

    [JsonProperty("id")]
    public String id { get; set; } 

    [JsonProperty("from")]
    public String from { get; set; }

    [JsonProperty("to")]
    public String to { get; set; }

    [JsonProperty("computer_name")]
    public String computer_name { get; set; }

    [JsonProperty("phone_name")]
    public String phone_name { get; set; }

    [JsonProperty("computer_id")]
    public String computer_id { get; set; }

    [JsonProperty("phone_id")]
    public String phone_id { get; set; }

    [JsonProperty("type")]
    public Type type { get; set; }

    [JsonProperty("time")]
    public String time { get; set; }

    [JsonProperty("message")]
    public String message { get; set; }

    [JsonProperty("message_id")]
    public String message_id { get; set; }

    [JsonProperty("url")]
    public String url { get; set; }

    /// <summary>
    /// The parameter order differs from the property layout: computer_id and phone_id come before
    /// the two names, and time comes before message, so positional callers must follow this order.
    /// </summary>
    public Task(String id, String from, String to, String computer_id, String phone_id, String computer_name, String phone_name, Type type, String time, String message, String message_id, String url)
    {
      this.id = id;
      this.from = from;
      this.to = to;
      this.computer_id = computer_id;
      this.phone_id = phone_id;
      this.computer_name = computer_name;
      this.phone_name = phone_name;
      this.type = type;
      this.message = message;
      this.message_id = message_id;
      this.time = time;
      this.url = url;
    }
  }
}
