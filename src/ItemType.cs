/// <summary>
/// The five tool slots in ToolItemPackage's order, then the rewards that are not a slot.
/// </summary>
public enum ItemType
{
    Fever,
    Clear,
    Destroy,
    Double,
    Money,
    MoneyCoin,
    AllToolItem,
}
