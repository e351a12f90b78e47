using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Droid2.Utils;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// Row holding the magazine / text-only choice; the checked button mirrors
    /// Settings.HomePageTextOnly.
    /// </summary>
    public class HomePageConfigDisplayModeViewHolder : RecyclerView.ViewHolder
    {

        #region Constructor
        public RadioGroup DisplayModeRadioGroup;
        public RadioButton MagazineBtn;
        public RadioButton TextOnlyBtn;

        public HomePageConfigDisplayModeViewHolder(View itemView) : base(itemView)
        {
            DisplayModeRadioGroup = itemView.FindViewById<RadioGroup>(Resource.Id.displayModeRadioGroup);
            MagazineBtn = itemView.FindViewById<RadioButton>(Resource.Id.magazineDisplayRadioBtn);
            TextOnlyBtn = itemView.FindViewById<RadioButton>(Resource.Id.textOnlyDisplayRadioBtn);
            // Attached once per holder, so a re-bound row keeps a single pair of handlers. Only
            // the button that becomes checked writes the setting, so the uncheck event fired on
            // the other button during a switch changes nothing.
            MagazineBtn.CheckedChange += (sender, e) =>
            {
                if (MagazineBtn.Checked)
                    Settings.HomePageTextOnly = false;
            };
            TextOnlyBtn.CheckedChange += (sender, e) =>
            {
                if (TextOnlyBtn.Checked)
                    Settings.HomePageTextOnly = true;
            };
        }

        #endregion

        #region render

        public void Init(AssetManager assets)
        {
            MagazineBtn.Text = Texts.Magazine;
            MagazineBtn.TextSize = 15;
            MagazineBtn.SetTextColor(Colors.Black);
            MagazineBtn.Typeface = Fonts.MediumTextStyle(assets);
            MagazineBtn.ButtonDrawable.SetColorFilter(new PorterDuffColorFilter(Colors.Black, PorterDuff.Mode.SrcAtop));

            TextOnlyBtn.Text = Texts.TextOnly;
            TextOnlyBtn.TextSize = 15;
            TextOnlyBtn.SetTextColor(Colors.Black);
            TextOnlyBtn.Typeface = Fonts.MediumTextStyle(assets);
            TextOnlyBtn.ButtonDrawable.SetColorFilter(new PorterDuffColorFilter(Colors.Black, PorterDuff.Mode.SrcAtop));

            // Runs after the handlers are attached, so the initial check also writes the stored
            // value back, unchanged.
            this.DisplayModeRadioGroup.Check(Settings.HomePageTextOnly ? TextOnlyBtn.Id : MagazineBtn.Id);
        }
        #endregion


    }
}
