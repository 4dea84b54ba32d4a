namespace Shared
{
    /// <summary>
    /// The kinds of object linked to tasks, as WBS_OBJECTS.OBJECT_TYPE holds them (0: document).
    /// </summary>
    public enum WBS_OBJECTS_ENUM
    {
        Document = 0
    }
}
