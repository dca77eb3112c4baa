/*
 * Pairs two settable strings, Name and Link; both start null and are never checked.
 */
namespace EllaTec.Codes.Model.Mod
{
    public class SearchLink
    {
        public string Name { get; set; }
        public string Link { get; set; }
    }
}
