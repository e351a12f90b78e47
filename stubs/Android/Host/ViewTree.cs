// Walks a view tree (the stand-in's own helper; not an Android API).
using System.Collections.Generic;
using System.Linq;
using Android.Views;

namespace Android.Host
{
    public static class ViewTree
    {
        /// <summary>The view and all its descendants, depth first.</summary>
        public static IEnumerable<View> All(View root)
        {
            if (root == null) yield break;
            yield return root;
            foreach (var child in root.Children.ToList())
                foreach (var v in All(child)) yield return v;
        }

        public static View Focused(View root) => All(root).FirstOrDefault(v => v.IsFocused);
    }
}
