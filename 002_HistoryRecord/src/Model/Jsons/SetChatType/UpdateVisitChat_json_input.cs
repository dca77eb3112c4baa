namespace kTK5vFsETn0mGq7Mu4
{
    /// <summary>
    /// The input of the page's Cache.UpdateVisitChat (CacheJSObject), under the obfuscated name the caller uses; the
    /// class is not in the repo. Its keys are the ones the caller reads: MTXgmkH8VG the chat group (the colour value, an
    /// integer), tmxgaGH7N9 the visitor-type tag (the colour names), RjPgbyoOxS the visitor source, LSbgK88qZc the date
    /// sent on as "subdate".
    /// </summary>
    public class tualcIOvGZJcstEoWA
    {
        public string id { get; set; }
        public string cid { get; set; }
        public string sid { get; set; }
        public string vtime { get; set; }
        public string peldetra_id { get; set; }
        public string sguid { get; set; }
        public string sgsid { get; set; }
        public string MTXgmkH8VG { get; set; }
        public string tmxgaGH7N9 { get; set; }
        public string RjPgbyoOxS { get; set; }
        public string LSbgK88qZc { get; set; }
    }
}
