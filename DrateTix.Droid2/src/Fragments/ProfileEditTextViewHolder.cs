/*
 * Holder for a profile row with a label and an editable text field. It only finds the two views;
 * the binding code fills them and reads them.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace DrateTix.Droid2.Fragments
{
    public class ProfileEditTextViewHolder : RecyclerView.ViewHolder
    {
        public TextView Lable;
        public EditText EditTxt;

        public ProfileEditTextViewHolder(View itemView) : base(itemView)
        {
            Lable = itemView.FindViewById<TextView>(Resource.Id.lable);
            EditTxt = itemView.FindViewById<EditText>(Resource.Id.edittext);
        }
    }
}
