/*
 * Body of the login call, serialized with the lowercase JSON keys username and password.
 */
using System.Text.Json.Serialization;

namespace RalviVan.Models;

public class LoginRequest
{
    [JsonPropertyName("username")]
    public string Username { get; set; } = string.Empty;
    [JsonPropertyName("password")]
    public string Password { get; set; } = string.Empty;
}
