/*
 * Binds only total_pages from its JSON; System.Text.Json skips the other pagination keys.
 */
using System.Text.Json.Serialization;

namespace RalviVan.Models;

public class PaginationInfo
{
    [JsonPropertyName("total_pages")]
    public int TotalPages { get; set; }
}
