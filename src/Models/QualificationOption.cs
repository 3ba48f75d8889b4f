/*
 * Pairs a numeric id with a label that ToString returns for display.
 */
namespace RalviVan.Models;

public class QualificationOption
{
    public int Id { get; set; }
    public string DisplayName { get; set; } = string.Empty;
    
    public override string ToString()
    {
        return DisplayName;
    }
}
