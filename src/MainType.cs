/// <summary>
/// Enum with no members; its default value 0 has no name.
/// </summary>
public enum MainType
{
}
