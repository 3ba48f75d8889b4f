/*
 * Data of a successful login reply, passed whole to AuthService.SaveAuthData.
 */
using System.Text.Json.Serialization;

namespace RalviVan.Models;

public class LoginResponseData
{
    [JsonPropertyName("token")]
    public string Token { get; set; } = string.Empty;
    [JsonPropertyName("user")]
    public User User { get; set; } = new();
}
