/*
 * Optional display metadata for a configuration entry; SetText fills category, display name and
 * description together, leaving drawer, default-button and order settings untouched.
 */
namespace OffWithTheirNuts;


internal sealed class ConfigurationManagerAttributes
{
    public string? Category;
    public string? DispName;
    public string? Description;
    public Action<BepInEx.Configuration.ConfigEntryBase>? CustomDrawer;
    public bool? HideDefaultButton;
    public int? Order;

    internal void SetText(string category, string name, string description)
    {
        Category = category;
        DispName = name;
        Description = description;
    }
}
