namespace DrateTix.Core.Utils
{
    using System.Collections.Generic;

    using DrateTix.Core.Helpers;  
    using KBSuite.ApiMobileDTO;
    using System.Linq;

    /// <summary>
    /// Global static launch state shared by the whole app; each setter overwrites whatever state a
    /// previous trigger set.
    /// </summary>
    public static class AppState
    {
        #region AppState management
        /// <summary>
        /// the aplication state
        /// </summary>
        /// <value>an enum</value>
        public static eApplicationState eAppState { get; set; }

        /// <summary>
        /// URL datas
        /// </summary>
        /// <value>An UrlDatas object</value>
        public static UrlDatas UrlDatas { get; set; }

        /// <summary>
        /// Application parameters
        /// </summary>
        /// <value>the notifcation menu post identifier</value>
        public static int? NotificationPostId { get; set; }
        
        /// <summary>
        /// Post grab item
        /// </summary>
        /// <value>PostGrab object</value>
        public static PostGrab AppPostGrab { get; set; }

        /// <summary>
        /// Post Suggest Attachement
        /// </summary>
        /// <value>List of attachments object</value>
        public static List<PostSuggestAttachment> PostSuggestAttachmentList { get; set; }

        /// <summary>
        /// Indicates if its necessary to reload de homepage
        /// </summary>
        /// <value>A bool True if there is a sopme modification on specific pages</value>
        public static bool HomePageNeedToReload { get; set; }

        public static bool NotNeedToLoadMenu { get; set; }

        /// <summary>
        /// Set the declenching action
        /// </summary>
        /// <param name="notificationId">the notification post identifier</param>
        /// <param name="urlDatas">an UrlDatas object</param>
        /// <returns></returns>
        public static void SetAppState(int? notificationId = null, UrlDatas urlDatas = null)
        {
            // Both values are stored even when they do not decide the state, so a previous
            // notification id or link is cleared.
            NotificationPostId = notificationId;
            UrlDatas = urlDatas;

            if (notificationId != null)
            {
                eAppState = eApplicationState.Notification;
            }
            else if (urlDatas != null && urlDatas.Type != eUrlType.Undefined)
            {
                eAppState = eApplicationState.UniversalLink;
            }
            else
            {
                eAppState = eApplicationState.Normal;
            }
        }

        /// <summary>
        /// Set the garb it declenching action
        /// </summary>
        /// <param name="post">a PostGrab object</param>
        /// <returns></returns>
        public static void SetGrabItAppState(PostGrab post)
        {
            eAppState = eApplicationState.GarbIt;
            AppPostGrab = post;
            // Link data is cleared so an earlier universal link is not handled again;
            // NotificationPostId is left untouched.
            UrlDatas = null;
        }

        /// <summary>
        /// Set the share file declenching action
        /// </summary>
        /// <param name="attachments">a list of PostSuggestAttachment</param>
        /// <returns></returns>
        public static void SetShareFileAppState(List<PostSuggestAttachment> attachments)
        {
            PostSuggestAttachmentList = attachments;
         
            eAppState = eApplicationState.ShareFile;

            UrlDatas = null;
        }

        /// <summary>
        /// Set the subscription declenching action
        /// </summary>
        /// <param name="subscriptionId">a int</param>
        /// <returns></returns>
        public static void SetSubscriptionAppState(int subscriptionId)
        {
            eAppState = eApplicationState.Subscription;
            // The subscription id is carried in a new UrlDatas whose Id is the only field set.
            UrlDatas = new UrlDatas { Id = subscriptionId };
        }

        /// <summary>
        /// Reset the declenching actions
        /// </summary>
        /// <returns></returns>
        public static void ResetAppState()
        {
            UrlDatas = null;
            NotificationPostId = null;
            eAppState = eApplicationState.Normal;
            // Collections are reset to empty instances, not null, so readers after a reset see
            // empty values.
            AppPostGrab = new PostGrab();
            PostSuggestAttachmentList = new List<PostSuggestAttachment> ();
            HomePageNeedToReload = false;
        }
        /// <summary>
        /// determine if it's necesary or not to change the platform 
        /// </summary>
        /// <returns></returns>
        public static bool MustChangePlatform()
        {
            // Needs UrlDatas to be non-null or this throws; it returns true only when the link has
            // topics and either no topic is selected and none is default, or the selected topic is
            // not among them.
            if(UrlDatas.GlobalTopics?.Count > 0 && Settings.GlobalTopicId == null && !UrlDatas.GlobalTopics.Any(x=>x.IsDefault) ||
                UrlDatas.GlobalTopics?.Count > 0 && Settings.GlobalTopicId != null && !UrlDatas.GlobalTopics.Any(x=>x.Id == Settings.GlobalTopicId.Value))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
