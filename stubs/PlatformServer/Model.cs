// Stand-in of the company platform's mobile API: its state, loaded from the data file and changed by the calls.
using System;
using System.Collections.Generic;
using KBSuite.ApiMobileDTO;
using Newtonsoft.Json.Linq;

namespace PlatformServer
{
    public class Data
    {
        public string ApiLogin, ApiPassword;
        public JObject Platform, Theme;
        public Dictionary<string, Dictionary<string, string>> Texts = new();
        public List<Lang> Languages = new();
        public List<Topic> Topics = new();
        public List<Category> Categories = new();
        public List<TagData> Tags = new();
        public List<Node> Menu = new();
        public List<Account> Users = new();
        public List<Article> Posts = new();
        public List<Sub> Subscriptions = new();
        public List<Bookmark> Bookmarks = new();
        public List<Thematic> Thematics = new();
        public List<Notif> Notifications = new();
        public List<SearchLog> Searches = new();
        public List<Token> Tokens = new();
        public List<Stat> Stats = new();
    }

    public class Lang { public int Id; public string Code, Label, PrivacyLink; }

    public class Topic { public int Id; public string Label; public bool AppearanceMenu, MenuIconBars; }

    public class Category { public int Id, Topic; public string Label, Image; }

    public class TagData { public int Id, Category; public int? Parent; public string Label, Image; }

    // A menu node: its own entry (Id, Label, Type), or a link to a tag or a category of the same id space.
    public class Node { public int Id, Topic; public int? Tag, Category; public string Label, Type, Image; public List<int> Tags = new(); public List<Node> Children = new(); }

    public class Account
    {
        public int Id, DefaultTopic;
        public int? CurrentTopic;
        public string Login, Email, Password, FirstName, LastName;
        public bool CanSuggestPost, IsPostAdmin, CanDeleteAccountFromMobile, Deleted;
        public List<int> Topics = new();
        public DateTime? PasswordChanged;
    }

    public class Article
    {
        public int Id, Topic, Lang;
        public int? Author;
        public string Status = "Published", Code, Title, Header, Text, Image;
        public bool OnTop;
        public DateTime Date, Version;
        public DateTime? Release;
        public List<int> Tags = new();
        public List<PostLink> Sources = new(), Attachments = new();
        public List<string> Hashtags = new();
    }

    public class Sub { public int Id, User, Lang; public int? Target, Topic; public string Kind, Search, Label; public bool Active = true; public DateTime Created; }

    public class Bookmark { public int Id, User, Post; public DateTime Date; }

    public class Thematic { public int Id, User, Topic; public int? Tag, Category; }

    public class Notif { public int Id, User, Post, Sub; public DateTime Date; public bool Read; }

    public class SearchLog { public int User; public int? Topic; public string Text; public DateTime Date; public bool Cleared; }

    public class Token { public int User; public string Id; public bool IsAndroid; }

    public class Stat { public string Kind; public int User; public int? Post, Topic; public string Info; public DateTime Date; }
}
