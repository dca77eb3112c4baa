/*
 * Tags visitor messages by keyword, choosing among an automobile tag and an electromobile tag that
 * come from RequiredTags. A lazily built singleton loads the keyword lists from a stored JSON
 * setting and numbers them into Keyword objects. It then joins them into one case-insensitive
 * regex and maps each keyword text to its tag id. ParseVisitorMessageReturnTagByKeywords cleans a
 * message, finds the earliest keyword match and returns its tag with the matched text.
 * SaveKeywordTaggingConfig stores new JSON and rebuilds the lists, the dictionaries and the regex
 * under the same lock that guards reading.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi.CustomizationSettingsDB;
using EllaTec.Codes.DingZhi.CustomizationSettingsDB.DAO;
using EllaTec.Codes.DingZhi.CustomizationSettingsDB.Models;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    public class KeywordTaggingService
    {
        /// <summary>
        /// ExecutionAndPublication makes concurrent first callers share one constructed instance,
        /// so the private constructor runs once.
        /// </summary>
        private static readonly Lazy<KeywordTaggingService> _instance = new Lazy<KeywordTaggingService>(() => new KeywordTaggingService(),
LazyThreadSafetyMode.ExecutionAndPublication);
        /// <summary>
        /// Set true only when LoadKeywordTaggingConfig reaches its end. It stays false when the
        /// required tags are not ready or loading throws.
        /// </summary>
        public bool IsReady;
        private List<ModSwtTag> _allTags;
        private List<Keyword> _keywords;
        private Dictionary<int, ModSwtTag> _tagDictionary;
        internal KeywordTaggingConfig _keywordConfig;
        private static readonly object _configLock = new object();
        /// <summary>
        /// 编译后的关键词正则对象，包含所有需要匹配的关键词
        /// </summary>
        private Regex _combinedKeywordRegex;
        /// <summary>
        /// 关键词到ID的映射字典
        /// </summary>
        private Dictionary<string, int> _keywordToIdDict;
        /// <summary>
        /// 初始化关键词标签服务，加载标签并初始化字典
        /// </summary>
        private KeywordTaggingService()
        {
            IsReady = false;
            _allTags = new List<ModSwtTag>();
            // When the tags are not ready, _allTags stays empty and loading adds no keywords, so
            // no lookup can produce a tag.
            if (RequiredTags.Instance.IsTagsReady)
            {
                _allTags.Add(RequiredTags.Instance.tagAutomobile);
                _allTags.Add(RequiredTags.Instance.tagElectromobile);
                _allTags.Add(RequiredTags.Instance.tagUnjudge);
            }
            // Loading must come before the regex is built, because InitKeywordRegex reads
            // _keywords.
            LoadKeywordTaggingConfig();
            _tagDictionary = Enumerable.ToDictionary(_allTags, (t) => t.id, (t) => t);
            InitKeywordRegex();
        }
        /// <summary>
        /// 获取KeywordTaggingService的单例实例
        /// </summary>
        public static KeywordTaggingService Instance
        {
            get
            {
                return _instance.Value;
            }
        }
        /// <summary>
        /// 对输入的消息进行清理：替换指定内容并去除首尾空白
        /// </summary>
        /// <param name="message">待处理的原始消息</param>
        /// <returns>清理后的消息</returns>
        private string NormalizeAndClean(string message)
        {
            string result;
            try
            {
                if (string.IsNullOrEmpty(message))
                {
                    result = message;
                }
                else
                {
                    string cleaned = Regex.Replace(message, GetText(199930), GetText(24254));
                    cleaned = cleaned.Replace(GetText(199940), "");
                    result = cleaned.Trim();
                }
            }
            catch (Exception ex)
            {
                result = message;
                ErrorLog.AddErrorLog(ex, GetText(199956) + message);
            }
            return result;
        }
        /// <summary>
        /// 初始化关键词正则表达式，为所有关键词构建一个高效的匹配模式
        /// </summary>
        public void InitKeywordRegex()
        {
            try
            {
                // Escaping makes each keyword match literally. The alternation tries keywords left
                // to right, so the descending Length order set during loading decides which
                // keyword wins at a given position.
                List<string> escapedKeywords = _keywords.Select((k) => Regex.Escape(k.Text)).ToList();
                // With no keywords the pattern is empty and matches the empty string, so a parse
                // then returns a null tag with an empty matched keyword.
                string combinedPattern = string.Join("|", escapedKeywords);
                _combinedKeywordRegex = new Regex(combinedPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
            }
            catch (Exception ex)
            {
                // On failure the previous regex, or null on first build, stays in place. A later
                // parse with a null regex throws and ends up in that method's catch.
                ErrorLog.AddErrorLog(ex, GetText(200090));
            }
        }
        /// <summary>
        /// 解析访客消息并根据关键词返回对应的标签和匹配的关键词
        /// </summary>
        /// <param name="originalMessage">原始访客消息</param>
        /// <returns>包含标签对象和匹配到的关键词的元组</returns>
        public Tuple<ModSwtTag, string> ParseVisitorMessageReturnTagByKeywords(string originalMessage)
        {
            ModSwtTag targetTag = null;
            string matchedKeyword = null;
            try
            {
                // A null message stays null after cleaning, so Matches throws. The catch logs it
                // and the result is (null, null).
                string cleanedMessage = NormalizeAndClean(originalMessage);
                MatchCollection matches = _combinedKeywordRegex.Matches(cleanedMessage);
                // Matches come back in message order. For keywords "car" and "bus" and the message
                // "Bus or car", the first match is "Bus", so that keyword's tag is chosen.
                List<string> uniqueMatches = matches.Cast<Match>().Select((m) => m.Value).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                matchedKeyword = uniqueMatches.FirstOrDefault();
                int tagId;
                // The dictionary ignores case, so the matched text finds its keyword even when its
                // casing differs from the stored keyword text.
                if (matchedKeyword != null && _keywordToIdDict.TryGetValue(matchedKeyword, out tagId))
                {
                    // A tag id that is missing from _tagDictionary leaves the tag null but still
                    // returns the matched keyword.
                    if (_tagDictionary.TryGetValue(tagId, out ModSwtTag tag))
                    {
                        targetTag = tag;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, GetText(200208) + originalMessage);
            }
            return new Tuple<ModSwtTag, string>(targetTag, matchedKeyword);
        }
        /// <summary>
        /// 从数据库加载关键词标签配置，处理配置文件不存在或为空的情况
        /// </summary>
        public void LoadKeywordTaggingConfig()
        {
            try
            {
                // Both collections are reset first, so a failure partway through leaves them
                // partial or empty rather than holding the previous set.
                _keywords = new List<Keyword>();
                _keywordToIdDict = new Dictionary<string, int>();
                if (RequiredTags.Instance.IsTagsReady)
                {
                    string settingPath = DBConfig.GetDbPath(GetText(194844));
                    // A missing database file is seeded by saving a default config.
                    // SaveKeywordTaggingConfig itself calls back into this method before the read
                    // below continues.
                    if (!File.Exists(settingPath))
                    {
                        _keywordConfig = new KeywordTaggingConfig();
                        SaveKeywordTaggingConfig(JsonConvert.SerializeObject(_keywordConfig));
                    }
                    // Reading shares _configLock with saving. A C# lock is reentrant on the same
                    // thread, so loading from inside SaveKeywordTaggingConfig does not deadlock.
                    lock (_configLock)
                    {
                        string configJson = SettingInfoDao.GetSettingContentByName(GetText(194844), GetText(200400));
                        bool hasContent = !string.IsNullOrEmpty(configJson);
                        if (hasContent)
                        {
                            _keywordConfig = JsonConvert.DeserializeObject<KeywordTaggingConfig>(configJson);
                        }
                        else
                        {
                            _keywordConfig = new KeywordTaggingConfig();
                        }
                    }
                    KeywordTaggingConfig config = _keywordConfig;
                    bool hasAutomobileKeywords = config != null && config.AutomobileKeywords != null && config.AutomobileKeywords.Count > 0;
                    if (hasAutomobileKeywords)
                    {
                        foreach (string text in _keywordConfig.AutomobileKeywords)
                        {
                            // Ids number 1, 2, 3 and so on across both lists in load order. For
                            // example, two automobile texts get ids 1 and 2, and one electromobile
                            // text then gets id 3.
                            Keyword keyword = new Keyword(_keywords.Count + 1, text, RequiredTags.Instance.tagAutomobile.id);
                            _keywords.Add(keyword);
                        }
                    }
                    KeywordTaggingConfig config2 = _keywordConfig;
                    bool hasElectromobileKeywords = config2 != null && config2.ElectromobileKeywords != null && config2.ElectromobileKeywords.Count > 0;
                    if (hasElectromobileKeywords)
                    {
                        foreach (string text in _keywordConfig.ElectromobileKeywords)
                        {
                            Keyword keyword2 = new Keyword(_keywords.Count + 1, text, RequiredTags.Instance.tagElectromobile.id);
                            _keywords.Add(keyword2);
                        }
                    }
                    // Sorting largest Length first puts longer keywords earlier in the regex
                    // alternation built by InitKeywordRegex.
                    _keywords = _keywords.OrderByDescending((k) => k.Length).ToList();
                    // Two texts that are equal ignoring case make ToDictionary throw. The catch
                    // then logs it, leaves the dictionary empty and leaves IsReady unchanged.
                    _keywordToIdDict = _keywords.ToDictionary((k) => k.Text, (k) => k.TagId, StringComparer.OrdinalIgnoreCase);
                    CustomLog.AddDevLog(CustomLog.LogChannel.evrora, GetText(200444));
                    IsReady = true;
                    ErrorLog.AddLog(GetText(200496) + DBConfig.GetDbPath(GetText(194844)));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, GetText(200524));
            }
        }
        /// <summary>
        /// 保存关键词标签配置到数据库，并重新加载配置以确保字典是最新的
        /// </summary>
        public Tuple<bool, string> SaveKeywordTaggingConfig(string configString)
        {
            bool result = false;
            string message = string.Empty;
            // Holding the lock across the write and the rebuild keeps a concurrent load from
            // reading a half-updated state.
            lock (_configLock)
            {
                try
                {
                    string configJson = configString;
                    CustomLog.AddLog(CustomLog.LogChannel.evrora, GetText(200618) + configJson);
                    SettingInfo setting = new SettingInfo();
                    setting.SettingName = GetText(200400);
                    setting.SettingContent = configJson;
                    setting.CreateTime = DateTime.Now;
                    setting.UpdateTime = DateTime.Now;
                    setting.Remark = GetText(200676);
                    // After the setting is written, the reload, tag dictionary and regex are
                    // rebuilt in that order, so later parses use the new keywords.
                    SettingInfoDao.InsertOrReplace(GetText(194844), setting);
                    LoadKeywordTaggingConfig();
                    _tagDictionary = Enumerable.ToDictionary(_allTags, (t) => t.id, (t) => t);
                    InitKeywordRegex();
                    result = true;
                }
                catch (IOException ioEx)
                {
                    ErrorLog.AddErrorLog(ioEx, GetText(200702));
                    message = GetText(200786);
                }
                catch (UnauthorizedAccessException uaEx)
                {
                    ErrorLog.AddErrorLog(uaEx, GetText(200806));
                    message = GetText(200894);
                }
                catch (JsonException jsonEx)
                {
                    ErrorLog.AddErrorLog(jsonEx, GetText(200918));
                    message = GetText(201002);
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, GetText(201022));
                    message = GetText(201098) + ex.Message;
                }
            }
            return new Tuple<bool, string>(result, message);
        }
        private static string GetText(int id)
        {
            // Resolves a text by numeric id. The setting names, cleaning patterns and log texts in
            // this class come through this method.
            return gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
        }
    }
}
