/// <summary>
/// Has no members; any value is an unnamed integer, 0 by default.
/// </summary>
public enum RecipeBackground {
}
