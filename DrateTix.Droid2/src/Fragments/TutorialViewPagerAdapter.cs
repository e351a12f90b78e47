/*
 * Supplies the tutorial pager with its pages: a fixed count of four, each a new detail fragment
 * built from the tutorial type and page position. As a FragmentStatePagerAdapter it may drop pages
 * that are scrolled far away, then call GetItem again when they come back.
 */
using DrateTix.Droid2.Utils;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using FragmentStatePagerAdapter = AndroidX.Fragment.App.FragmentStatePagerAdapter;
using Android.App;
using System;
using DrateTix.Core.Translations;
using DrateTix.Core.ViewModels;
using DrateTix.Core.Utils;
using DrateTix.Core.Helpers;

namespace DrateTix.Droid2.Fragments
{
    public class TutorialViewPagerAdapter : FragmentStatePagerAdapter
    {
        private MainActivity _MainActivity;
        private eTutoType Type;

        public TutorialViewPagerAdapter(FragmentManager fm, MainActivity mainActivity, eTutoType type) : base(fm)
        {
            _MainActivity = mainActivity;
            Type = type;
        }

        public override int Count
        {
            get
            {
                // Fixed at four, so positions 0 to 3 are requested whatever the tutorial type.
                return 4;
            }
        }

        public override Fragment GetItem(int position)
        {
            return TutorialDetailFragment.newInstance(Type, position, _MainActivity);
        }
    }
}
