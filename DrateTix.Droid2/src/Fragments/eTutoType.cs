/*
 * Three tutorial kinds, chosen by value.
 */
namespace DrateTix.Droid2.Fragments
{
    public enum eTutoType
    {
        Notification,
        NewPostCreation,
        HomeThematics
    }
}
