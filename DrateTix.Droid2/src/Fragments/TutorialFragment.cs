/*
 * Shows a tutorial of a given type as swipeable pages with tab indicators and a close button.
 * Construction already records the tutorial as seen in Settings, before any view exists.
 * OnCreateView inflates the layout. OnActivityCreated then wires the close button, a pager filled
 * by TutorialViewPagerAdapter for the same type, and tabs bound to that pager.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;

using Google.Android.Material.Tabs;

using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Core.ViewModels;
using Android.App;

namespace DrateTix.Droid2.Fragments
{
    internal class TutorialFragment : BaseFragment
    {
        View _Fragment;
        eTutoType Type;

        public TutorialFragment(MainActivity mainActivity, eTutoType type)
        {
            _MainActivity = mainActivity;
            Type = type;
            // Runs at construction, so the tutorial counts as seen even if its view is never
            // created.
            UpdateTutoSettings();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            AppCenterHelper.TrackEvent("Tutorial", "TutorialFragment", "OnCreateView", new Dictionary<string, string>() { { "Type", Type.ToString() } });

            _Fragment = inflater.Inflate(Resource.Layout.fragment_tutorial, container, false);
            SetViewParent(_Fragment, _MainActivity);
            return _Fragment;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            try
            {
                var backBtn = _Fragment.FindViewById<ImageButton>(Resource.Id.closeBtn);
                backBtn.Click += CloseBtn_Click;

                // Uses ChildFragmentManager because the pages are fragments nested inside this
                // one.
                var viewPagerAdapter = new TutorialViewPagerAdapter(ChildFragmentManager, _MainActivity, Type);
                var viewPager = _Fragment.FindViewById<ViewPager>(Resource.Id.viewpagerId);
                viewPager.Adapter = viewPagerAdapter;
                viewPager.SaveFromParentEnabled = true;

                var tabs = _Fragment.FindViewById<TabLayout>(Resource.Id.tab_layout);
                tabs.SetSelectedTabIndicatorColor((int)Colors.Primary);
                // SetupWithViewPager builds one tab per adapter page, so the tabs follow the
                // pager.
                tabs.SetupWithViewPager(viewPager);

            }
            catch (Exception e)
            {
                // Any setup failure falls back to the generic empty state and is then logged.
                ShowEmptyState(eTypeEmptyState.NONE);
                AppCenterHelper.TrackError("TutorialFragment", "OnActivityCreated", e);
            }
        }

        public void UpdateTutoSettings()
        {
            switch (Type)
            {
                case eTutoType.Notification:
                    Settings.HasSeenNotificationsTutorial = true;
                    break;

                case eTutoType.NewPostCreation:
                    Settings.HasSeenNewPostCreationTutorial = true;
                    break;

                case eTutoType.HomeThematics:
                    // Only the first time is stored. Later views of this tutorial keep the earlier
                    // date.
                    if (Settings.HomeThematicTutorialSeenDateTime == null)
                        Settings.HomeThematicTutorialSeenDateTime = DateTime.Now;
                    break;

                default:
                    break;
            }
        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            // Closing acts as the activity's back press.
            _MainActivity.OnBackPressed();
        }
    }
}
