using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Web;
using DrateTix.Core.Helpers;
using DrateTix.Core;

namespace DrateTix.Core.Utils
{
    /// <summary>
    /// This Class handles all IPFiltering logic for Mobile Apps
    /// IPFiltering has a main URL provided by the client and we have to pass to that URL
    /// a paramater, that is the bypass, so we can open certain URL's without validating if user has a valid IP Address in the Client Network
    /// It is the UTC Time encrypted, constantly updated, using the time the user opens the url
    /// We also need to create a valid URL from any image path that we can get  from client api, so that images, assets, cv, certificates, links, etc can be loaded too
    /// </summary>
    public static class IPFiltering
    {
        /// <summary>
        /// This functions receives a url but first checks if the client hasIPFiltering,
        /// if not, we just return the url we received
        /// Other wise we create a url with the bypass, the encrypted UTC Time
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string CheckURL(string url)
        {
            if (!Settings.HasIPFiltering) return url;

            // Create Url with bypas
            return CreateUrlWithBELSABEXByPass(url);
        }

        /// <summary>
        /// This functions receives an url and checks if it is a valid URL in the platform
        /// if it is, it creates a new url with query string bypass and the encrypted value of
        /// the UTC DateTime
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string CreateUrlWithBELSABEXByPass(string url)
        {

            try
            {
                // Null or blank input yields an empty string rather than null.
                if (string.IsNullOrWhiteSpace(url)) return string.Empty;

                
                // Only platform urls get the bypass; links to other hosts are returned unchanged.
                if (IsPlatformUrl(url))
                {

                    string bypass = "";
                    // The bypass is the current UTC time encrypted, so each call produces a fresh
                    // value and must happen when the link is opened.
                    if (Settings.IsKBSuite)
                        bypass = KBSuite.Security.Encryption.Encrypt(DateTime.Now.ToUniversalTime().ToString(), false);
                    else
                        bypass = Platform.Security.Encryption.Encrypt(DateTime.Now.ToUniversalTime().ToString(), false);

                    UriBuilder uriBuilder = new UriBuilder(url);
                    NameValueCollection queryParameters = HttpUtility.ParseQueryString(uriBuilder.Query);
                    // The indexer replaces an existing bypass value instead of adding a second
                    // one, and the other query parameters are kept.
                    queryParameters["bypass"] = bypass;
                    // The collection's ToString url-encodes the values, so characters in the
                    // encrypted value do not break the query string.
                    uriBuilder.Query = queryParameters.ToString();
                    // Setting the port to -1 makes the builder leave a default port out of the
                    // resulting string, so the link keeps the host form used by the platform url;
                    // an explicit port (e.g. :8080) stays.
                    if (uriBuilder.Uri.IsDefaultPort) uriBuilder.Port = -1;
                    return uriBuilder.ToString();
                }

                return url;
            }
            catch(Exception ex)
            {
                AppCenterHelper.TrackError("IPFiltering", "CreateUrlWithBELSABEXByPass", ex);
                // On any failure the url is returned unchanged, so the caller still gets a usable
                // link without the bypass.
                return url;
            }
        }

        /// <summary>
        /// Checks whether the url points to the platform host (and, when the platform
        /// url has a path, to a location below that path)
        /// </summary>
        private static bool IsPlatformUrl(string url)
        {
            try
            {
                Uri platform = new UriBuilder(Settings.KBPlatformUrl).Uri;
                Uri target = new UriBuilder(url).Uri;

                if (!string.Equals(platform.Host, target.Host, StringComparison.OrdinalIgnoreCase))
                    return false;

                string basePath = platform.AbsolutePath.TrimEnd('/');
                // An empty base path means every url on the same host counts as a platform url.
                if (basePath.Length == 0) return true;

                string path = target.AbsolutePath;
                return path.Equals(basePath, StringComparison.OrdinalIgnoreCase)
                    || path.StartsWith(basePath + "/", StringComparison.OrdinalIgnoreCase);
            }
            catch (UriFormatException)
            {
                // A url that cannot be parsed is treated as outside the platform, so it is
                // returned without a bypass.
                return false;
            }
        }

        /// <summary>
        /// This Function receives an HTML string and puts a custom style in it so texts are justified
        /// and cleans up post body so media paths point to the platform ...
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static string PersonalizePostHtmlForMobileWebView(string html)
        {

            if (string.IsNullOrWhiteSpace(html)) return string.Empty;

            html = CleanPostBody(html);

            
            // The style caps images and iframes at the view width and forces the app font over the
            // post's own styles.
            return "<style> img { max-width: 100%;height:auto; } iframe{ max-width: 100%;height:auto; } * { font-family: 'Montserrat-Regular' !important; } </style> " +
                "<div style=\"text-align:justify\">" + html + "</div>";
        }


        public static string PersonalizePostHtmlForMobileWebViewDroid(string html)
        {

            if (string.IsNullOrWhiteSpace(html)) return string.Empty;

            html = CleanPostBody(html);

            // The Android version builds a full document and loads the font from the app's bundled
            // assets.
            return "<html><head>" +
                                "<style type=\"text/css\">" +
                                    "@font-face {font-family: Montserrat-Regular;" +
                                        "src: url(\"file:///android_asset/Montserrat-Regular.ttf\")}" +
                                "body {" +
                                    "font-family: Montserrat-Regular;" +
                                    "text-align: justify;" +
                                "} img { max-width: 100%;height:auto; } iframe{ max-width: 100%;height:auto; } " +
                                "</style>" +
                                "</head><body style=\"margin: 0; padding: 0\"> " + html + "</body></html>";
        }

        /// <summary>
        /// This function Cleans Post Body replacing certain items in the
        /// html response, for instance, if the client have IPFiltering
        /// the URL to img, doc, etc will be relative, so it important to prepend with the
        /// connection protocol and server address so that all hYperText works, if
        /// not, the image name, or imput button name will appear on the webview
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static string CleanPostBody(string html)
        {
            if (string.IsNullOrWhiteSpace(html)) return string.Empty;

            try
            {

                if (Settings.HasIPFiltering)
                {
                   
                    // This matches whole src attributes whose value starts with /Medias. The lazy
                    // .*? stops at the first closing quote.
                    Regex regex = new Regex("src=\\\"\\/Medias.*?\\\"");

                    foreach (Match m in regex.Matches(html))
                    {
                        // This captures the quoted path inside the attribute. The match value
                        // still includes the quotes, so they are stripped before use.
                        foreach (Match match in Regex.Matches(m.Value, @"""([^ ""]*)""", RegexOptions.None))
                        {
                            var src = Settings.KBPlatformUrl + match.Value.Replace("\"", "");
                            src = CreateUrlWithBELSABEXByPass(src);
                            var newHtmlTag = m.Value.Replace(match.Value.Replace("\"", ""), src);
                            // Replace changes every identical tag in the html at once. A repeated
                            // tag found later in the loop no longer matches and is left as already
                            // rewritten.
                            html = html.Replace(m.Value, newHtmlTag);
                        }
                    }

                    return html;
                }

               
                // Without IP filtering, relative media paths only need the platform url prepended;
                // no bypass is added.
                html = html?.Replace("src=\"/Medias/", "src=\"" + Settings.KBPlatformUrl + "/Medias/");

                return html;
                
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("IPFiltering", "PersonalizePostHtmlForMobileWebView", ex);


                
                // If the rewrite fails, this falls back to the plain prefixing so images still
                // resolve.
                html = html?.Replace("src=\"/Medias/", "src=\"" + Settings.KBPlatformUrl + "/Medias/");

                return html;
            }
            
           
        }
    }
}
