/// <summary>
/// Selects which activity text is wanted: its name or its content.
/// </summary>
public enum ActivityStrKind
{
    Name,
    Content,
}
