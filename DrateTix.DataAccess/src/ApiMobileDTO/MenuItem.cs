/*
 * Data objects for the app menu. A MenuItem is one entry; MenuLevel places an entry between its
 * child and parent entries; HomeThematic links a label to an optional tag category and tag.
 */
using System.Collections.Generic;

namespace KBSuite.ApiMobileDTO
{
    public class MenuItem
    {
        public int Id { get; set; }
        public string Label { get; set; }
        public eMenuItemType Type { get; set; }
        public string HierarchicalId { get; set; }
        public bool HasChildren { get; set; }
        public bool IsClickable { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// Null when the entry has no home thematic or no subscription for the user;
        /// UserSubscriptionIsActive matters only when UserSubscriptionId is set.
        /// </summary>
        public int? UserHomeThematicId { get; set; }
        public int? UserSubscriptionId { get; set; }
        public bool UserSubscriptionIsActive { get; set; }
    }

    public class MenuLevel
    {
        public MenuItem Item { get; set; }
        public List<MenuItem> Children { get; set; }
        public List<MenuItem> Parents { get; set; }
    }

    public class HomeThematic
    {
        public int Id { get; set; }
        public string Label { get; set; }
        public int? TagCategoryId { get; set; }
        public int? TagId { get; set; }
    }
}
