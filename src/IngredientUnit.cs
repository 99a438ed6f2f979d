/// <summary>
/// The unit of a TestProperty's amount; no units are named yet.
/// </summary>
public enum IngredientUnit
{
}
