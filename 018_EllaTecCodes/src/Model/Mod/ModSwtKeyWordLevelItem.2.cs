/*
 * Holds one keyword entry tied to a URL with its name, icons and price; the constructor sets every
 * string empty and every number to zero so no property starts null.
 */
namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtKeyWordLevelItem
    {
        public int ID
        {
            get;
            set;
        }
        public string URL { get; set; }
        public string UrlName { get; set; }
        public string KeyWord { get; set; }
        public string Icons { get; set; }
        public decimal Price { get; set; }
        public ModSwtKeyWordLevelItem()
        {
            this.ID = 0;
            this.URL = "";
            this.UrlName = "";
            this.KeyWord = "";
            this.Icons = "";
            this.Price = 0M;
        }
    }
}
