/*
 * Static extension helpers that map posts, tags, links and subscriptions between the cache records
 * and the mobile API objects, in both directions. Building a cache post also downloads its header
 * image and stores the body as UTF-8 text, which is the one network call here and the reason that
 * conversion is asynchronous. The download goes through GetStreamAsync into memory, and
 * GetStreamInStringAsync decodes it.
 */
using System.Net;
using System.IO;
using Newtonsoft.Json;
using System.Text;
using System.Threading.Tasks;
using DrateTix.DataAccess.Cache.Models;
using System.Web;
using KBSuite.ApiMobileDTO;
using System;

namespace DrateTix.DataAccess.Cache
{
    public static class Utils
    {
        /// <summary>
        /// Formats the date with the parameterless ToString, so the text follows the current
        /// culture, then doubles every single quote so it can sit inside a single-quoted SQL
        /// literal; for example, it's becomes it''s.
        /// </summary>
        public static string FormatStringForDB(this DateTime date)
        {
            return date.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Returns an empty string when GetStreamAsync yields null, that is, for a null or empty
        /// URL or any failed download; otherwise it decodes the whole buffered body as UTF-8.
        /// </summary>
        public static async Task<string> GetStreamInStringAsync(string url)
        {
            string text = "";
            Stream result = await GetStreamAsync(url);

            if (result != null)
            {
                // Sizing the array from Length works because GetStreamAsync hands back a
                // MemoryStream whose length is known; the length is cast to int.
                byte[] bytes = new byte[result.Length];
                // Rewinding makes the read start at the first byte whatever position the stream
                // was left at.
                result.Position = 0;
                result.Read(bytes, 0, (int)result.Length);
                text = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            }

            return text;
        }

        /// <summary>
        /// Copies the whole response body into a MemoryStream so the data stays usable after the
        /// response is disposed. Returns null when the URL is null or empty, or when anything in
        /// the request or copy throws.
        /// </summary>
        private static async Task<Stream> GetStreamAsync(string url)
        {
            MemoryStream responseStream = null;

            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    using HttpWebResponse response = (HttpWebResponse)await WebRequest.Create(url).GetResponseAsync();
                    Stream stream = response.GetResponseStream();

                    // The body is copied in 256-byte chunks until Read returns 0, the end of the
                    // stream; each write uses byteRead so a short final chunk adds no stale bytes.
                    byte[] byteBuffer = new byte[256];

                    responseStream = new MemoryStream();

                    int byteRead = stream.Read(byteBuffer, 0, 256);

                    while (byteRead > 0)
                    {
                        responseStream.Write(byteBuffer, 0, byteRead);
                        byteRead = stream.Read(byteBuffer, 0, 256);
                    }
                    // Rewound so the caller reads from the start rather than from the end left by
                    // the copy.
                    responseStream.Position = 0;

                    stream.Dispose();
                }
                catch (Exception ex)
                {
                    ex.ToString();
                    // A download cut short caches no image rather than a truncated one.
                    responseStream = null;
                }
            }

            return responseStream;
        }

        /// <summary>
        /// The cache keeps only the raw header text, so it fills both HeaderText and RawHeaderText.
        /// BookmarkDate, NotificationDate, IsNotification, IsHome and the stored image text are not
        /// carried back into the Post.
        /// </summary>
        public static Post ConvertToPost(this CachePost cachePost)
        {
            return new Post()
            {
                Datas = new PostDatas()
                {
                    Id = cachePost.PostId,
                    Code = cachePost.Code,
                    HeaderImage = cachePost.HeaderImage,
                    HeaderText = cachePost.HeaderText,
                    OnTop = cachePost.OnTop,
                    PublicDate = cachePost.PublicDate,
                    Text = cachePost.Text,
                    Title = cachePost.Title,
                    VersionDate = cachePost.VersionDate,
                    ReleaseDate = cachePost.ReleaseDate,
                    RawHeaderText = cachePost.HeaderText
                },
                IsBookmarked = cachePost.IsBookmarked,
                Url = cachePost.Url
            };
        }

        /// <summary>
        /// PublicDate also serves as SortDate, and the one stored header text fills both the
        /// summary and its raw form.
        /// </summary>
        public static PostListItem ConvertToPostListItem(this CachePost cachePost)
        {
            return new PostListItem()
            {
                Id = cachePost.PostId,
                Code = cachePost.Code,
                HeaderImage = cachePost.HeaderImage,
                HeaderTextOrSummary = cachePost.HeaderText,
                RawHeaderTextOrSummary = cachePost.HeaderText,
                OnTop = cachePost.OnTop,
                PublicDate = cachePost.PublicDate,
                SortDate = cachePost.PublicDate,
                Title = cachePost.Title,
                VersionDate = cachePost.VersionDate,
                IsBookmarked = cachePost.IsBookmarked,
                Url = cachePost.Url

            };
        }

        public static PostLink ConvertToPostLink(this CachePostLink cachePostLink)
        {
            return new PostLink()
            {
                Label = cachePostLink.Label,
                Url = cachePostLink.Url
            };
        }

        public static PostTag ConvertToPostTag(this CachePostTag cachePostTag)
        {
            return new PostTag()
            {
                CategoryId = cachePostTag.CategoryId,
                CategoryLabel = cachePostTag.CategoryLabel,
                Id = cachePostTag.TagId,
                IsMain = cachePostTag.IsMain,
                Label = cachePostTag.Label

            };
        }

        /// <summary>
        /// Reduces a cached tag to a PostSubData holding just its tag id and label.
        /// </summary>
        public static PostSubData ConvertToPostListItemSubData(this CachePostTag cachePostTag)
        {
            return new PostSubData()
            {
                Id = cachePostTag.TagId,
                Label = cachePostTag.Label

            };
        }

        public static PostSubData ConvertToPostSubData(this CachePostSubscription cachePostSubscription)
        {
            return new PostSubData()
            {
                Id = cachePostSubscription.Id,
                Label = cachePostSubscription.Label
            };
        }

        /// <summary>
        /// Awaits the header image download before building the record, so HeaderImageStream holds
        /// the body as text, or an empty string if the download failed. It stores RawHeaderText,
        /// not HeaderText, and the bookmark, notification and home flags come from the caller, not
        /// from the post.
        /// </summary>
        public static async Task<CachePost> ConvertToPostCache(this Post post, bool isBookmarked, bool isNotification, bool isHome)
        {
            return new CachePost()
            {
                HeaderImage = post.Datas.HeaderImage,
                HeaderImageStream = await GetStreamInStringAsync(post.Datas.HeaderImage),
                PostId = post.Datas.Id,
                Code = post.Datas.Code,
                HeaderText = post.Datas.RawHeaderText,
                IsBookmarked = isBookmarked,
                IsNotification = isNotification,
                IsHome = isHome,
                OnTop = post.Datas.OnTop,
                PublicDate = post.Datas.PublicDate,
                Text = post.Datas.Text,
                Title = post.Datas.Title,
                Url = post.Url,
                VersionDate = post.Datas.VersionDate,
                ReleaseDate = post.Datas.ReleaseDate,
                BookmarkDate = post.Datas.BookmarkDate,
                NotificationDate = post.Datas.NotificationDate
            };
        }

        public static CachePostTag ConvertToCachePostTag(
            this PostTag postTag)
        {
            return new CachePostTag()
            {
                CategoryId = postTag.CategoryId,
                CategoryLabel = postTag.CategoryLabel,
                TagId = postTag.Id,
                IsMain = postTag.IsMain,
                Label = postTag.Label
            };
        }

        /// <summary>
        /// The caller decides whether the link is stored as a source link; Post carries no such
        /// flag.
        /// </summary>
        public static CachePostLink ConvertToCachePostLink(
            this PostLink postLink, bool isSource)
        {
            return new CachePostLink()
            {
                IsSource = isSource,
                Label = postLink.Label,
                Url = postLink.Url
            };
        }

        /// <summary>
        /// Only the label is copied. Id keeps whatever default CachePostSubscription gives it.
        /// </summary>
        public static CachePostSubscription ConvertToCachePostSubscription(
            this PostSubData subscription)
        {
            return new CachePostSubscription()
            {
                Label = subscription.Label
            };
        }
    }
}
