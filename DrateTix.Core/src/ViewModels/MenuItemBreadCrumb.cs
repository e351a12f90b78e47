using KBSuite.ApiMobileDTO;

using System.Collections.Generic;

namespace DrateTix.Core.ViewModels
{
    //Methods for menu item management

    /// <summary>
    /// Classe MenuItemBreadCrumb
    /// </summary>
    public static class MenuItemBreadCrumb
    {

        #region Metodos Publicos

        /// <summary>
        /// Create the bread crumb string
        /// </summary>
        /// <param name="parentsList">The parents label list.</param>
        /// <returns></returns>
        public static string CreateMenuItemBreadCrumb (this List<MenuItem> parentsList)
        {
            var result = "";

            // A null or empty list returns an empty string.
            if (parentsList?.Count > 0)
            {
                // The list is walked from last to first, so the last element comes first in the
                // string; for [Child, Parent, Root] the result is "Root \ Parent \ Child".
                for (var i = parentsList.Count - 1; i >= 0; i--)
                {
                    result += parentsList[i].Label;
                    // The separator goes only between labels, never after the one at index 0.
                    if (i != 0)
                    {
                        result += " \\ ";
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
