/*
 * Data objects for languages, global topics and subscriptions, as returned by the platform.
 */
namespace KBSuite.ApiMobileDTO
{
    public class Language
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Label { get; set; }
    }

    public class GlobalTopicResume
    {
        /// <summary>
        /// Nullable, and passed as it is to ChangePlatform, which stores it in
        /// Settings.GlobalTopicId.
        /// </summary>
        public int? Id { get; set; }
        public string Label { get; set; }
        /// <summary>
        /// GetChangePlatformDialog offers the switch to the default global topic, or to the first
        /// one in the list when none is marked default.
        /// </summary>
        public bool IsDefault { get; set; }
    }

    public class SubscriptionResume
    {
        public int Id { get; set; }
        public bool IsActive { get; set; }
        public string Label { get; set; }
        public eSubscriptionType Type { get; set; }
        public int? GlobalTopicId { get; set; }
        public string GlobalTopicLabel { get; set; }
        public bool GlobalTopicIsDefaultForUser { get; set; }
    }
}
