/// <summary>
/// Selects which activity text is wanted: its name or its content.
/// </summary>
public enum ActivityStrKind
{
    Name,
    Content,
    /// <summary>GFunction's name for the activity's name.</summary>
    Title = Name,
}
