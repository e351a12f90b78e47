// Stand-in of the company platform's mobile API: the 59 methods of /api/mobile/, computed from the data file and the calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using KBSuite.ApiMobileDTO;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace PlatformServer
{
    public class MobileApi
    {
        public static readonly JsonSerializerSettings Json = new() { Converters = { new StringEnumConverter() } };
        static readonly string[] PostMethods = { "IdentifyUrl", "UpdateUser", "CreateUser", "SuggestPost", "AutoCompleteTags", "CheckUser", "IsPasswordValid" };
        const StringComparison Ci = StringComparison.OrdinalIgnoreCase;

        readonly Data d;
        readonly Dictionary<string, Func<Req, object>> methods;
        public readonly Dictionary<string, (string Type, byte[] Content)> Uploads = new(StringComparer.OrdinalIgnoreCase);
        string Base;

        public MobileApi(Data data)
        {
            d = data;
            foreach (var p in d.Posts.Where(p => p.Version == default))
                p.Version = p.Date;
            foreach (var top in d.Menu)
                foreach (var n in Flatten(new[] { top }))
                    n.Topic = top.Topic;
            foreach (var p in d.Posts.Where(p => p.Status == "Published").OrderBy(p => p.Date))
                Notify(p, p.Date);
            methods = new(StringComparer.OrdinalIgnoreCase)
            {
                // Platform
                ["GetKBPlatformInfos"] = r => Infos(r),
                ["GetThemeInfos"] = r => Absolute(d.Theme).ToObject<ThemeInfos>(),
                ["GetLanguages"] = r => d.Languages.Select(l => new Language { Id = l.Id, Code = l.Code, Label = l.Label }).ToList(),
                ["IdentifyUrl"] = r => Identify(r.Json<UrlToIdentify>()),
                ["IsMenuIconBars"] = r => TopicById(TopicOf(r))?.MenuIconBars == true,
                ["IsAppearanceMenuSetAsGeneralMenu"] = r => TopicById(TopicOf(r))?.AppearanceMenu == true,
                ["GetPrivacyPolicyLink"] = r => Abs(d.Languages.FirstOrDefault(l => l.Id == r.I("languageId"))?.PrivacyLink) ?? "",
                // Users
                ["CheckUser"] = r => d.Users.FirstOrDefault(u => !u.Deleted && u.Password == r.S("password") && (Eq(u.Login, r.S("login")) || Eq(u.Email, r.S("login"))))?.Id,
                ["ConnectUser"] = r => Connect(r, "Connect"),
                ["VerifyUser"] = r => Connect(r, "Verify") && !(U(r).PasswordChanged > r.D("mobileAppConnectionDate")),
                ["GetUser"] = r => U(r) is Account u ? new User { Id = u.Id, FirstName = u.FirstName, LastName = u.LastName, Email = u.Email, CanSuggestPost = u.CanSuggestPost, IsPostAdmin = u.IsPostAdmin, CanDeleteAccountFromMobile = u.CanDeleteAccountFromMobile } : null,
                ["DeleteUserAccount"] = r => DeleteAccount(U(r)),
                ["UpdateUser"] = r => UpdateUser(r.Json<UserUpdate>()),
                ["CreateUser"] = r => CreateUser(r.Json<UserCreate>()),
                ["IsEmailAlreadyUsed"] = r => Used(r.S("email")),
                ["IsPasswordValid"] = r => new PasswordResult { IsValid = Strong(r.S("password")), SecurityMessage = Strong(r.S("password")) ? "" : Txt(r.I("languageId"), "PasswordRule") },
                ["SendPasswordForgottenEmail"] = r => Used(r.S("email")) ? Log("PasswordMail", 0, null, null, r.S("email"), "") : Txt(r.I("languageId"), "UnknownEmail"),
                ["RefreshMobileToken"] = r => RefreshToken(r),
                ["DeleteMobileToken"] = r => Done(() => d.Tokens.RemoveAll(t => t.User == r.I("userId") && t.Id == r.S("tokenId"))),
                ["GetUnreadNotificationsCount"] = r => Notifs(r.I("userId"), TopicOf(r)).Where(n => !n.Read).Select(n => n.Post).Distinct().Count(),
                // Global topics
                ["GetCurrentTopicForUser"] = r => U(r) is Account u ? u.CurrentTopic ?? u.DefaultTopic : 0,
                ["DoesGlobalTopicExistOrIsStillAccessible"] = r => TopicById(r.I("globalTopicId")) != null && U(r)?.Topics.Contains(r.I("globalTopicId")) == true,
                ["LoadUserGlobalTopics"] = r => (U(r)?.Topics ?? new()).Select(TopicById).Where(t => t != null).Select(t => new GlobalTopicResume { Id = t.Id, Label = t.Label, IsDefault = t.Id == U(r).DefaultTopic }).ToList(),
                // Bookmarks
                ["CreateBookmark"] = r => CreateBookmark(r.I("userId"), r.I("postId")),
                ["DeleteBookmark"] = r => Done(() => d.Bookmarks.RemoveAll(b => b.User == r.I("userId") && b.Post == r.I("postId"))),
                ["GetBookmarksPosts"] = r => Paged(r, BookmarkedPosts(r).OrderByDescending(x => x.sort).ThenByDescending(x => x.p.Id), Txt(r.I("languageId"), "Bookmarks")),
                // Home thematics
                ["GetHomeThematics"] = r => d.Thematics.Where(h => h.User == r.I("userId") && h.Topic == TopicOf(r)).Select(h => new HomeThematic { Id = h.Id, Label = h.Tag is int t ? TagOf(t)?.Label : CatOf(h.Category ?? 0)?.Label, TagId = h.Tag, TagCategoryId = h.Category }).ToList(),
                ["CreateHomeTagThematic"] = r => CreateThematic(r.I("userId"), r.I("tagId"), false),
                ["CreateHomeTagCategoryThematic"] = r => CreateThematic(r.I("userId"), r.I("tagCategoryId"), true),
                ["DeleteHomeThematic"] = r => Done(() => d.Thematics.RemoveAll(h => h.Id == r.I("id"))),
                // Menu
                ["GetMenu"] = r => Menu(r),
                ["GetMenuLevel"] = r => Level(r),
                // Notifications
                ["SetAllNotificationsAsRead"] = r => MarkRead(Notifs(r.I("userId"), TopicOf(r))),
                ["SetPostNotificationsAsRead"] = r => MarkRead(d.Notifications.Where(n => n.User == r.I("userId") && n.Post == r.I("postId"))),
                // Posts
                ["GetPost"] = r => PostOf(r.I("postId")) is Article p && Visible(p, U(r)) ? Full(p, r.I("userId")) : null,
                ["GrabPost"] = r => Grab(r.S("url"), Base),
                ["GetPostStatusInfos"] = r => PostOf(r.I("postId")) is Article p && Visible(p, U(r)) ? p.Version : (DateTime?)null,
                ["SavePostReadStatistic"] = r => Log("Read", r.I("userId"), r.N("postId"), r.N("globalTopicId"), $"newsletter={r.S("newsletterSendingId")};notification={r.S("postNotificationId")};android={r.B("isAndroid")}", (Post)null),
                ["GetHomeMainPosts"] = r => Paged(r, ByDate(Home(r)), Txt(r.I("languageId"), "AllNews")),
                ["GetHomeSliderPosts"] = r => Paged(r, ByDate(Home(r).Where(p => p.OnTop)), Txt(r.I("languageId"), "OnTop")),
                ["GetTagCategoryPosts"] = r => CatOf(r.I("tagCategoryId")) is Category c ? CatPosts(r, c) : null,
                ["GetTagPosts"] = r => TagOf(r.I("tagId")) is TagData t ? TagPosts(r, t) : null,
                ["SearchPosts"] = r => Search(r),
                ["SuggestPost"] = r => Suggest(r.Json<PostSuggest>()),
                ["GetHashtagPosts"] = r => Paged(r, ByDate(U(r)?.Topics.SelectMany(t => Published(r, t)).Where(p => p.Hashtags.Contains(r.S("hashtag")?.TrimStart('#'), StringComparer.OrdinalIgnoreCase)) ?? new Article[0]), r.S("hashtag")?.TrimStart('#')),
                ["GetMenuElementPosts"] = r => MenuPosts(r),
                // Search
                ["GetSearchSuggestions"] = r => new SearchSuggestions
                {
                    UserLastSearches = LastSearches(r.I("userId"), r.N("count") ?? 10),
                    PopularSearches = d.Searches.GroupBy(s => s.Text.ToLowerInvariant()).OrderByDescending(g => g.Count()).ThenByDescending(g => d.Searches.LastIndexOf(g.Last())).Take(r.N("count") ?? 10).Select(g => g.Last().Text).ToList()
                },
                ["DeleteLastTextSearches"] = r => Done(() => d.Searches.Where(s => s.User == r.I("userId")).ToList().ForEach(s => s.Cleared = true)),
                // Subscriptions
                ["GetSubscriptions"] = r => d.Subscriptions.Where(s => s.User == r.I("userId")).OrderByDescending(s => s.Created).ThenByDescending(s => s.Id).Select(Resume).ToList(),
                ["CreateTagSubscription"] = r => CreateSub(r, "Tag"),
                ["CreateTagCategorySubscription"] = r => CreateSub(r, "TagCategory"),
                ["CreateCustomSubscription"] = r => CreateSub(r, "Search"),
                ["ActivateSubscription"] = r => Done(() => { if (SubOf(r) is Sub s) s.Active = true; }),
                ["DesactivateSubscription"] = r => Done(() => { if (SubOf(r) is Sub s) s.Active = false; }),
                ["DeleteSubscription"] = r => Done(() => { d.Subscriptions.Remove(SubOf(r)); d.Notifications.RemoveAll(n => n.Sub == r.I("subscriptionId")); }),
                ["GetSubscriptionsPosts"] = r => SubscriptionPosts(r),
                // Tags
                ["AutoCompleteTags"] = r => AutoComplete(r.Json<TagAutoCompleteSearch>()),
                ["GetCategories"] = r => d.Categories.Where(c => c.Topic == TopicOf(r)).Select(c => new TagCategory { Id = c.Id, Label = c.Label }).ToList(),
                ["GetTagsLevel"] = r => TagLevel(r),
            };
        }

        public bool Has(string method, bool post) => methods.ContainsKey(method) && PostMethods.Contains(method, StringComparer.OrdinalIgnoreCase) == post;

        public object Call(string method, Req r, string baseUrl)
        {
            // GrabPost reads a page (maybe one of this server's /Medias), so it runs outside the state lock.
            if (method.Equals("GrabPost", Ci))
                return Grab(r.S("url"), baseUrl);
            lock (d)
            {
                Base = baseUrl;
                return methods[method](r);
            }
        }

        // Lookups
        static DateTime Now { get { var n = DateTime.Now; return new DateTime(n.Year, n.Month, n.Day, n.Hour, n.Minute, n.Second); } }
        static bool Eq(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), Ci);
        static int Next(IEnumerable<int> ids) => ids.DefaultIfEmpty(0).Max() + 1;
        static IEnumerable<Node> Flatten(IEnumerable<Node> nodes) => nodes.SelectMany(n => Flatten(n.Children).Prepend(n));
        static string Raw(string html) => html == null ? null : Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", " ")), @"\s+", " ").Trim();
        Account U(int id) => d.Users.FirstOrDefault(u => u.Id == id && !u.Deleted);
        Account U(Req r) => U(r.I("userId"));
        Topic TopicById(int id) => d.Topics.FirstOrDefault(t => t.Id == id);
        int TopicOf(Req r) => r.N("globalTopicId") ?? (U(r) is Account u ? u.CurrentTopic ?? u.DefaultTopic : d.Topics[0].Id);
        int LangOf(Req r) => d.Languages.Any(l => l.Id == r.I("languageId")) ? r.I("languageId") : d.Languages[0].Id;
        TagData TagOf(int id) => d.Tags.FirstOrDefault(t => t.Id == id);
        Category CatOf(int id) => d.Categories.FirstOrDefault(c => c.Id == id);
        Article PostOf(int id) => d.Posts.FirstOrDefault(p => p.Id == id);
        Node NodeOf(int id) => Flatten(d.Menu).FirstOrDefault(n => n.Id == id && n.Tag == null && n.Category == null);
        int TopicOfTag(TagData t) => CatOf(t.Category)?.Topic ?? 0;
        List<int> TagTree(int id) => d.Tags.Where(t => t.Parent == id).SelectMany(t => TagTree(t.Id)).Prepend(id).ToList();
        bool InCategory(Article p, int cat) => p.Tags.Any(t => TagOf(t)?.Category == cat);
        string Abs(string url) => url != null && url.StartsWith("/") ? Base + url : url;
        string PostUrl(Article p) => $"{Base}/post/{p.Id}";
        bool Visible(Article p, Account u) => u != null && u.Topics.Contains(p.Topic) && (p.Status == "Published" || p.Author == u.Id);

        string Txt(int lang, string key)
        {
            var code = d.Languages.FirstOrDefault(l => l.Id == lang)?.Code ?? d.Languages[0].Code;
            return d.Texts.TryGetValue(code, out var t) && t.TryGetValue(key, out var s) ? s : key;
        }

        static object Done(Action change)
        {
            change();
            return null;
        }

        T Log<T>(string kind, int user, int? post, int? topic, string info, T result)
        {
            d.Stats.Add(new Stat { Kind = kind, User = user, Post = post, Topic = topic, Info = info, Date = Now });
            return result;
        }

        // Platform
        JObject Absolute(JObject o)
        {
            var c = (JObject)o?.DeepClone() ?? new JObject();
            foreach (var v in c.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String && ((string)v).StartsWith("/")).ToList())
                v.Value = Base + (string)v.Value;
            return c;
        }

        // With a user, GlobalTopicId is the topic asked for when the user may see it, else the user's current one.
        WebsiteInfos Infos(Req r)
        {
            var o = Absolute(d.Platform);
            if (U(r) is Account u)
                o["GlobalTopicId"] = r.N("globalTopicId") is int t && u.Topics.Contains(t) ? t : u.CurrentTopic ?? u.DefaultTopic;
            var w = o.ToObject<WebsiteInfos>();
            w.Theme = Absolute(d.Theme).ToObject<ThemeInfos>();
            return w;
        }

        UrlDatas Identify(UrlToIdentify b)
        {
            var res = new UrlDatas { Type = eUrlType.Undefined, GlobalTopics = new() };
            if (b == null || !Uri.TryCreate(b.Url, UriKind.Absolute, out var uri))
                return res;
            var seg = uri.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            var query = QueryHelpers.ParseQuery(uri.Query);
            int? N(int i) => seg.Length > i && Regex.Match(seg[i], @"^\d+") is { Success: true } m ? int.Parse(m.Value) : null;
            switch (seg.FirstOrDefault()?.ToLowerInvariant())
            {
                case null: break;
                case "post": case "article": res.Type = eUrlType.Post; res.Id = N(1); break;
                case "article-de-newsletter": case "post-from-newsletter": res.Type = eUrlType.Newsletter; res.Id = N(1); res.NewsletterSendingId = N(2); break;
                case "article-de-notification": res.Type = eUrlType.SubscribedNotification; res.Id = N(1); res.PostNotificationId = N(2); break;
                case "home": case "accueil": res.Type = eUrlType.MenuHome; res.Id = N(1); break;
                case "thematique": case "thematic": res.Type = eUrlType.MenuArchive; res.Id = N(1); break;
                case "search": case "recherche":
                    res.Type = eUrlType.Search;
                    res.SearchText = new[] { "q", "search", "text" }.Select(k => query.TryGetValue(k, out var v) ? v.ToString() : null).FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? seg.ElementAtOrDefault(1);
                    break;
                case "hashtag": res.Type = eUrlType.Hashtag; res.Hashtag = seg.ElementAtOrDefault(1)?.TrimStart('#'); break;
                default: res.Type = eUrlType.Unknown; break;
            }
            int? topic = null;
            if (res.Type is eUrlType.Post or eUrlType.Newsletter or eUrlType.SubscribedNotification && PostOf(res.Id ?? 0) is Article a)
            {
                res.Label = a.Title;
                topic = a.Topic;
            }
            else if (res.Type is eUrlType.MenuHome or eUrlType.MenuArchive && res.Id is int id && ItemOf(id, 0, null) is MenuItem mi)
            {
                res.Label = mi.Label;
                topic = NodeOf(id)?.Topic ?? (TagOf(id) is TagData t ? TopicOfTag(t) : CatOf(id)?.Topic);
            }
            // Only a topic that the given user may use is offered.
            if (topic is int tid && TopicById(tid) is Topic tp && b.UserId is int u && U(u) is Account user && user.Topics.Contains(tid))
                res.GlobalTopics.Add(new GlobalTopicResume { Id = tid, Label = tp.Label, IsDefault = user.DefaultTopic == tid });
            return res;
        }

        List<string> LastSearches(int user, int count) =>
            d.Searches.AsEnumerable().Reverse().Where(s => s.User == user && !s.Cleared).Select(s => s.Text).Distinct(StringComparer.OrdinalIgnoreCase).Take(count).ToList();

        // Users
        static bool Strong(string p) => p != null && p.Length >= 8 && p.Any(char.IsDigit) && p.Any(char.IsUpper) && p.Any(char.IsLower);
        bool Used(string email) => d.Users.Any(u => !u.Deleted && (Eq(u.Email, email) || Eq(u.Login, email)));

        bool Connect(Req r, string kind)
        {
            var u = U(r);
            if (u != null && kind == "Connect" && r.N("globalTopicId") is int t && u.Topics.Contains(t))
                u.CurrentTopic = t;
            return Log(kind, r.I("userId"), null, r.N("globalTopicId"), $"android={r.B("isAndroid")}", u != null);
        }

        bool DeleteAccount(Account u)
        {
            if (u == null || !u.CanDeleteAccountFromMobile)
                return false;
            u.Deleted = true;
            d.Tokens.RemoveAll(t => t.User == u.Id);
            return true;
        }

        // The account is the one whose Id the app read from GetUser and sends back.
        string UpdateUser(UserUpdate b)
        {
            var i = b?.UserInfos;
            var lang = b?.LanguageId ?? 0;
            var u = U(i?.Id ?? 0);
            if (u == null)
                return Txt(lang, "UnknownUser");
            if (b.Password != null)
            {
                if (b.Password.Old != u.Password)
                    return Txt(lang, "WrongOldPassword");
                if (!Strong(b.Password.New))
                    return Txt(lang, "PasswordRule");
                u.Password = b.Password.New;
                u.PasswordChanged = Now;
            }
            if (!string.IsNullOrWhiteSpace(i.Email) && !Eq(i.Email, u.Email))
            {
                if (Used(i.Email))
                    return Txt(lang, "EmailUsed");
                if (Eq(u.Login, u.Email))
                    u.Login = i.Email.Trim();
                u.Email = i.Email.Trim();
            }
            u.FirstName = i.FirstName ?? u.FirstName;
            u.LastName = i.LastName ?? u.LastName;
            return "";
        }

        UserCreateResult CreateUser(UserCreate b)
        {
            var lang = b?.LanguageId ?? 0;
            if (b == null || d.Platform?.Value<bool?>("CanCreateNewUser") != true)
                return new UserCreateResult { Message = Txt(lang, "SignUpClosed") };
            if (b.Email == null || !Regex.IsMatch(b.Email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                return new UserCreateResult { Message = Txt(lang, "InvalidEmail") };
            if (Used(b.Email))
                return new UserCreateResult { Message = Txt(lang, "EmailUsed") };
            if (!Strong(b.Password))
                return new UserCreateResult { Message = Txt(lang, "PasswordRule") };
            var topic = d.Topics[0].Id;
            var u = new Account { Id = Next(d.Users.Select(x => x.Id)), Login = b.Email.Trim(), Email = b.Email.Trim(), Password = b.Password, FirstName = b.FirstName, LastName = b.LastName, CanDeleteAccountFromMobile = true, DefaultTopic = topic, Topics = { topic } };
            d.Users.Add(u);
            return new UserCreateResult { Id = u.Id, Message = Txt(lang, "AccountCreated") };
        }

        object RefreshToken(Req r)
        {
            var token = r.S("tokenId");
            if (U(r) != null && !string.IsNullOrEmpty(token))
            {
                d.Tokens.RemoveAll(t => t.Id == token);
                d.Tokens.Add(new Token { User = r.I("userId"), Id = token, IsAndroid = r.B("isAndroid") });
            }
            return null;
        }

        // Bookmarks, thematics, subscriptions, notifications
        int CreateBookmark(int user, int post)
        {
            if (U(user) == null || PostOf(post) == null)
                return 0;
            var b = d.Bookmarks.FirstOrDefault(x => x.User == user && x.Post == post);
            if (b == null)
                d.Bookmarks.Add(b = new Bookmark { Id = Next(d.Bookmarks.Select(x => x.Id)), User = user, Post = post, Date = Now });
            return b.Id;
        }

        IEnumerable<(Article p, DateTime sort)> BookmarkedPosts(Req r) =>
            d.Bookmarks.Where(b => b.User == r.I("userId")).Select(b => (p: PostOf(b.Post), sort: b.Date)).Where(x => x.p != null && Visible(x.p, U(r)) && x.p.Topic == TopicOf(r));

        int CreateThematic(int user, int id, bool category)
        {
            int? topic = category ? CatOf(id)?.Topic : TagOf(id) is TagData t ? TopicOfTag(t) : null;
            if (U(user) == null || topic == null)
                return 0;
            var h = d.Thematics.FirstOrDefault(x => x.User == user && (category ? x.Category : x.Tag) == id);
            if (h == null)
                d.Thematics.Add(h = new Thematic { Id = Next(d.Thematics.Select(x => x.Id)), User = user, Topic = topic.Value, Tag = category ? null : id, Category = category ? id : null });
            return h.Id;
        }

        Sub SubOf(Req r) => d.Subscriptions.FirstOrDefault(s => s.Id == r.I("subscriptionId"));
        Sub FindSub(int user, string kind, int target) => d.Subscriptions.FirstOrDefault(s => s.User == user && s.Kind == kind && s.Target == target);

        int CreateSub(Req r, string kind)
        {
            int user = r.I("userId");
            int? target = null, topic = null;
            string search = null, label;
            if (U(user) == null)
                return 0;
            if (kind == "Tag")
            {
                if (TagOf(r.I("tagId")) is not TagData t)
                    return 0;
                (target, label, topic) = (t.Id, t.Label, TopicOfTag(t));
            }
            else if (kind == "TagCategory")
            {
                if (CatOf(r.I("tagCategoryId")) is not Category c)
                    return 0;
                (target, label, topic) = (c.Id, c.Label, c.Topic);
            }
            else
            {
                (search, label) = (r.S("search")?.Trim(), r.S("label")?.Trim());
                if (string.IsNullOrEmpty(search) || string.IsNullOrEmpty(label))
                    return 0;
            }
            var s = d.Subscriptions.FirstOrDefault(x => x.User == user && x.Kind == kind && x.Target == target && Eq(x.Search, search));
            if (s == null)
                d.Subscriptions.Add(s = new Sub { Id = Next(d.Subscriptions.Select(x => x.Id)), User = user, Kind = kind, Target = target, Search = search, Lang = r.I("languageId"), Topic = topic, Created = Now });
            s.Label = label;
            s.Active = true;
            return s.Id;
        }

        SubscriptionResume Resume(Sub s) => s == null ? null : new SubscriptionResume
        {
            Id = s.Id,
            IsActive = s.Active,
            Label = s.Label,
            Type = Enum.TryParse(s.Kind, out eSubscriptionType k) ? k : default,
            GlobalTopicId = s.Topic,
            GlobalTopicLabel = s.Topic is int t ? TopicById(t)?.Label : null,
            GlobalTopicIsDefaultForUser = s.Topic != null && s.Topic == U(s.User)?.DefaultTopic
        };

        bool Matches(Sub s, Article p) => (s.Topic == null || s.Topic == p.Topic) && s.Kind switch
        {
            "Tag" => p.Tags.Intersect(TagTree(s.Target ?? 0)).Any(),
            "TagCategory" => InCategory(p, s.Target ?? 0),
            _ => Matches(p, s.Search ?? "")
        };

        // A published post notifies every active subscription in its language that it matches.
        void Notify(Article p, DateTime date)
        {
            foreach (var s in d.Subscriptions.Where(s => s.Active && s.Lang == p.Lang && s.Created <= date && U(s.User)?.Topics.Contains(p.Topic) == true && Matches(s, p)).ToList())
                d.Notifications.Add(new Notif { Id = Next(d.Notifications.Select(n => n.Id)), User = s.User, Post = p.Id, Sub = s.Id, Date = date });
        }

        IEnumerable<Notif> Notifs(int user, int topic) =>
            d.Notifications.Where(n => n.User == user && d.Subscriptions.Any(s => s.Id == n.Sub && s.Active) && PostOf(n.Post)?.Topic == topic);

        object MarkRead(IEnumerable<Notif> notifs)
        {
            foreach (var n in notifs)
                n.Read = true;
            return null;
        }

        // Posts and lists
        IEnumerable<Article> Published(Req r, int topic)
        {
            var u = U(r);
            var lang = LangOf(r);
            return d.Posts.Where(p => p.Status == "Published" && p.Topic == topic && p.Lang == lang && u != null && u.Topics.Contains(topic));
        }

        IEnumerable<Article> Home(Req r)
        {
            int user = r.I("userId"), topic = TopicOf(r);
            var themes = d.Thematics.Where(h => h.User == user && h.Topic == topic).ToList();
            var tags = themes.Where(h => h.Tag != null).SelectMany(h => TagTree(h.Tag.Value)).ToList();
            return Published(r, topic).Where(p => themes.Count == 0 || p.Tags.Intersect(tags).Any() || themes.Any(h => h.Category is int c && InCategory(p, c)));
        }

        static IEnumerable<(Article p, DateTime sort)> ByDate(IEnumerable<Article> posts) =>
            posts.OrderByDescending(p => p.Date).ThenByDescending(p => p.Id).Select(p => (p, p.Date));

        PostList Paged(Req r, IEnumerable<(Article p, DateTime sort)> items, string label, SubscriptionResume sub = null, int? thematic = null)
        {
            int page = Math.Max(1, r.N("page") ?? 1), size = Math.Max(1, r.N("resultsByPage") ?? 10);
            var all = items.ToList();
            return new PostList
            {
                PageIndex = page,
                ResultsByPage = size,
                ResultsCount = all.Count,
                Label = label,
                Subscription = sub,
                UserHomeThematicId = thematic,
                Items = all.Skip((page - 1) * size).Take(size).Select(x => Item(x.p, r.I("userId"), x.sort)).ToList()
            };
        }

        PostList TagPosts(Req r, TagData t)
        {
            var user = r.I("userId");
            var tags = TagTree(t.Id);
            return Paged(r, ByDate(Published(r, TopicOfTag(t)).Where(p => p.Tags.Intersect(tags).Any())), t.Label,
                Resume(FindSub(user, "Tag", t.Id)), d.Thematics.FirstOrDefault(h => h.User == user && h.Tag == t.Id)?.Id);
        }

        PostList CatPosts(Req r, Category c)
        {
            var user = r.I("userId");
            return Paged(r, ByDate(Published(r, c.Topic).Where(p => InCategory(p, c.Id))), c.Label,
                Resume(FindSub(user, "TagCategory", c.Id)), d.Thematics.FirstOrDefault(h => h.User == user && h.Category == c.Id)?.Id);
        }

        // Menu elements, tags and categories share one id space: a menu node lists the posts of the tags and categories under it, or all posts.
        PostList MenuPosts(Req r)
        {
            var id = r.I("menuElementId");
            if (NodeOf(id) is Node n)
            {
                var nodes = Flatten(new[] { n }).ToList();
                var tags = nodes.SelectMany(x => x.Tag is int t ? x.Tags.Append(t) : x.Tags).SelectMany(TagTree).ToList();
                var cats = nodes.Where(x => x.Category != null).Select(x => x.Category.Value).ToList();
                return Paged(r, ByDate(Published(r, n.Topic).Where(p => tags.Count + cats.Count == 0 || p.Tags.Intersect(tags).Any() || cats.Any(c => InCategory(p, c)))), n.Label);
            }
            if (TagOf(id) is TagData tag)
                return TagPosts(r, tag);
            return CatOf(id) is Category cat ? CatPosts(r, cat) : null;
        }

        bool Matches(Article p, string search)
        {
            var text = $"{p.Title} {Raw(p.Header)} {Raw(p.Text)} {string.Join(" ", p.Tags.Select(t => TagOf(t)?.Label))} {string.Join(" ", p.Hashtags)}";
            // Each word, or each "quoted phrase" as a whole, must appear.
            return Regex.Matches(search, "\"([^\"]+)\"|[^\\s\"]+").All(m => text.Contains(m.Groups[1].Success ? m.Groups[1].Value : m.Value, Ci));
        }

        PostList Search(Req r)
        {
            int user = r.I("userId"), topic = TopicOf(r);
            var text = (r.S("search") ?? "").Trim();
            DateTime? from = r.D("startDate"), to = r.D("endDate");
            if ((r.N("page") ?? 1) == 1 && text != "" && U(user) != null)
                d.Searches.Add(new SearchLog { User = user, Topic = topic, Text = text, Date = Now });
            var hits = Published(r, topic).Where(p => Matches(p, text) && (from == null || p.Date >= from) && (to == null || p.Date <= to));
            var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var sorted = r.B("sortByDate") ? ByDate(hits) : ByDate(hits).OrderByDescending(x => words.Count(w => (x.p.Title ?? "").Contains(w, Ci)));
            return Paged(r, sorted, text, Resume(d.Subscriptions.FirstOrDefault(s => s.User == user && s.Kind == "Search" && Eq(s.Search, text))));
        }

        PostList SubscriptionPosts(Req r)
        {
            int user = r.I("userId"), topic = TopicOf(r);
            var id = r.N("subscriptionId");
            var sub = id == null ? null : d.Subscriptions.FirstOrDefault(s => s.Id == id && s.User == user);
            var items = d.Notifications.Where(n => n.User == user && d.Subscriptions.Any(s => s.Id == n.Sub && (id == null ? s.Active : s.Id == id)))
                .GroupBy(n => n.Post).Select(g => (p: PostOf(g.Key), sort: g.Max(n => n.Date)))
                .Where(x => x.p != null && Visible(x.p, U(user)) && (id != null || x.p.Topic == topic))
                .OrderByDescending(x => x.sort).ThenByDescending(x => x.p.Id);
            return Paged(r, items, sub?.Label ?? "", Resume(sub));
        }

        List<PostSubData> SubsOf(Article p, int user) =>
            d.Subscriptions.Where(s => s.User == user && s.Active && Matches(s, p)).Select(s => new PostSubData { Id = s.Id, Label = s.Label }).ToList();

        PostListItem Item(Article p, int user, DateTime sort)
        {
            var header = p.Header ?? Raw(p.Text);
            if (header?.Length > 200)
                header = header.Substring(0, 200) + "…";
            return new PostListItem
            {
                Id = p.Id,
                Code = p.Code ?? p.Id.ToString(),
                Title = p.Title,
                HeaderImage = Abs(p.Image),
                HeaderTextOrSummary = header,
                RawHeaderTextOrSummary = Raw(header),
                OnTop = p.OnTop,
                PublicDate = p.Date,
                SortDate = sort,
                VersionDate = p.Version,
                IsBookmarked = d.Bookmarks.Any(b => b.User == user && b.Post == p.Id),
                Url = PostUrl(p),
                SourceName = p.Sources.FirstOrDefault()?.Label,
                SourceUrl = Abs(p.Sources.FirstOrDefault()?.Url),
                Tags = p.Tags.Take(1).Select(TagOf).Where(t => t != null).Select(t => new PostSubData { Id = t.Id, Label = t.Label }).ToList(),
                Subscriptions = SubsOf(p, user)
            };
        }

        Post Full(Article p, int user)
        {
            var bookmark = d.Bookmarks.FirstOrDefault(b => b.User == user && b.Post == p.Id);
            List<PostLink> Links(List<PostLink> links) => links.Select(l => new PostLink { Label = l.Label, Url = Abs(l.Url) }).ToList();
            return new Post
            {
                Datas = new PostDatas
                {
                    Id = p.Id,
                    Code = p.Code ?? p.Id.ToString(),
                    Title = p.Title,
                    HeaderText = p.Header,
                    RawHeaderText = Raw(p.Header),
                    // An embedded PDF's src is the platform's full address, as the attachments' urls are.
                    Text = p.Text == null ? null : Regex.Replace(p.Text, "(<iframe[^>]*\\ssrc=\")(/[^\"]*)", m => m.Groups[1].Value + Abs(m.Groups[2].Value)),
                    HeaderImage = Abs(p.Image),
                    OnTop = p.OnTop,
                    PublicDate = p.Date,
                    VersionDate = p.Version,
                    ReleaseDate = p.Release,
                    BookmarkDate = bookmark?.Date,
                    NotificationDate = d.Notifications.Where(n => n.User == user && n.Post == p.Id).Select(n => (DateTime?)n.Date).Max()
                },
                IsBookmarked = bookmark != null,
                Url = PostUrl(p),
                Sources = Links(p.Sources),
                Attachments = Links(p.Attachments),
                Tags = p.Tags.Select(TagOf).Where(t => t != null).Select((t, i) => new PostTag { Id = t.Id, Label = t.Label, IsMain = i == 0, CategoryId = t.Category, CategoryLabel = CatOf(t.Category)?.Label }).ToList(),
                Subscriptions = SubsOf(p, user),
                Hashtags = p.Hashtags.ToList()
            };
        }

        // Admins publish (Upload) or save a draft (BackOffice); users who may suggest send it to the admins (Suggest).
        int? Suggest(PostSuggest s)
        {
            var u = s == null ? null : U(s.UserId);
            if (u == null || string.IsNullOrWhiteSpace(s.Title) || (s.Type == PostSuggestType.Suggest ? !u.CanSuggestPost : !u.IsPostAdmin))
                return null;
            var p = new Article
            {
                Id = Next(d.Posts.Select(x => x.Id)),
                Topic = s.GlobalTopicId is int t && u.Topics.Contains(t) ? t : u.CurrentTopic ?? u.DefaultTopic,
                Lang = d.Languages.Any(l => l.Id == s.LanguageId) ? s.LanguageId : d.Languages[0].Id,
                Author = u.Id,
                Status = s.Type == PostSuggestType.Upload ? "Published" : s.Type == PostSuggestType.BackOffice ? "Draft" : "Suggested",
                Title = s.Title.Trim(),
                Header = s.HeaderText,
                Text = s.Text,
                Date = Now,
                Version = Now,
                Tags = (s.TagsIds ?? new()).Where(id => TagOf(id) != null).Distinct().ToList(),
                Hashtags = Regex.Matches(Raw(s.Text) ?? "", @"(?<!\w)#(\w+)").Select(m => m.Groups[1].Value).Distinct().ToList()
            };
            p.Image = s.HeaderImageFile?.Content != null ? Upload(p.Id, s.HeaderImageFile) : s.HeaderImageUrl;
            if (!string.IsNullOrWhiteSpace(s.Url))
                p.Sources.Add(new PostLink { Label = Uri.TryCreate(s.Url, UriKind.Absolute, out var src) ? src.Host : s.Url, Url = s.Url });
            foreach (var a in s.Attachments ?? new())
                p.Attachments.Add(new PostLink { Label = a.FileName, Url = Upload(p.Id, a) });
            d.Posts.Add(p);
            if (p.Status == "Published")
                Notify(p, p.Date);
            return p.Id;
        }

        string Upload(int post, PostSuggestAttachment a)
        {
            var name = Path.GetFileName(a.FileName ?? "file");
            Uploads[$"/Medias/uploads/{post}/{name}"] = (a.MimeType, a.Content ?? new byte[0]);
            return $"/Medias/uploads/{post}/{Uri.EscapeDataString(name)}";
        }

        static PostGrab Grab(string url, string baseUrl)
        {
            var g = new PostGrab { Url = url };
            try
            {
                using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                var page = new Uri(url != null && url.StartsWith("/") ? baseUrl + url : url);
                var res = http.GetAsync(page).GetAwaiter().GetResult();
                var type = res.Content.Headers.ContentType?.MediaType;
                if (!res.IsSuccessStatusCode || type != "text/html")
                {
                    g.GrabError = $"{(int)res.StatusCode} {type}";
                    return g;
                }
                var html = res.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                string Meta(string name) => Regex.Matches(html, @"<meta\s[^>]*>", RegexOptions.IgnoreCase).Select(m => m.Value)
                    .Where(m => Regex.IsMatch(m, $@"(property|name)\s*=\s*[""']{Regex.Escape(name)}[""']", RegexOptions.IgnoreCase))
                    .Select(m => Regex.Match(m, @"content\s*=\s*""([^""]*)""|content\s*=\s*'([^']*)'", RegexOptions.IgnoreCase))
                    .Where(m => m.Success).Select(m => WebUtility.HtmlDecode(m.Groups[1].Value + m.Groups[2].Value)).FirstOrDefault();
                g.Title = Meta("og:title") ?? Raw(Regex.Match(html, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups[1].Value);
                g.HeaderText = Meta("og:description") ?? Meta("description");
                var image = Meta("og:image") ?? Regex.Match(html, @"<img\s[^>]*src\s*=\s*[""']([^""']+)", RegexOptions.IgnoreCase).Groups[1].Value;
                g.HeaderImageUrl = string.IsNullOrEmpty(image) ? null : new Uri(page, image).ToString();
                g.Text = string.Concat(Regex.Matches(html, @"<p[\s>].*?</p>", RegexOptions.IgnoreCase | RegexOptions.Singleline).Select(m => m.Value));
                if (string.IsNullOrWhiteSpace(g.Title))
                    g.GrabError = "no title";
            }
            catch (Exception ex)
            {
                g.GrabError = ex.Message;
            }
            return g;
        }

        // Menu
        MenuItem State(MenuItem m, int user, string kind)
        {
            var s = FindSub(user, kind, m.Id);
            m.UserSubscriptionId = s?.Id;
            m.UserSubscriptionIsActive = s?.Active == true;
            m.UserHomeThematicId = d.Thematics.FirstOrDefault(h => h.User == user && (kind == "Tag" ? h.Tag : h.Category) == m.Id)?.Id;
            return m;
        }

        string TagPath(TagData t) => (t.Parent is int p && TagOf(p) is TagData parent ? TagPath(parent) : $"{t.Category}") + "/" + t.Id;

        MenuItem CatItem(Category c, int user, string hier) => State(new MenuItem
        {
            Id = c.Id, Label = c.Label, Type = eMenuItemType.Category, HierarchicalId = hier ?? $"{c.Id}", Image = Abs(c.Image),
            HasChildren = d.Tags.Any(t => t.Category == c.Id && t.Parent == null), IsClickable = true
        }, user, "TagCategory");

        MenuItem TagItem(TagData t, int user, string hier) => State(new MenuItem
        {
            Id = t.Id, Label = t.Label, Type = eMenuItemType.Tag, HierarchicalId = hier ?? TagPath(t), Image = Abs(t.Image),
            HasChildren = d.Tags.Any(x => x.Parent == t.Id), IsClickable = true
        }, user, "Tag");

        MenuItem NodeItem(Node n, int user, string hier) =>
            n.Tag is int t && TagOf(t) is TagData tag ? TagItem(tag, user, hier)
            : n.Category is int c && CatOf(c) is Category cat ? CatItem(cat, user, hier)
            : new MenuItem
            {
                Id = n.Id, Label = n.Label, Type = Enum.TryParse(n.Type, out eMenuItemType type) ? type : eMenuItemType.PostList,
                HierarchicalId = hier ?? $"{n.Id}", Image = Abs(n.Image), HasChildren = n.Children.Count > 0, IsClickable = n.Type != "Page"
            };

        MenuItem ItemOf(int id, int user, string hier) =>
            NodeOf(id) is Node n ? NodeItem(n, user, hier) : TagOf(id) is TagData t ? TagItem(t, user, hier) : CatOf(id) is Category c ? CatItem(c, user, hier) : null;

        List<MenuItem> Menu(Req r)
        {
            int user = r.I("userId"), topic = TopicOf(r);
            if (U(user)?.Topics.Contains(topic) != true)
                return new();
            return TopicById(topic)?.AppearanceMenu == true
                ? d.Menu.Where(n => n.Topic == topic).Select(n => NodeItem(n, user, $"{n.Tag ?? n.Category ?? n.Id}")).ToList()
                : d.Categories.Where(c => c.Topic == topic).Select(c => CatItem(c, user, null)).ToList();
        }

        // Children of the item; parents from its hierarchical id, nearest first.
        MenuLevel Level(Req r)
        {
            int id = r.I("itemId"), user = r.I("userId");
            string hier = r.S("itemHierachicalId"), type = r.S("itemType");
            MenuItem item;
            List<MenuItem> children;
            if (type is "Category" && CatOf(id) is Category c)
            {
                item = CatItem(c, user, hier);
                children = d.Tags.Where(t => t.Category == id && t.Parent == null).Select(t => TagItem(t, user, item.HierarchicalId + "/" + t.Id)).ToList();
            }
            else if (type is "Tag" or "TagDirect" && TagOf(id) is TagData t)
            {
                item = TagItem(t, user, hier);
                children = d.Tags.Where(x => x.Parent == id).Select(x => TagItem(x, user, item.HierarchicalId + "/" + x.Id)).ToList();
            }
            else if (NodeOf(id) is Node n)
            {
                item = NodeItem(n, user, hier);
                children = n.Children.Select(x => NodeItem(x, user, item.HierarchicalId + "/" + (x.Tag ?? x.Category ?? x.Id))).ToList();
            }
            else
                return null;
            var path = item.HierarchicalId.Split('/');
            var parents = new List<MenuItem>();
            for (var k = path.Length - 2; k >= 0; k--)
                if (int.TryParse(path[k], out var pid) && ItemOf(pid, user, string.Join("/", path.Take(k + 1))) is MenuItem parent)
                    parents.Add(parent);
            return new MenuLevel { Item = item, Children = children, Parents = parents };
        }

        // Tags
        List<TagAutoComplete> AutoComplete(TagAutoCompleteSearch s)
        {
            var name = s?.Name?.Trim() ?? "";
            return d.Tags.Where(t => name != "" && t.Label.StartsWith(name, Ci) && s.TagsIdsToNotSearch?.Contains(t.Id) != true && (s.GlobalTopicId == null || TopicOfTag(t) == s.GlobalTopicId))
                .OrderBy(t => t.Label).Take(s?.Count ?? 10)
                .Select(t => new TagAutoComplete { TagId = t.Id, Label = t.Label, TagCategoryLabel = CatOf(t.Category)?.Label }).ToList();
        }

        TagsLevel TagLevel(Req r)
        {
            int category = r.I("categoryId"), topic = TopicOf(r);
            int? parent = r.N("parentTagId"), count = r.N("randomCount");
            var tags = d.Tags.Where(t => (category == 0 ? TopicOfTag(t) == topic : t.Category == category) && t.Parent == parent);
            if (count != null)
                tags = tags.OrderBy(t => Random.Shared.Next()).Take(count.Value);
            return new TagsLevel { Tags = tags.Select(t => new Tag { Id = t.Id, Label = t.Label, Image = Abs(t.Image) }).ToList() };
        }
    }
}
