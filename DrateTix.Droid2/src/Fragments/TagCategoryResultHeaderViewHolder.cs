/*
 * Holds the header row of the tag/category result list: the menu item's title and two buttons.
 * Both buttons use this holder as click listener, and OnClick passes each click, with the button
 * itself, to the matching callback on the listener. Init styles the title and decides whether the
 * action button shows.
 */
using System;

using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;

namespace DrateTix.Droid2.Fragments
{
    public class TagCategoryResultHeaderViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private IMenuItemHeaderViewHolder _MListener;

        public TextView Label;
        public ImageButton ActionBtn;
        public ImageButton BackBtn;

        public TagCategoryResultHeaderViewHolder(View itemView, IMenuItemHeaderViewHolder listener) : base(itemView)
        {
            _MListener = listener;

            Label = itemView.FindViewById<TextView>(Resource.Id.postTitle);
            ActionBtn = itemView.FindViewById<ImageButton>(Resource.Id.actionBtn);
            BackBtn = itemView.FindViewById<ImageButton>(Resource.Id.backBtn);

            ActionBtn.SetOnClickListener(this);
            BackBtn.SetOnClickListener(this);
        }

        public void OnClick(View view)
        {
            // Dispatch is by view id, so a click from any other view is ignored.
            switch (view.Id)
            {
                case Resource.Id.actionBtn:
                    _MListener.OnHeaderActionBtnClick(ActionBtn);
                    break;

                case Resource.Id.backBtn:
                    _MListener.OnHeaderBackBtnClick(BackBtn);
                    break;
            }
        }

        public void Init(MenuItem menuItem, AssetManager assets)
        {
            CustomTextView.InitCustomTextView(Label, assets, menuItem.Label, true, textSize: 23, textColor: Colors.BlackColorCode);
            // Assigned after InitCustomTextView, so this bold face is the one left on the label.
            Label.Typeface = Fonts.BoldTextStyle(assets);

            // Hidden for starter users and for search menu items. Every other case sets it visible
            // again, so a reused holder does not keep an earlier state.
            if (Settings.IsStarter || menuItem.Type == eMenuItemType.Search)
            {
                ActionBtn.Visibility = ViewStates.Gone;
            }
            else
            {
                ActionBtn.Visibility = ViewStates.Visible;
            }
        }
    }
}
