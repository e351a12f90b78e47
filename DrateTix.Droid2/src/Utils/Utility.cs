using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Util;
using AndroidX.Core.App;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.DataAccess;
using DrateTix.Droid2.Helpers;
using DrateTix.ViewModels;
using KBSuite.ApiMobileDTO;

namespace DrateTix.Droid2.Utils
{
    /// <summary>
    /// App-wide helpers: launch intents, language, platform theme and switch, picked files.
    /// </summary>
    public static class Utility
    {
        #region Launch intents
        /// <summary>
        /// Turns the launch intent into the AppState that the home page applies: a web link, a
        /// shared text or url, shared files, or the extras of a widget row or a push notification.
        /// A plain launcher intent leaves the AppState as it is.
        /// </summary>
        public static async Task AppLinksManage(Intent intent, Activity activity)
        {
            try
            {
                if (intent.Action == Intent.ActionView && intent.Data != null)
                {
                    var urlDatas = await Api.GetClient<ApiClientMain>().IdentifyUrl(intent.Data.ToString(), Settings.UserId);
                    AppState.SetAppState(null, urlDatas);
                }
                else if (intent.Action == Intent.ActionSend && !string.IsNullOrWhiteSpace(intent.GetStringExtra(Intent.ExtraText)))
                {
                    string text = intent.GetStringExtra(Intent.ExtraText);
                    var url = Regex.Match(text, @"https?://\S+");
                    AppState.SetGrabItAppState(await Api.GetClient<ApiClientPost>().GrabPost(url.Success ? url.Value : text));
                }
                else if (intent.Action == Intent.ActionSend || intent.Action == Intent.ActionSendMultiple)
                {
                    AppState.SetShareFileAppState(GetPostSuggestAttachmentFromIntent(intent, activity));
                }
                else if (GetIntExtra(intent, "subscriptionId") is int subscriptionId)
                {
                    AppState.SetSubscriptionAppState(subscriptionId);
                }
                else if (GetIntExtra(intent, "postNotificationId") is int postNotificationId)
                {
                    var urlDatas = new UrlDatas { Id = GetIntExtra(intent, "postId"), Type = eUrlType.SubscribedNotification, PostNotificationId = postNotificationId };
                    // Online, the post's notification link also gives its title and global topics,
                    // so a post of another platform asks to switch first.
                    if (ConnectivityTest.CheckConnection())
                        urlDatas = await Api.GetClient<ApiClientMain>().IdentifyUrl(Settings.KBPlatformUrl + "/article-de-notification/" + urlDatas.Id + "/" + postNotificationId, Settings.UserId);
                    AppState.SetAppState(postNotificationId, urlDatas);
                }
                else if (GetIntExtra(intent, "postId") is int postId)
                {
                    AppState.SetAppState(null, new UrlDatas { Id = postId, Type = eUrlType.Post });
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("Utility", "AppLinksManage", ex);
            }
        }

        // Push extras are strings, the widget's row id is an int: both are read.
        private static int? GetIntExtra(Intent intent, string name)
        {
            if (!intent.HasExtra(name)) return null;
            return int.TryParse(intent.GetStringExtra(name), out int value) ? value : intent.GetIntExtra(name, 0);
        }
        #endregion

        #region Language
        /// <summary>
        /// Keeps Settings.LanguageId/LanguageCode on a language the platform offers: the stored
        /// one, else the phone's, else the first.
        /// </summary>
        public static async Task ChangeSettingsLanguageAvailabilityAsync()
        {
            try
            {
                var languages = await Api.GetClient<ApiClientMain>().GetLanguages();
                var language = languages?.FirstOrDefault(x => x.Code == Settings.LanguageCode)
                    ?? languages?.FirstOrDefault(x => x.Code == CultureInfo.InstalledUICulture.TwoLetterISOLanguageName)
                    ?? languages?.FirstOrDefault();

                if (language != null)
                {
                    Settings.LanguageId = language.Id;
                    Settings.LanguageCode = language.Code;
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("Utility", "ChangeSettingsLanguageAvailabilityAsync", ex);
            }
        }

        /// <summary>
        /// Applies Settings.LanguageCode to the texts and to the threads' culture.
        /// </summary>
        public static void SetAppSettingsLanguage()
        {
            try
            {
                var culture = new CultureInfo(Settings.LanguageCode);
                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
                Texts.Culture = culture;
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("Utility", "SetAppSettingsLanguage", ex);
            }
        }

        public static void ChangeLanguage(int languageId, string languageCode)
        {
            Settings.LanguageId = languageId;
            Settings.LanguageCode = languageCode;
            SetAppSettingsLanguage();
            // The cache keeps no post's language: it is dropped, as at sign-out.
            Task.Run(() => Api.GetClient<ApiClientMain>().ClearDBSqlite()).Wait();
        }
        #endregion

        #region Platform
        /// <summary>
        /// Stores the platform's infos, theme and the user's right to suggest posts.
        /// </summary>
        public static async Task InitPlatformInfos()
        {
            await new MainViewModel().GetAndSetWebsitePlatformInfos(Settings.UserId, true);
            await SetThemeAsync();
            await CheckSetUserCanSuggestPost();
        }

        public static async Task<bool> CheckPlatformAccessibility()
        {
            var websiteInfos = await Api.GetClient<ApiClientMain>().GetKBPlatformInfos(null, null);
            return websiteInfos != null && websiteInfos.IsMobileAppActive;
        }

        /// <summary>
        /// Stores the platform's colour and its logos, downloaded to local files. Without a theme
        /// given, it is asked from the platform.
        /// </summary>
        public static async Task SetThemeAsync(ThemeInfos theme = null)
        {
            try
            {
                if (theme == null)
                    theme = await Api.GetClient<ApiClientMain>().GetThemeInfos(Settings.UserId, Settings.GlobalTopicId);

                if (theme != null)
                {
                    if (!string.IsNullOrWhiteSpace(theme.MainColor))
                        Settings.MainAndroidColor = theme.MainColor;
                    Settings.ColorLogoUrl = await DownloadLogoAsync(theme.ColorLogoUrl, "logo_color.png");
                    Settings.WhiteLogoUrl = await DownloadLogoAsync(theme.WhiteLogoUrl, "logo_white.png");
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("Utility", "SetThemeAsync", ex);
            }
        }

        // The bundled logo's file name is kept when the platform has no logo or it cannot be loaded.
        private static async Task<string> DownloadLogoAsync(string url, string fileName)
        {
            if (string.IsNullOrWhiteSpace(url)) return fileName;
            try
            {
                string filePath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), fileName);
                using (var client = new HttpClient())
                {
                    var logoUri = new Uri(new Uri(Settings.KBPlatformUrl), url);
                    File.WriteAllBytes(filePath, await client.GetByteArrayAsync(IPFiltering.CheckURL(logoUri.ToString())));
                }
                return filePath;
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("Utility", "DownloadLogoAsync", ex);
                return fileName;
            }
        }

        public static void OpenSSOUrl(Activity activity)
        {
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(Settings.SSOUrl));
            activity.StartActivity(intent);
        }

        public static void SetNotificationForJustLoggedUser(Activity activity)
        {
            Settings.NotificationsActivated = NotificationManagerCompat.From(activity).AreNotificationsEnabled();
            Settings.NotificationsAndroidSupport = FirebaseIIDService.IsPlayServicesAvailable(activity);

            if (Settings.NotificationsActivated && Settings.NotificationsAndroidSupport)
                new FirebaseIIDService().OnTokenRefresh();
        }

        public static async Task CheckSetUserCanSuggestPost()
        {
            try
            {
                var user = await Api.GetClient<ApiClientUser>().GetUser(Settings.UserId.Value);
                Settings.UserCanSuggest = user.CanSuggestPost;
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("Utility", "CheckSetUserCanSuggestPost", ex);
            }
        }

        /// <summary>
        /// Asks to switch to the platform (global topic) that holds the item. Switching keeps the
        /// AppState, so the link or notification is handled again after the restart; for a
        /// subscription, its notifications are opened then.
        /// </summary>
        public static Dialog GetChangePlatformDialog(List<GlobalTopicResume> globalTopics, string label, bool isPost, MainActivity mainActivity, Context context, int? subscriptionId = null)
        {
            var globalTopic = globalTopics.FirstOrDefault(x => x.IsDefault) ?? globalTopics.First();

            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetMessage(string.Format(isPost ? Texts.ThePostXIsNotAvailableOnTheCurrentPlatformMessage : Texts.XIsNotAvailableOnTheCurrentPlatformMessage, label));
            builder.SetPositiveButton(string.Format(Texts.SwitchToX, globalTopic.Label), async (senderAlert, args) =>
            {
                if (subscriptionId != null)
                    AppState.SetSubscriptionAppState(subscriptionId.Value);
                await ChangePlatform(globalTopic.Id, true, context, mainActivity);
            });
            builder.SetNegativeButton(Texts.StayOnCurrentGlobalTopic, (senderAlert, args) =>
            {
                AppState.ResetAppState();
            });

            return builder.Create();
        }

        /// <summary>
        /// Connects the user to the global topic, reloads the platform's infos and theme, and
        /// restarts the app from its launch screen when asked. Runs off the UI thread too.
        /// </summary>
        public static async Task ChangePlatform(int? globalTopicId, bool restartApplication, Context context, MainActivity mainActivity)
        {
            try
            {
                Settings.GlobalTopicId = globalTopicId;
                await Api.GetClient<ApiClientUser>().ConnectUser(Settings.UserId.Value, true, globalTopicId);
                // The cache keeps no post's platform: it is dropped, as at sign-out.
                await Api.GetClient<ApiClientMain>().ClearDBSqlite();
                await InitPlatformInfos();

                if (restartApplication)
                {
                    Intent intent = new Intent(context, typeof(ApplicationLaunchActivity));
                    intent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                    mainActivity.RunOnUiThread(() => mainActivity.StartActivity(intent));
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("Utility", "ChangePlatform", ex);
            }
        }
        #endregion

        #region Files
        /// <summary>
        /// The files of a pick or a share: several in ClipData, or one in Data.
        /// </summary>
        public static List<PostSuggestAttachment> GetPostSuggestAttachmentFromIntent(Intent data, Context context)
        {
            var attachments = new List<PostSuggestAttachment>();

            if (data.ClipData != null)
            {
                for (int i = 0; i < data.ClipData.ItemCount; i++)
                    attachments.Add(GetPostSuggestAttachmentFromUri(data.ClipData.GetItemAt(i).Uri, context));
            }
            else if (data.Data != null)
            {
                attachments.Add(GetPostSuggestAttachmentFromUri(data.Data, context));
            }

            return attachments;
        }

        public static PostSuggestAttachment GetPostSuggestAttachmentFromUri(Android.Net.Uri uri, Context context)
        {
            using (var stream = context.ContentResolver.OpenInputStream(uri))
            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return new PostSuggestAttachment
                {
                    FileName = GetFileNameFromUri(uri, context),
                    Content = memoryStream.ToArray(),
                    MimeType = context.ContentResolver.GetType(uri)
                };
            }
        }

        public static string GetFileNameFromUri(Android.Net.Uri uri, Context context)
        {
            return uri.LastPathSegment;
        }
        #endregion

        public static int ConvertPtToPx(int pt)
        {
            return (int)TypedValue.ApplyDimension(ComplexUnitType.Pt, pt, Application.Context.Resources.DisplayMetrics);
        }
    }
}
