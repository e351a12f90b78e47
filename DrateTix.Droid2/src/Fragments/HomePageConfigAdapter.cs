/*
 * Drives a preferences list whose first four positions are fixed rows: header, display-mode
 * section title, display-mode row, and home-themes section title. From position 4 on, the list
 * shows either one row per entry in Datas.Thematics or a single empty-state row. GetItemViewType,
 * OnCreateViewHolder and OnBindViewHolder must make the same position checks so each row gets a
 * holder of the type its bind code casts to. Tapping a theme looks it up by Id and opens a result
 * fragment for its tag category or tag.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using System;
using System.Linq;
using AndroidX.Fragment.App;
using DrateTix.Droid2.Components.ViewHolders;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// Preferences list: header, display-mode section, display-mode row, theme section, then one
    /// row per theme or a single empty-state row.
    /// </summary>
    public class HomePageConfigAdapter : RecyclerView.Adapter, IRecyclerHeaderButtonViewHolderClick, IHomeConfigViewHoldersClicks
    {
        /// <summary>
        /// Each member's numeric value is the view-type id that GetItemViewType returns and
        /// OnCreateViewHolder switches on.
        /// </summary>
        enum eTypeView { Header, Section, HomePageDisplayTypes, HomePageTheme, EmptyState }

        /// <summary>
        /// Read on every count and bind, so changing NoResult or Thematics without notifying the
        /// adapter leaves the drawn rows stale.
        /// </summary>
        public HomePagConfigRecyclerObject Datas = null;
        MainActivity _MainActivity = null;

        public HomePageConfigAdapter(HomePagConfigRecyclerObject data, MainActivity activity)
        {
            Datas = data;
            _MainActivity = activity;
        }

        /// <summary>
        /// The fixed positions are tested before NoResult, so the first four rows keep their types
        /// even when there are no themes; with NoResult set, position 4 is the empty-state row.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            // Header
            if (position == 0)
                return (int)eTypeView.Header;

            // Section
            if (position == 1 || position == 3)
                return (int)eTypeView.Section;

            // HomePageDisplayTypes
            if (position == 2)
                return (int)eTypeView.HomePageDisplayTypes;

            // NoResult
            if (Datas.NoResult)
                return (int)eTypeView.EmptyState;

            // Any position past 3 with results is a theme row; its data comes from Thematics at
            // position - 4 when bound.
            return (int)eTypeView.HomePageTheme;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Header
            if (position == 0)
            {
                ConfigHeaderViewHolder header = holder as ConfigHeaderViewHolder;
                // The header title is always the display-preferences text; nothing in Datas
                // changes it.
                header.Init(Texts.DisplayPreferences, _MainActivity.Assets);
                return;
            }

            // HomePageDisplayTypes
            if (position == 2)
            {
                HomePageConfigDisplayModeViewHolder displayModeHolder = holder as HomePageConfigDisplayModeViewHolder;
                // The display-mode row is bound with fonts only and takes no data from Datas.
                displayModeHolder.Init(_MainActivity.Assets);
                return;
            }

            // Section
            if (position == 1 || position == 3)
            {
                SectionViewHolder sectionHolder = holder as SectionViewHolder;
                // Position 1 titles the display mode section, position 3 the home themes section.
                sectionHolder.Init(position == 1 ? Texts.DisplayMode.ToUpper(): Texts.HomePageThemes.ToUpper(), _MainActivity.Assets);
                return;
            }

            // EmptyState
            if (Datas.NoResult) {
                // With NoResult, ItemCount is 5, so only position 4 reaches this branch.
                EmptyStateViewHolder emptyStateViewHolder = holder as EmptyStateViewHolder;
                emptyStateViewHolder.Init(Datas.EmptyStateType, _MainActivity.Assets);
                return;
            }

            // HomePageTheme
            if (position > 3)
            {
                // Theme rows start after the four fixed rows, so position 4 maps to Thematics[0]
                // and position 6 to Thematics[2].
                KBSuite.ApiMobileDTO.HomeThematic thematic = Datas.Thematics[position - 4];
                HomePageConfigThemeViewHolder viewHolder = holder as HomePageConfigThemeViewHolder;
                viewHolder.Init(thematic.Label, thematic.Id, _MainActivity.Assets);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Init View holder
            View itemView = null;
            switch (viewType)
            {
                case (int)eTypeView.Header:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.home_page_config_header, parent, false);
                    return new ConfigHeaderViewHolder(itemView, this);

                case (int)eTypeView.Section:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.home_page_config_section, parent, false);
                    // Section rows are created with a null listener, unlike the header and theme
                    // rows, which get this adapter.
                    return new SectionViewHolder(itemView, null);

                case (int)eTypeView.HomePageDisplayTypes:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.home_page_config_display_mode, parent, false);
                    return new HomePageConfigDisplayModeViewHolder(itemView);

                case (int)eTypeView.HomePageTheme:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.home_page_config_theme, parent, false);
                    return new HomePageConfigThemeViewHolder(itemView, this);

                case (int)eTypeView.EmptyState:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.empty_state, parent, false);
                    return new EmptyStateViewHolder(itemView);
            }
            // A view type outside the enum gets no holder.
            return null;
        }
        public override int ItemCount
        {
            // For starter users the count is 3 before NoResult is checked, so only the header, the
            // display-mode title and the display-mode row are ever shown, whatever the data.
            get {
                // Starter
                if (Settings.IsStarter)
                    return 3;

                if (Datas.NoResult) 
                    return 5; // 5 = header + section display mode + display type + section home theme + emptyState

                // For example, 6 themes give 10 rows: 4 fixed rows plus 6 theme rows.
                return Datas.Thematics.Count + 4; // 4 = header + section display mode + display type + section home theme
            }
        }

        public void UpdateData(HomePagConfigRecyclerObject datas)
        {
            Datas = new HomePagConfigRecyclerObject();
            // The object passed in replaces the current data, and the whole list is redrawn.
            Datas = datas;
            // A full redraw is used because the new data can change both the row count and the
            // rows' view types.
            NotifyDataSetChanged();
        }

        /// <summary>
        /// The header's right button performs back navigation; the back-button callback does
        /// nothing.
        /// </summary>
        public void OnRecyclerHeaderRightButtonClick(View view) => _MainActivity.OnBackPressed();
        public void OnRecyclerHeaderBackButtonClick(View view) { }

        public void OnThemeClick(View view)
        {
            try
            {
                // The theme Id is read from the tapped text view's tag, set when the row was
                // bound.
                int themeId = Convert.ToInt32(((TextView)view).Tag);
                // Get theme by ID
                KBSuite.ApiMobileDTO.HomeThematic theme = Datas.Thematics.Where(x => x.Id == themeId).FirstOrDefault();
                
                // An Id with no matching theme leaves the tap without effect.
                if (theme != null)
                {
                    int tagId = 0;
                    bool isTagCategory = false;

                    // A tag category takes priority over a single tag; a theme with neither does
                    // nothing when tapped.
                    if (theme.TagCategoryId != null)
                    {
                        // Both Ids are nullable, so the value is read only after the null check
                        // above.
                        tagId = (int)theme.TagCategoryId;
                        isTagCategory = true;
                    }
                    else if (theme.TagId != null)
                    {
                        tagId = (int)theme.TagId;
                        isTagCategory = false;
                    }
                    else
                        return;

                    // The menu item's type tells the result fragment whether the Id is a tag
                    // category or a single tag.
                    KBSuite.ApiMobileDTO.MenuItem item = new KBSuite.ApiMobileDTO.MenuItem() { Id = tagId, Type = isTagCategory ? KBSuite.ApiMobileDTO.eMenuItemType.Category : KBSuite.ApiMobileDTO.eMenuItemType.Tag };

                    // Get PostList By Article Name click
                    Fragment resultFragment = new MenuItemResultFragment(_MainActivity, item);

                    // Navigate to next fragment
                    _MainActivity.NavigateToFragment(resultFragment, "MenuItemResultFragment");
                }
            }
            catch (Exception ex)
            {
                // Any exception, for example from casting the view or converting its tag, is
                // logged and the tap has no further effect.
                AppCenterHelper.TrackError(nameof(HomePageConfigFragment), nameof(OnThemeClick), ex);
            }
        }
    }
}
