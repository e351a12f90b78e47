/*
 * UrlDatas is what the platform returns when it identifies a link: the item's id and type, its
 * label, and the global topics that hold it. UrlToIdentify is the request side.
 */
using System.Collections.Generic;

namespace KBSuite.ApiMobileDTO
{
    public class UrlDatas
    {
        public int? Id { get; set; }
        public eUrlType Type { get; set; }
        /// <summary>
        /// The global topics that hold the item; GetChangePlatformDialog picks one of them to
        /// switch to.
        /// </summary>
        public List<GlobalTopicResume> GlobalTopics { get; set; }
        public string Label { get; set; }
        /// <summary>
        /// Set by Utility from a push notification's postNotificationId extra.
        /// </summary>
        public int? PostNotificationId { get; set; }
        public int? NewsletterSendingId { get; set; }
        public string SearchText { get; set; }
        public string Hashtag { get; set; }
    }

    public class UrlToIdentify
    {
        public string Url { get; set; }
        public int? UserId { get; set; }
    }
}
