/*
 * Pairs a menu item with the page of posts shown for it. The constructor gives PostListObject an
 * empty item list and a subscription, so readers such as the adapter can count posts before any
 * are loaded.
 */
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using View = Android.Views.View;
using DrateTix.Core.Translations;
using System.Collections.Generic;
using DrateTix.Core.Utils;

namespace DrateTix.Droid2.Fragments
{
    public class MenuItemResultObject : RecyclerObject
    {
        public MenuItem MenuItem { get; set; }

        public PostList PostListObject { get; set; }

        public MenuItemResultObject()
        {
            PostListObject = new PostList { Items = new List<PostListItem>(), Subscription = new SubscriptionResume() };
        }
    }
}
