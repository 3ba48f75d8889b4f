/*
 * Wraps the search payload. Each member starts as a new instance, so a key missing from the
 * response leaves an empty list or object rather than null.
 */
using System.Text.Json.Serialization;

namespace RalviVan.Models;

public class SearchResponseData
{
    [JsonPropertyName("profiles")]
    public List<Profile> Profiles { get; set; } = new();
    [JsonPropertyName("search_criteria")]
    public SearchRequest SearchCriteria { get; set; } = new();
    [JsonPropertyName("pagination")]
    public PaginationInfo Pagination { get; set; } = new();
}
