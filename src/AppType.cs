/// <summary>
/// Enum with one member, TTT, whose value is therefore 0.
/// </summary>
public enum AppType
{
    TTT
}
