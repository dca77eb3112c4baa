/*
 * Pairs a keyword's text with its own id and the id of a tag.
 */
namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    public class Keyword
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public int TagId { get; set; }
        /// <summary>
        /// Recomputed on each read; throws when Text is null.
        /// </summary>
        public int Length => Text.Length;
        public Keyword(int id, string text, int tagId)
        {
            Id = id;
            Text = text;
            TagId = tagId;
        }
    }
}
