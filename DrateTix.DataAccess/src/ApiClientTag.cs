/*
 * Builds requests for the mobile tag endpoints: an autocomplete search sent as a typed POST body,
 * and two lookups, the category list and one level of tags, sent as name-value parameters through
 * the inherited Get. Each method awaits the ApiClientBase helper and returns its deserialized
 * result unchanged. Nothing is cached, filtered or retried here.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using KBSuite.ApiMobileDTO;

namespace DrateTix.DataAccess
{
    public class ApiClientTag : ApiClientBase
    {
        /// <summary>
        /// Uses POST rather than GET because the request carries a list of tag ids to exclude.
        /// </summary>
        public async Task<List<TagAutoComplete>> AutoCompleteTags(string name, int languageId, int? globalTopicId, List<int> tagsIdsToNotSearch = null, int? count = null)
        {
            // The optional arguments tagsIdsToNotSearch and count stay null when the caller omits
            // them, and the search object carries those nulls to the server as they are.
            var parameters = new TagAutoCompleteSearch
            {
                Name = name,
                LanguageId = languageId,
                TagsIdsToNotSearch = tagsIdsToNotSearch,
                Count = count,
                GlobalTopicId = globalTopicId
            };

            return await Post<TagAutoCompleteSearch, List<TagAutoComplete>>("mobile", "AutoCompleteTags", parameters);
        }

        public async Task<List<TagCategory>> GetCategories(int userId, int languageId, int? globalTopicId)
        {
            // globalTopicId is added even when null, unlike ConnectUser, which leaves the key out
            // in that case.
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "userId", userId },
                { "languageId", languageId },
                { "globalTopicId", globalTopicId },

            };

            return await Get<List<TagCategory>>("mobile", "GetCategories", parameters);
        }

        /// <summary>
        /// A null parentTagId is sent as is, so the server receives no parent tag for this
        /// category.
        /// </summary>
        public async Task<TagsLevel> GetTagsLevel(int categoryId, int? parentTagId, int userId, int languageId, int? globalTopicId, int? randomCount = null)
        {
            // randomCount defaults to null and, like parentTagId and globalTopicId, is always
            // placed in the dictionary, with or without a value.
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "categoryId", categoryId },
                { "parentTagId", parentTagId },
                { "userId", userId },
                { "languageId", languageId },
                { "randomCount", randomCount },
                { "globalTopicId", globalTopicId }
            };

            return await Get<TagsLevel>("mobile", "GetTagsLevel", parameters);
        }
    }
}
