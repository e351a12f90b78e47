namespace DrateTix.Core.Helpers
{
    /// <summary>
    /// What the share button of a post sends, as set by the platform
    /// </summary>
    public enum ePostShare
    {
        URL,
        Source,
        Disabled
    }
}
