/*
 * Carries the home thematics for a recycler row; the constructor starts the list empty, not null.
 */
using System.Collections.Generic;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;

namespace DrateTix.Droid2.Fragments
{
    public class HomePagConfigRecyclerObject : RecyclerObject
    {
        public List<HomeThematic> Thematics { get; set; }

        public HomePagConfigRecyclerObject()
        {
            this.Thematics = new List<HomeThematic>();
        }
    }
}
