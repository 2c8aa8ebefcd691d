using System;

/// <summary>
/// Marks a field that the inspector shows read-only, under the given group (the layout object it
/// is bound from, or "Local" for the screen's own state). It changes nothing at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnlyAttribute : Attribute
{
    public ReadOnlyAttribute(string groupName)
    {
        GroupName = groupName;
    }

    public string GroupName
    {
        get;
        private set;
    }
}
