/*
 * Renders search results as a RecyclerView: a header holding the search string, an optional
 * subscription row, then either the posts or an empty state, and a Loading row. ItemCount,
 * GetItemViewType and OnBindViewHolder all derive the same row layout from the shared
 * SearchResultRecyclerObject and Settings.IsStarter, and OnCreateViewHolder inflates one layout
 * per view type. Binding near the end of the list raises NeedMorePosts so the fragment fetches the
 * next page into the same object. The adapter is also the click listener for its view holders: it
 * shares, opens and tags posts, creates or toggles the search subscription through the API, and
 * starts a new search through the fragment's refresh handler.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Components.ViewHolders;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;
using System;
using System.Collections.Generic;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// Row layout: position 0 is the header, position 1 is the subscription row (only when not
    /// Settings.IsStarter), then the posts, then a Loading row while more pages remain. Post index =
    /// position - 1 for starter users, or position - 2 otherwise.
    /// </summary>
    public class SearchResultRecyclerAdapter : RecyclerView.Adapter, IPostViewHolderClicks, ISearchResultSubscriptionViewHolderClicks, ISearchHeaderViewHolderClicks
    {
        /// <summary>
        /// Passed as int view types from GetItemViewType to OnCreateViewHolder. OnTopPost also
        /// serves as the fallback when type lookup fails.
        /// </summary>
        private enum eTypeView
        {
            OnTopPost,
            WithImagePost,
            WithNoImagePost,
            Loading,
            Subscription,
            Header,
            EmptyState
        }
        /// <summary>
        /// The fragment's object, read live. Changes to PostList, LastPage or NoResult appear only
        /// after a notify call.
        /// </summary>
        private SearchResultRecyclerObject _Data;
        private MainActivity _MainActivity;
        private SearchResultFragment _Fragment;

        /// <summary>
        /// Raised from OnBindViewHolder; the fragment answers by loading the next page into _Data.
        /// </summary>
        public event EventHandler NeedMorePosts;
        /// <summary>
        /// Shown in the header and subscription rows and sent when a subscription is created; a new
        /// search replaces it.
        /// </summary>
        public string SearchString = "";

        public SearchResultRecyclerAdapter(SearchResultRecyclerObject data, MainActivity activity, string searchString, SearchResultFragment fragment)
        {
            _Data = data;
            _MainActivity = activity;
            SearchString = searchString;
            _Fragment = fragment;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Asks for the next page when the second-to-last row binds. With the Loading row
            // present, that row is the last post. The empty-state list asks for nothing.
            if (position == (ItemCount - 2) && !_Data.NoResult)
            {
                NeedMorePosts?.Invoke(this, EventArgs.Empty);
            }
            // The header is always position 0, even in the empty state.
            if (position == 0)
            {
                //GET HEADER VIEW
                PopulateHeaderCell(holder);
                return;
            }
            else if (position == 1 && !Settings.IsStarter)
            {
                //GET SUBSCRIPTION VIEW
                PopulateSubscriptionCell(holder);
                return;
            }
            else if (_Data.NoResult)
            {
                // ItemCount leaves exactly one row after the header rows when NoResult is set, so
                // this binds the single empty-state row.
                PopulateEmptyStateCell(holder);
                return;
            }
            else if (holder.GetType() == typeof(Components.ViewHolders.ViewHolderLoading)) // LOADING VIEW
            {
                Components.ViewHolders.ViewHolderLoading viewHolder = holder as Components.ViewHolders.ViewHolderLoading;
                viewHolder.Init();
                return;
            }
            else // NORMAL POST VIEW
            {
                // Example: for a non-starter user, position 2 maps to PostList[0]; for a starter
                // user, position 1 does.
                PostListItem curPost = _Data.PostList[Settings.IsStarter ? (position - 1) : (position - 2)];

                // Uses the same three-way choice as GetItemViewType, so each cast below matches
                // the holder inflated for that position.
                if (curPost.OnTop)
                {
                    //BACKGROUND PICTURE
                    BackgroundImage_PostViewHolder viewHolder = holder as BackgroundImage_PostViewHolder;
                    // Fill the view holder
                    viewHolder.Init(curPost, _MainActivity.Assets, Settings.IsStarter ? (position - 1) : (position - 2));

                    // Create Layout Params for Android View
                    Android.Widget.LinearLayout.LayoutParams layoutParam = new Android.Widget.LinearLayout.LayoutParams(Android.Widget.LinearLayout.LayoutParams.MatchParent, Android.Widget.LinearLayout.LayoutParams.MatchParent);
                    // Full-size card with a 10 pixel right margin.
                    layoutParam.SetMargins(0, 0, 10, 0);

                    // Apply Layout Params on the card view (first view in view holder)
                    viewHolder.MainCardView.LayoutParameters = layoutParam;

                }
                else if (string.IsNullOrWhiteSpace(curPost.HeaderImage))
                {
                    //NO IMAGE SMALL VIEW
                    PopulateWithNoImagePostCell(holder, position, curPost);
                }
                else
                {
                    //IMAGE SMALL VIEW
                    PopulateWithImagePostCell(holder, position, curPost);
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView;

            switch (viewType)
            {
                case (int)eTypeView.OnTopPost:
                    //FULL BACKGROUND IMAGE VIEW
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Layout_ViewHolder_BackgroundImageCard, parent, false);
                    return new BackgroundImage_PostViewHolder(itemView, this);

                case (int)eTypeView.WithImagePost:
                    //CLASSIC IMAGE POST
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Layout_ViewHolder_PostTextResume, parent, false);
                    return new LeftImage_PostViewHolder(itemView, this);

                case (int)eTypeView.WithNoImagePost:
                    //CLASSIC NO IMAGE POST
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Layout_ViewHolder_NoImage_PostTextResume, parent, false);
                    return new NoLeftImage_PostViewHolder(itemView, this);

                case (int)eTypeView.Loading:
                    //LOADING VIEW
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Layout_ViewHolder_Loading, parent, false);
                    return new Components.ViewHolders.ViewHolderLoading(itemView, this);

                case (int)eTypeView.Subscription:
                    //SUBSCRIPTION VIEW HOLDER
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Layout_SearchResult_Subscription, parent, false);
                    return new SearchSubscriptionViewHolder(itemView, this);

                case (int)eTypeView.EmptyState:
                    //EMPTY STATE VIEW HOLDER
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Layout_ViewHolder_EmptyState, parent, false);
                    return new Components.ViewHolders.EmptyStateViewHolder(itemView);

                case (int)eTypeView.Header:
                    //HEADER VIEW HOLDER
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Layout_SearchResult_Header, parent, false);
                    return new SearchHeaderViewHolder(itemView, this);

                default:
                    // An unknown view type yields no holder.
                    return null;
            }
        }

        public override int GetItemViewType(int position)
        {
            try
            {
                // Checked in the same order as OnBindViewHolder, so a row's type and its binding
                // agree.
                if (position == 0)
                {
                    return (int)eTypeView.Header;
                }
                else if (position == 1 && !Settings.IsStarter)
                {
                    return (int)eTypeView.Subscription;
                }
                else if (_Data.NoResult)
                {
                    return (int)eTypeView.EmptyState;
                }
                else if (position == (ItemCount - 1) && !_Data.LastPage)
                {
                    return (int)eTypeView.Loading;
                }
                else
                {
                    PostListItem curPost = _Data.PostList[Settings.IsStarter ? (position - 1) : (position - 2)];

                    if (curPost.OnTop)
                    {
                        return (int)eTypeView.OnTopPost;
                    }
                    else if (string.IsNullOrWhiteSpace(curPost.HeaderImage))
                    {
                        return (int)eTypeView.WithNoImagePost;
                    }
                    else
                    {
                        return (int)eTypeView.WithImagePost;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, such as a position beyond PostList, is logged and the row falls
                // back to the OnTopPost layout.
                AppCenterHelper.TrackError("SearchResultFragment", "GetItemViewType", e);

                return (int)eTypeView.OnTopPost;
            }
        }

        public override int ItemCount
        {
            get
            {
                // Empty state: the header, the subscription row unless the user is a starter, and
                // one empty-state row.
                if (_Data.NoResult)
                {
                    if (Settings.IsStarter)
                        return 2;
                    return 3;
                }

                // One row is added for Loading while more pages remain; it follows the last post.
                if (!Settings.IsStarter)
                    return _Data.PostList.Count + 2 + (_Data.LastPage ? 0 : 1);
                return _Data.PostList.Count + 1 + (_Data.LastPage ? 0 : 1);
            }
        }

        private void PopulateEmptyStateCell(RecyclerView.ViewHolder holder)
        {
            Components.ViewHolders.EmptyStateViewHolder viewHolder = holder as Components.ViewHolders.EmptyStateViewHolder;
            // Shows the EmptyStateType the fragment chose for an empty first page.
            viewHolder.Init(_Data.EmptyStateType, _MainActivity.Assets);
        }

        private void PopulateHeaderCell(RecyclerView.ViewHolder holder)
        {
            SearchHeaderViewHolder viewHolder = holder as SearchHeaderViewHolder;
            viewHolder.Init(SearchString, _MainActivity.Assets);
        }

        public void PopulateSubscriptionCell(RecyclerView.ViewHolder holder)
        {
            SearchSubscriptionViewHolder viewHolder = holder as SearchSubscriptionViewHolder;
            // The subscription may be null here; the holder then shows the subscribe-to text with
            // SearchString.
            viewHolder.Init(_Data.Subscription, SearchString, _MainActivity.Assets);
        }

        public void PopulateWithNoImagePostCell(RecyclerView.ViewHolder holder, int position, PostListItem curPost)
        {
            //Get Post
            NoLeftImage_PostViewHolder viewHolder = holder as NoLeftImage_PostViewHolder;
            //Fill the view holder
            viewHolder.Init(curPost, _MainActivity.Assets, Settings.IsStarter ? (position - 1) : (position - 2));
        }

        public void PopulateWithImagePostCell(RecyclerView.ViewHolder holder, int position, PostListItem curPost)
        {
            //Get Post
            LeftImage_PostViewHolder viewHolder = holder as LeftImage_PostViewHolder;
            //Fill the view holder
            viewHolder.Init(curPost, _MainActivity.Assets, Settings.IsStarter ? (position - 1) : (position - 2));
        }

        public void OnPostViewHolder_ActionBtnClick(View view)
        {
            // The clicked view's Tag is converted to int and used as the PostList index.
            PostListItem post = _Data.PostList[Convert.ToInt32(view.Tag)];
            // Settings.PostShareState chooses between the post's Url and its SourceUrl for
            // sharing.
            string url = (Settings.PostShareState == ePostShare.URL ? post.Url : post.SourceUrl);
            PostShareBottomDialog fragment = PostShareBottomDialog.NewInstance(post.Title, post.RawHeaderTextOrSummary, url, _MainActivity);
            fragment.Show(_MainActivity.SupportFragmentManager, "");
        }

        public void OnPostViewHolder_CellClick(View view)
        {
            CustomTextView.OnClickPostCell(view, _MainActivity);
        }

        public void OnPostViewHolder_TagClick(View view)
        {
            TextView tagTextView = (TextView)view;
            CustomTextView.OnClickTagTextView(tagTextView, _MainActivity);
        }

        public async void OnSubscriptionClick(View view)
        {
            // Offline taps only show a toast; no overlay is shown and no API call is made.
            if (!ConnectivityTest.CheckConnection())
            {
                Toast.MakeText(_MainActivity, Texts.NoInternet, ToastLength.Short).Show();
                return;
            }

            // With no subscription yet (null or Id 0), the tap opens the creation dialog instead
            // of toggling.
            if (_Data.Subscription == null || _Data.Subscription.Id == 0)
            {
                CreateAlertNewSearchSubscription();
                return;
            }

            _Fragment.ShowFragmentOverlay();

            try
            {
                // Calls whichever API action reverses the current state.
                if (!_Data.Subscription.IsActive)
                    await Api.GetClient<DataAccess.ApiClientSubscription>().ActivateSubscription(_Data.Subscription.Id);
                else
                    await Api.GetClient<DataAccess.ApiClientSubscription>().DesactivateSubscription(_Data.Subscription.Id);

                // The local flag is flipped only after the call returns. On an exception it keeps
                // its value and a toast is shown.
                _Data.Subscription.IsActive = !_Data.Subscription.IsActive;

                ChangeSubscriptionCell();

                AppCenterHelper.TrackEvent((_Data.Subscription.IsActive ? "Activate" : "Deactivate") + " Subscription on Custom search", "SearchResultFragment", "OnSubscriptionClick", new Dictionary<string, string> { { "SearchString", SearchString } });
            }
            catch (Exception e)
            {
                Toast.MakeText(_MainActivity, Texts.GeneralError, ToastLength.Short).Show();

                AppCenterHelper.TrackError("SearchResultFragment", "OnSubscriptionClick", e);
            }

            // Reached after both success and failure, so the overlay is always hidden again here.
            _Fragment.HideFragmentOverlay();
        }

        public void CreateAlertNewSearchSubscription()
        {
            // Captured by the Validate handler below. When a subscription already exists, its Id
            // is kept and used to rebuild the local record after activation.
            int subscriptionId = (_Data.Subscription == null ? 0 : _Data.Subscription.Id);

            AlertDialog.Builder builderInner = new AlertDialog.Builder(_MainActivity);
            builderInner.SetTitle(Texts.Subscribe);
            builderInner.SetMessage(Texts.SearchSubscriptionDescription);

            // Prefilled with the current search string, as single-line text.
            var subSearchText = new EditText(_MainActivity) { Text = SearchString, InputType = Android.Text.InputTypes.ClassText };
            CustomEditText.InitCustomEditText(subSearchText, _MainActivity.Assets, "", 15);
            subSearchText.SetMaxLines(1);

            builderInner.SetView(subSearchText);

            builderInner.SetPositiveButton(Texts.Validate, async (senderAlert, args) =>
            {
                _Fragment.ShowFragmentOverlay();

                // Read when Validate is tapped, so the user's edits are included.
                string subSearchStringText = subSearchText.Text;

                // For blank text the overlay is shown and hidden again, and nothing is sent.
                if (!string.IsNullOrWhiteSpace(subSearchStringText))
                {
                    try
                    {
                        if (_Data.Subscription == null || _Data.Subscription.Id == 0)
                        {
                            // Sends both the search string and the edited text, and the edited
                            // text becomes the label below. Settings.UserId.Value throws when
                            // UserId has no value, and the catch turns that into a toast.
                            subscriptionId = await Api.GetClient<DataAccess.ApiClientSubscription>().CreateCustomSubscription(Settings.UserId.Value, SearchString, subSearchStringText, Settings.LanguageId);
                        }
                        else
                        {
                            await Api.GetClient<DataAccess.ApiClientSubscription>().ActivateSubscription(_Data.Subscription.Id);
                        }
                    }
                    catch (Exception e)
                    {
                        // Reset so that a failed request leaves _Data.Subscription unchanged.
                        subscriptionId = 0;

                        Toast.MakeText(_MainActivity, Texts.GeneralError, ToastLength.Short).Show();

                        AppCenterHelper.TrackError("SearchResultFragment", "CreateAlertNewSearchSubscription / SetPositiveButton", e);
                    }

                    // Replaces the local record with an active search subscription, so the row
                    // shows the subscribed state.
                    if (subscriptionId != 0)
                    {
                        _Data.Subscription = new SubscriptionResume
                        {
                            Id = subscriptionId,
                            IsActive = true,
                            Label = subSearchStringText,
                            Type = eSubscriptionType.Search
                        };

                        ChangeSubscriptionCell();
                    }
                }

                _Fragment.HideFragmentOverlay();
            });
            builderInner.SetNegativeButton(Texts.Cancel, (senderAlert, args) =>
            {
            });

            Dialog dialog = builderInner.Create();
            dialog.Show();
        }

        public void ChangeSubscriptionCell()
        {
            // Position 1 is the subscription row for non-starter users; only that row is rebound.
            NotifyItemChanged(1);
        }

        public void OnSearchEditTextEditorAction(TextView v, [Android.Runtime.GeneratedEnum] Android.Views.InputMethods.ImeAction actionId, KeyEvent e)
        {
            EditText searchText = (EditText)v;
            string searchString = searchText.Text.Trim();

            // Hides the soft keyboard from whichever view holds focus.
            View view = _MainActivity.CurrentFocus;
            if (view != null)
            {
                InputMethodManager imm = (InputMethodManager)_MainActivity.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
            }

            SearchString = searchString;
            // The new string goes to the adapter the fragment holds and to the fragment itself,
            // which uses it for the next request; the header picks it up on the redraw.
            _Fragment._RecyclerAdapter.SearchString = SearchString;
            _Fragment.SearchString = SearchString;

            AppCenterHelper.TrackEvent("On Search Edit Text Edit", "SearchResultFragment", "OnSearchEditTextEditorAction", new Dictionary<string, string> { { "SearchString", SearchString } });

            // Runs the fragment's refresh directly: it waits for a running fetch, resets to page
            // 1, loads results for the new string and hands the new object back to this adapter.
            _Fragment._SwipeRefreshLayout_RefreshAsync(null, null);
        }

        public void OnCancelBtnClick(View view)
        {
            _MainActivity.OnBackPressed();
        }

        public void UpdateOnTopPostListAdapterData(SearchResultRecyclerObject newObject)
        {
            if (_Data != null)
            {
                // Empties the list held so far, then points the adapter at the object the fragment
                // just loaded and redraws every row.
                _Data.PostList.Clear();
            }
            _Data = new SearchResultRecyclerObject();
            _Data = newObject;

            NotifyDataSetChanged();
        }
    }
}
