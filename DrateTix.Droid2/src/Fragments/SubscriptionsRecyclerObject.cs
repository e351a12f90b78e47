/*
 * Holds the subscription list for SubscriptionsAdapter. The list starts empty, so Count and Clear
 * work before any load, and the fragment later replaces it with the server result.
 */
using System.Collections.Generic;
using DrateTix.Droid2.Utils;
using DrateTix.Core.ViewModels;
using KBSuite.ApiMobileDTO;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// Object used to Populate SubscriptionRecyclerView
    /// </summary>
    public class SubscriptionsRecyclerObject : RecyclerObject
    {
        public List<SubscriptionResume> List { get; set; }

        public SubscriptionsRecyclerObject() : base()
        {
            List = new List<SubscriptionResume>();
        }
    }
}
