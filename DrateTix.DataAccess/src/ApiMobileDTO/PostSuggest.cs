/*
 * Data objects for adding a post. PostSuggest carries what is sent: the text, header, tags,
 * attachments and who sends it. PostGrab is what GrabPost returns when a url or text is shared to
 * the app, and it is passed to AppState.SetGrabItAppState.
 */
using System.Collections.Generic;

namespace KBSuite.ApiMobileDTO
{
    public class PostSuggest
    {
        public string Url { get; set; }
        public string Title { get; set; }
        public string HeaderText { get; set; }
        public string HeaderImageUrl { get; set; }
        /// <summary>
        /// The header image can come from a url or from a picked file; both properties exist side
        /// by side.
        /// </summary>
        public PostSuggestAttachment HeaderImageFile { get; set; }
        public string Text { get; set; }
        public List<PostSuggestAttachment> Attachments { get; set; }
        public List<int> TagsIds { get; set; }
        public int LanguageId { get; set; }
        public PostSuggestType Type { get; set; }
        public int UserId { get; set; }
        public int? GlobalTopicId { get; set; }
    }

    public class PostSuggestAttachment
    {
        public string FileName { get; set; }
        /// <summary>
        /// The whole file, read into memory by GetPostSuggestAttachmentFromUri.
        /// </summary>
        public byte[] Content { get; set; }
        public string MimeType { get; set; }
    }

    public class PostGrab
    {
        public string Url { get; set; }
        public string Title { get; set; }
        public string HeaderText { get; set; }
        public string HeaderImageUrl { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Filled when grabbing the page failed; the other fields may then be empty.
        /// </summary>
        public string GrabError { get; set; }
    }
}
