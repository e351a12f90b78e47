/*
 * Data item for the profile list, holding the user, the language and global topic choices, and the
 * privacy policy link. The constructor sets each to an empty value, so none starts null.
 */
using System.Collections.Generic;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;

namespace DrateTix.Droid2.Fragments
{
    public class MyProfileObject : RecyclerObject
    {
        public User User { get; set; }
        public List<Language> Languages { get; set; }
        public List<GlobalTopicResume> GlobalTopics { get; set; }
        public string PrivacyPolicyLink { get; set; }

        public MyProfileObject()
        {
            User = new User();
            Languages = new List<Language>();
            GlobalTopics = new List<GlobalTopicResume>();
            PrivacyPolicyLink = "";
        }
    }
}
