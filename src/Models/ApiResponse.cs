/*
 * Envelope of a server reply, bound from the JSON keys status, message and data. Data stays null
 * when absent.
 */
using System.Text.Json.Serialization;

namespace RalviVan.Models;

public class ApiResponse<T>
{
    [JsonPropertyName("status")]
    public string Status { get; set; } = string.Empty;
    [JsonPropertyName("message")]
    public string Message { get; set; } = string.Empty;
    [JsonPropertyName("data")]
    public T? Data { get; set; }
}
