/*
 * Holds the views of one grid cell and turns taps on them into calls to the adapter. Init fills
 * the label and image and writes the row position into the Tag of the label and the action button.
 * OnClick then passes one of those two views to the listener, which reads the position back from
 * its Tag.
 */
using System;
using Android.Content;
using Android.Content.Res;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;

namespace DrateTix.Droid2.Fragments
{
  public  class GeneralMenuViewHolder: RecyclerView.ViewHolder, View.IOnClickListener
    {
        public ImageView Image { get; set; }
        public TextView  Label { get; set; }
        public ImageButton ActionBtn { get; set; }
        public ImageButton RightBtn { get; set; }
        IGeneralMenuViewHolderClick _MListener;
 
        public GeneralMenuViewHolder(View itemView, IGeneralMenuViewHolderClick listener) : base(itemView)
        {
            _MListener = listener;
         
            Label = itemView.FindViewById<TextView>(Resource.Id.label);
            Image = itemView.FindViewById<ImageView>(Resource.Id.imageImageView);
            ActionBtn = itemView.FindViewById<ImageButton>(Resource.Id.actionBtn);
           RightBtn = itemView.FindViewById<ImageButton>(Resource.Id.rightBtn);
            Label.SetOnClickListener(this);
            Image.SetOnClickListener(this);
            ActionBtn.SetOnClickListener(this);
            RightBtn.SetOnClickListener(this);

        }

        /// <summary>
        /// Taps on the image, label and right button all report the label, since only the label and
        /// action button carry the position Tag.
        /// </summary>
        public void OnClick(View view)
        {
            var id = view.Id;
            if (id == Resource.Id.actionBtn)
            {
                _MListener.OnMenuItemCell_ActionBtnClick(ActionBtn);
            }
           
            else
            {
                _MListener.OnMenuItemCell_Click(Label);

            }
        }
        public void  Init(KBSuite.ApiMobileDTO.MenuItem menuItem
           
            , AssetManager assets
                               , int position
                              )
        {
            // The label is upper-cased and styled in code rather than in the layout;
            // menuItem.Label must not be null here.
            Label.Text = menuItem.Label.ToUpper();
            Label.TextSize = 13;
            Label.SetTextColor(Colors.White);
            Label.Typeface = Fonts.BoldTextStyle(assets);
          CustomImageView.InitCustomImageView(Image, menuItem.Image, Resource.Drawable.logo, true);
            ActionBtn.Tag = position;
            Label.Tag = position;
            
            // The action button is hidden for starter users and TagDirect items, so the action
            // callback can only be reached for other items.
            if (Core.Helpers.Settings.IsStarter
                || menuItem.Type == KBSuite.ApiMobileDTO.eMenuItemType.TagDirect)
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
