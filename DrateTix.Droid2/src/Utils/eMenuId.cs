namespace DrateTix.Droid2.Utils
{
    /// <summary>
    /// Index of a bottom navigation item.
    /// </summary>
    public enum eMenuId
    {
        Menu = 2
    }
}
