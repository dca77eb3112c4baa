/*
 * Plain data record for one department, holding ID, name, note, Lng and MaxoCount values.
 */
namespace EllaTec.Codes.Model.Mod
{
   public class ModSwtDeptmentItem
    {
        public int ID { get; set; }
        public string Name { get; set; }
       
        public string Note { get; set; }
        public string Lng { get; set; }
        public int MaxoCount { get; set; }
    }
}
