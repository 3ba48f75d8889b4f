/*
 * An id and its label. ToString returns the label for display.
 */
namespace RalviVan.Models;

public class GenderOption
{
    public string Id { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;

    public override string ToString()
    {
        return DisplayName;
    }
}
