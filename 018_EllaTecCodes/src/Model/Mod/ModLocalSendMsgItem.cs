/*
 * Plain data holder pairing a numeric ID with message Content and an integer Cishu value.
 */
namespace EllaTec.Codes.Model.Mod {
    public class ModLocalSendMsgItem {
        public long ID { get; set; }
        public string Content { get; set; }
        public int Cishu { get; set; }
    }
}
