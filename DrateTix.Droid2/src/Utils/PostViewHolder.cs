/*
 * Binds post list rows in six layouts to a RecyclerView: a background image, a left image, a top
 * summary card, an image card, and two text-only variants. Each holder's constructor finds its
 * child views by resource id and registers itself as their click listener, so the constructor must
 * run before Init. OnClick sends the share or action button and the tag to their own
 * IPostViewHolderClicks callbacks, and sends any other wired view as a cell click carrying the
 * title view. Init fills the row from a PostListItem: an image where the layout has one, one
 * chosen tag, the date and title, and share-button visibility from Settings.PostShareState.
 */
using System.Linq;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Droid2.Components;
using KBSuite.ApiMobileDTO;
using AndroidX.CardView.Widget;

namespace DrateTix.Droid2.Utils
{
    /// <summary>
    /// Holder for the layout with a background image; it wires image, tag, title, date and share
    /// button to one OnClick.
    /// </summary>
    public class BackgroundImage_PostViewHolder : RecyclerView.ViewHolder , View.IOnClickListener
    {
        #region Variable
        /// <summary>
        /// Receives every click from this holder; it is set once in the constructor and never
        /// replaced.
        /// </summary>
        IPostViewHolderClicks _MListener;
        #endregion
        public LinearLayout MainCellLayout { get; set; }
        
        public ImageView PostImage { get; set; }
        public TextView TagTxt { get; set; }
        public TextView Title { get; set; }
        public TextView DateTxt { get; set; }

        public ImageButton PostShare { get; set; }
        public CardView MainCardView { get; set; }

        /// <summary>
        /// Every FindViewById result is used right away, so the inflated itemView must contain each
        /// of these ids.
        /// </summary>
        public  BackgroundImage_PostViewHolder(View itemView, IPostViewHolderClicks listener):base(itemView)
        {
            _MListener = listener;
            PostImage = itemView.FindViewById<ImageView>(Resource.Id.background);
            // Shows the preload drawable straight after the lookup, before Init asks for the
            // post's header image.
            PostImage.SetImageResource(Resource.Drawable.preload);
            TagTxt = itemView.FindViewById<TextView>(Resource.Id.tag);
            Title = itemView.FindViewById<TextView>(Resource.Id.title);
            PostShare = itemView.FindViewById<ImageButton>(Resource.Id.actionButton);
            DateTxt = itemView.FindViewById<TextView>(Resource.Id.tvDate);
            MainCardView = itemView.FindViewById<CardView>(Resource.Id.myPost_cv);
            PostImage.SetOnClickListener(this);
            TagTxt.SetOnClickListener(this);
            Title.SetOnClickListener(this);
            DateTxt.SetOnClickListener(this);
            PostShare.SetOnClickListener(this);
        }

        /// <summary>
        /// Only the share button and the tag get their own callbacks, while image, date and title
        /// all fall to default and report a cell click with Title. A view wired here but missing
        /// from the cases is a cell click.
        /// </summary>
        public void OnClick(View view)
        {
            switch(view.Id)
            {
                case Resource.Id.actionButton:
                    // The button is passed, not the post, so the listener reads the row's position
                    // from PostShare.Tag, which Init sets.
                    _MListener.OnPostViewHolder_ActionBtnClick(PostShare);
                    break;
                case Resource.Id.tag:
                    _MListener.OnPostViewHolder_TagClick(TagTxt);
                    break;
                default:
                    _MListener.OnPostViewHolder_CellClick(Title);
                    break;
            }
        }

        /// <summary>
        /// Binds one post, and on recycling overwrites the same views with another post. position
        /// is kept only as the share button's Tag.
        /// </summary>
        public void Init(PostListItem post, Android.Content.Res.AssetManager assets, int position)
        {
            // Hands the header image URL or data to the shared image helper, with preload as the
            // fallback drawable.
            PostImage.InitCustomImageView(post.HeaderImage, Resource.Drawable.preload);
            // The null-conditional makes a null Tags list compare as false, so null and empty
            // lists both take the else branch.
            if (post.Tags?.Count > 0)
            {
                // Drops tags whose Label is null, empty or whitespace, sorts the rest by Label and
                // takes the first. For labels "Sports", " " and "Art", "Art" is shown. If every
                // label is blank, a new PostSubData is passed so the helper never gets null.
                var tag = post.Tags.Where(x => (!string.IsNullOrWhiteSpace(x.Label))).OrderBy(x => x.Label).FirstOrDefault() ?? new PostSubData();
                TagTxt.InitPostCell_TagTextView(assets, tag);
            }
            else
            {
                // Invisible rather than Gone keeps the tag's space in the layout, so the rows
                // around it do not shift.
                TagTxt.Visibility = ViewStates.Invisible;
            }
            DateTxt.InitPostCell_DateTime(post.PublicDate, assets);
            // The post Id goes to the title helper, which is the view handed back on cell clicks.
            Title.InitPostCell_Title(post.Title, assets, post.Id);
            // Stored as an object, so a listener must unbox it to int to recover the adapter
            // position.
            PostShare.Tag = position;
            // Both branches set the visibility explicitly, because a recycled holder keeps
            // whatever the previous post left.
            if (Settings.PostShareState == ePostShare.Disabled)
            {
                // Gone, unlike the tag's Invisible, gives the button's space back to the layout.
                PostShare.Visibility = ViewStates.Gone;
            }
            else
            {
                PostShare.Visibility = ViewStates.Visible;
            }
        }
    }
    /// <summary>
    /// Text-only variant of the background layout with no image, so it wires tag, share, title and
    /// date only.
    /// </summary>
    public class NoBackgroundImage_PostViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        #region Variable
        IPostViewHolderClicks _MListener;
        #endregion
       
        public TextView TagTxt { get; set; }
        public TextView DateTxt { get; set; }
        public TextView Title { get; set; }

        public ImageButton PostShare { get; set; }

        /// <summary>
        /// The tag id here is onlyText_tag, while the action button and date reuse the same ids as
        /// the image layout.
        /// </summary>
        public NoBackgroundImage_PostViewHolder(View itemView, IPostViewHolderClicks listener) : base(itemView)
        {
            _MListener = listener;
            TagTxt = itemView.FindViewById<TextView>(Resource.Id.onlyText_tag);
            PostShare = itemView.FindViewById<ImageButton>(Resource.Id.actionButton);
            DateTxt = itemView.FindViewById<TextView>(Resource.Id.tvDate);
            Title = itemView.FindViewById<TextView>(Resource.Id.title);
            TagTxt.SetOnClickListener(this);
            PostShare.SetOnClickListener(this);
            Title.SetOnClickListener(this);
            DateTxt.SetOnClickListener(this);
        }

        /// <summary>
        /// Cases must use this layout's ids: onlyText_tag for the tag, and actionButton for share.
        /// </summary>
        public void OnClick(View view)
        {
            switch (view.Id)
            {
                case Resource.Id.actionButton:
                    _MListener.OnPostViewHolder_ActionBtnClick(PostShare);
                    break;
                case Resource.Id.onlyText_tag:
                    _MListener.OnPostViewHolder_TagClick(TagTxt);
                    break;
                default:
                    _MListener.OnPostViewHolder_CellClick(Title);
                    break;
            }
        }

        /// <summary>
        /// Same binding as the background-image holder, minus the image call.
        /// </summary>
        public void Init(PostListItem post, Android.Content.Res.AssetManager assets, int position)
        {
            if (post.Tags?.Count > 0)
            {
                var tag = post.Tags.Where(x => (!string.IsNullOrWhiteSpace(x.Label))).OrderBy(x => x.Label).FirstOrDefault() ?? new PostSubData();
                TagTxt.InitPostCell_TagTextView(assets, tag);
            }
            else
            {
                TagTxt.Visibility = ViewStates.Invisible;
            }
            DateTxt.InitPostCell_DateTime(post.PublicDate, assets);
            Title.InitPostCell_Title(post.Title, assets, post.Id);
            PostShare.Tag = position;
            if (Settings.PostShareState == ePostShare.Disabled)
            {
                PostShare.Visibility = ViewStates.Gone;
            }
            else
            {
                PostShare.Visibility = ViewStates.Visible;
            }
        }
    }

    /// <summary>
    /// Holder for the layout with a side image; its tag, title and button ids carry the rigthImage
    /// or rightImage prefixes.
    /// </summary>
    public class LeftImage_PostViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        #region Variable
        IPostViewHolderClicks _MListener;
        #endregion
        
        public ImageView PostImage { get; set; }
        public TextView TagTxt { get; set; }
        public TextView Title { get; set; }
        public TextView DateTxt { get; set; }

        public ImageButton PostShare { get; set; }

        /// <summary>
        /// Date comes from tv_Date2 and share from rightImage_ActionButton, ids that differ from
        /// the other holders.
        /// </summary>
        public LeftImage_PostViewHolder(View itemView, IPostViewHolderClicks listener) : base(itemView)
        {
            _MListener = listener;
            PostImage = itemView.FindViewById<ImageView>(Resource.Id.iv_myPost_image);
            PostImage.SetImageResource(Resource.Drawable.preload);
            TagTxt = itemView.FindViewById<TextView>(Resource.Id.rigthImage_tag);
            Title = itemView.FindViewById<TextView>(Resource.Id.rigthImage_title);
            DateTxt = itemView.FindViewById<TextView>(Resource.Id.tv_Date2);
            PostShare = itemView.FindViewById<ImageButton>(Resource.Id.rightImage_ActionButton);
            PostImage.SetOnClickListener(this);
            TagTxt.SetOnClickListener(this);
            Title.SetOnClickListener(this);
            DateTxt.SetOnClickListener(this);
            PostShare.SetOnClickListener(this);
        }

        /// <summary>
        /// Matches rightImage_ActionButton and rigthImage_tag exactly as spelled in the constructor
        /// lookups.
        /// </summary>
        public void OnClick(View view)
        {
            switch (view.Id)
            {
                case Resource.Id.rightImage_ActionButton:
                    _MListener.OnPostViewHolder_ActionBtnClick(PostShare);
                    break;
                case Resource.Id.rigthImage_tag:
                    _MListener.OnPostViewHolder_TagClick(TagTxt);
                    break;
                default:
                    _MListener.OnPostViewHolder_CellClick(Title);
                    break;
            }
        }

        /// <summary>
        /// Binds the post the same way as the background holder, starting with the side image.
        /// </summary>
        public void Init(PostListItem post, Android.Content.Res.AssetManager assets, int position)
        {
            PostImage.InitCustomImageView(post.HeaderImage, Resource.Drawable.preload);
            if (post.Tags?.Count > 0)
            {
                var tag = post.Tags.Where(x => (!string.IsNullOrWhiteSpace(x.Label))).OrderBy(x => x.Label).FirstOrDefault() ?? new PostSubData();
                TagTxt.InitPostCell_TagTextView(assets, tag);
            }
            else
            {
                TagTxt.Visibility = ViewStates.Invisible;
            }
            DateTxt.InitPostCell_DateTime(post.PublicDate, assets);
            Title.InitPostCell_Title(post.Title, assets, post.Id);
            PostShare.Tag = position;
            if (Settings.PostShareState == ePostShare.Disabled)
            {
                PostShare.Visibility = ViewStates.Gone;
            }
            else
            {
                PostShare.Visibility = ViewStates.Visible;

            }
        }
    }

    /// <summary>
    /// Text-only holder whose ids carry the onlyTextWithBgLeft prefix, with the date in tv_Date0.
    /// </summary>
    public class NoLeftImage_PostViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        #region Variable
        IPostViewHolderClicks _MListener;
        #endregion

        public TextView TagTxt { get; set; }
        public TextView DateTxt { get; set; }
        public TextView Title { get; set; }

        public ImageButton PostShare { get; set; }

        public NoLeftImage_PostViewHolder(View itemView, IPostViewHolderClicks listener) : base(itemView)
        {
            _MListener = listener;
            TagTxt = itemView.FindViewById<TextView>(Resource.Id.onlyTextWithBgLeft_tag);
            DateTxt = itemView.FindViewById<TextView>(Resource.Id.tv_Date0);
            Title = itemView.FindViewById<TextView>(Resource.Id.onlyTextWithBgLeft_Title);
            PostShare = itemView.FindViewById<ImageButton>(Resource.Id.onlyTextWithBgLeft_ActionButton);
            TagTxt.SetOnClickListener(this);
            PostShare.SetOnClickListener(this);
            Title.SetOnClickListener(this);
            DateTxt.SetOnClickListener(this);
        }

        /// <summary>
        /// The image-less layout leaves tag, title and date as the wired views, and title and date
        /// give cell clicks.
        /// </summary>
        public void OnClick(View view)
        {
            switch (view.Id)
            {
                case Resource.Id.onlyTextWithBgLeft_ActionButton:
                    _MListener.OnPostViewHolder_ActionBtnClick(PostShare);
                    break;
                case Resource.Id.onlyTextWithBgLeft_tag:
                    _MListener.OnPostViewHolder_TagClick(TagTxt);
                    break;
                default:
                    _MListener.OnPostViewHolder_CellClick(Title);
                    break;
            }
        }

        /// <summary>
        /// Same tag, date, title and share binding as the other text-only holder.
        /// </summary>
        public void Init(PostListItem post, Android.Content.Res.AssetManager assets, int position)
        {
            if (post.Tags?.Count > 0)
            {
                var tag = post.Tags.Where(x => (!string.IsNullOrWhiteSpace(x.Label))).OrderBy(x => x.Label).FirstOrDefault() ?? new PostSubData();
                TagTxt.InitPostCell_TagTextView(assets, tag);
            }
            else
            {
                TagTxt.Visibility = ViewStates.Invisible;
            }
            DateTxt.InitPostCell_DateTime(post.PublicDate, assets);
            Title.InitPostCell_Title(post.Title, assets, post.Id);
            PostShare.Tag = position;
            if (Settings.PostShareState == ePostShare.Disabled)
            {
                PostShare.Visibility = ViewStates.Gone;
            }
            else
            {
                PostShare.Visibility = ViewStates.Visible;
            }
        }
    }

    /// <summary>
    /// Card holder with a summary text view. Its views are public fields, not properties, and its
    /// share button is named ActionBtn.
    /// </summary>
    public class TopImage_PostViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        #region Variable
        IPostViewHolderClicks _MListener;
        /// <summary>
        /// ResumeTextView holds the summary and is also wired for clicks, so tapping it counts as a
        /// cell click.
        /// </summary>
        public TextView DateTextView,TitleTextView ,ResumeTextView,TagTxt;
        public ImageButton ActionBtn;
        #endregion
        /// <summary>
        /// Registers all five views, so a tap anywhere wired on the card reaches OnClick.
        /// </summary>
        public TopImage_PostViewHolder(View itemView, IPostViewHolderClicks listener) : base(itemView)
        {
            _MListener = listener;
            DateTextView = itemView.FindViewById<TextView>(Resource.Id.card_date);
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.labelTextView);
            ResumeTextView = itemView.FindViewById<TextView>(Resource.Id.card_resumen);
            TagTxt = itemView.FindViewById<TextView>(Resource.Id.card_tag);
            ActionBtn = itemView.FindViewById<ImageButton>(Resource.Id.sideButton);
            DateTextView.SetOnClickListener(this);
            TitleTextView.SetOnClickListener(this);
            ResumeTextView.SetOnClickListener(this);
            TagTxt.SetOnClickListener(this);
            ActionBtn.SetOnClickListener(this);

        }

        /// <summary>
        /// sideButton and card_tag get their own callbacks, and date, title and summary report a
        /// cell click with TitleTextView.
        /// </summary>
        public void OnClick(View view)
        {
            switch (view.Id)
            {
                case Resource.Id.sideButton:
                    _MListener.OnPostViewHolder_ActionBtnClick(ActionBtn);
                    break;
                case Resource.Id.card_tag:
                    _MListener.OnPostViewHolder_TagClick(TagTxt);
                    break;
                default:
                    _MListener.OnPostViewHolder_CellClick(TitleTextView);
                    break;
            }
        }

        /// <summary>
        /// Unlike the earlier holders, the title helper gets no Id here, and the Id is put on
        /// TitleTextView.Tag directly.
        /// </summary>
        public void Init(PostListItem post, Android.Content.Res.AssetManager assets, int position)
        {
            if (post.Tags?.Count > 0)
            {
                var tag = post.Tags.Where(x => (!string.IsNullOrWhiteSpace(x.Label))).OrderBy(x => x.Label).FirstOrDefault() ?? new PostSubData();
                TagTxt.InitPostCell_TagTextView(assets, tag);
            }
            else
            {
                TagTxt.Visibility = ViewStates.Invisible;
            }
            DateTextView.InitPostCell_DateTime(post.PublicDate, assets);
            TitleTextView.InitPostCell_Title(post.Title, assets);
            // Falls back to whatever RawHeaderTextOrSummary holds. Typeface and size are set in
            // code each bind, not left to the layout.
            ResumeTextView.Text = post.RawHeaderTextOrSummary;
            ResumeTextView.Typeface = Fonts.MediumTextStyle(assets);
            // TextSize set this way is read as sp, so the summary is drawn at 8sp.
            ResumeTextView.TextSize = 8;
            // Lets the cell-click listener, which receives TitleTextView, read the post Id from
            // its Tag.
            TitleTextView.Tag = post.Id;
            // As in the other holders, the adapter position sits on the button passed to the
            // action callback.
            ActionBtn.Tag = position;
            if (Settings.PostShareState == ePostShare.Disabled)
            {
                ActionBtn.Visibility = ViewStates.Gone;
            }
            else
            {
                ActionBtn.Visibility = ViewStates.Visible;

            }
        }
    }

    /// <summary>
    /// Card holder with an image and no summary; it exposes its views as public fields like
    /// TopImage_PostViewHolder.
    /// </summary>
    public class NoTopImage_PostViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        #region Variable
        IPostViewHolderClicks _MListener;
        public ImageView Image;
        public TextView DateTextView,TitleTextView, TagTxt;
        public ImageButton ActionBtn;
        #endregion
        /// <summary>
        /// The image is wired for clicks too, and it falls to the default cell-click case.
        /// </summary>
        public NoTopImage_PostViewHolder(View itemView, IPostViewHolderClicks listener) : base(itemView)
        {
            _MListener = listener;
            Image = itemView.FindViewById<ImageView>(Resource.Id.no_top_card_image);
            DateTextView = itemView.FindViewById<TextView>(Resource.Id.no_top_card_date);
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.no_top_card_title);
            TagTxt = itemView.FindViewById<TextView>(Resource.Id.no_top_card_tag);
            ActionBtn = itemView.FindViewById<ImageButton>(Resource.Id.no_top_card_side_button);
            Image.SetOnClickListener(this);
            DateTextView.SetOnClickListener(this);
            TitleTextView.SetOnClickListener(this);
            TagTxt.SetOnClickListener(this);
            ActionBtn.SetOnClickListener(this);

        }

        /// <summary>
        /// Ids carry the no_top_card prefix; anything but the side button and the tag is a cell
        /// click.
        /// </summary>
        public void OnClick(View view)
        {
            switch (view.Id)
            {
                case Resource.Id.no_top_card_side_button:
                    _MListener.OnPostViewHolder_ActionBtnClick(ActionBtn);
                    break;
                case Resource.Id.no_top_card_tag:
                    _MListener.OnPostViewHolder_TagClick(TagTxt);
                    break;
                default:
                    _MListener.OnPostViewHolder_CellClick(TitleTextView);
                    break;
            }
        }

        /// <summary>
        /// Loads the header image first, with preload as fallback, then binds like
        /// TopImage_PostViewHolder without a summary.
        /// </summary>
        public void Init(PostListItem post, Android.Content.Res.AssetManager assets, int position)
        {

            Image.InitCustomImageView(post.HeaderImage, Resource.Drawable.preload);

            if (post.Tags?.Count > 0)
            {
                var tag = post.Tags.Where(x => (!string.IsNullOrWhiteSpace(x.Label))).OrderBy(x => x.Label).FirstOrDefault() ?? new PostSubData();
                TagTxt.InitPostCell_TagTextView(assets, tag);
            }
            else
            {
                TagTxt.Visibility = ViewStates.Invisible;
            }
           DateTextView.InitPostCell_DateTime(post.PublicDate, assets);    
           TitleTextView.InitPostCell_Title(post.Title, assets);          
            // Needed because the title helper call above gets no Id, and the cell-click listener
            // reads the Id from this Tag.
            TitleTextView.Tag = post.Id;
            ActionBtn.Tag = position;
            if (Settings.PostShareState == ePostShare.Disabled)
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
