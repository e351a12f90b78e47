/*
 * Holds one tutorial page's title, description and image path.
 */
namespace DrateTix.Droid2.Fragments
{
    public class TutorialDetailsObject
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImagePath { get; set; }
    }
}
