using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    /// <summary>
    /// The required customer tags of the ZENNETEC sites (automobile, electromobile, not judged) that the tagging, the
    /// delay queue and the archive reopening check: the class stands nowhere in the repo; written from its callers.
    /// Init takes the site's tag rows (DaoTag); the three tags are found by the names in RequiredTagNames, which the
    /// repo does not hold, so until they are set no tag is required and IsTagsReady stays false.
    /// </summary>
    public class RequiredTags
    {
        public static RequiredTags Instance { get; } = new RequiredTags();

        /// <summary>The names of the automobile, electromobile and not-judged tags, in that order (not in the repo).</summary>
        public static string[] RequiredTagNames { get; set; } = new string[3];

        public ModSwtTag tagAutomobile { get; private set; }
        public ModSwtTag tagElectromobile { get; private set; }
        public ModSwtTag tagUnjudge { get; private set; }

        public bool IsTagsReady => tagAutomobile != null && tagElectromobile != null && tagUnjudge != null;

        private List<ModSwtTag> Required => new List<ModSwtTag> { tagAutomobile, tagElectromobile, tagUnjudge }.Where(t => t != null).ToList();

        /// <summary>Picks the required tags out of the site's tag rows ({"rows":[{id,gid,name},...]}).</summary>
        public void Init(JObject tagInfo)
        {
            List<ModSwtTag> rows = (tagInfo?["rows"] as JArray)?.ToObject<List<ModSwtTag>>() ?? new List<ModSwtTag>();
            ModSwtTag find(int i) => string.IsNullOrEmpty(RequiredTagNames[i]) ? null : rows.FirstOrDefault(r => r.name == RequiredTagNames[i]);
            tagAutomobile = find(0);
            tagElectromobile = find(1);
            tagUnjudge = find(2);
        }

        /// <summary>Whether the chat's tag is locked (its customisation data holds a LockedTag), and that tag.</summary>
        public Tuple<bool, string> IsTagLocked(ModChatItem chatItem)
        {
            string locked = null;
            bool isLocked = chatItem?.DingZhiDictionary != null && chatItem.DingZhiDictionary.TryGetValue("LockedTag", out locked) && !string.IsNullOrEmpty(locked);
            return Tuple.Create(isLocked, isLocked ? locked : string.Empty);
        }

        /// <summary>The tag stored on the visitor archive with that id.</summary>
        public string GetArchivesTag(string archivesId)
        {
            return AsApplication.VisitorArchivesList.Get(archivesId)?.Tag ?? string.Empty;
        }

        /// <summary>The name of the first required tag whose id is among the comma-separated tag ids given.</summary>
        public string GetRequiredTagName(string tags)
        {
            if (string.IsNullOrEmpty(tags)) return string.Empty;
            HashSet<string> ids = new HashSet<string>(tags.Split(','));
            return Required.FirstOrDefault(t => ids.Contains(t.id.ToString()))?.name ?? string.Empty;
        }

        public bool HasRequiredTags(string tags) => GetRequiredTagName(tags).Length > 0;

        /// <summary>part1: the required tag names the given tag is (none or one); part2: all required tag names.</summary>
        public (List<string> part1, List<string> part2) IsRequire(string tag)
        {
            List<string> all = Required.Select(t => t.name).ToList();
            return (all.Where(n => n == tag).ToList(), all);
        }
    }
}
