/*
 * Pairs a qudaosid string with a visitor message count, and the constructor starts them at empty
 * and zero instead of null.
 */
namespace EllaTec.Codes.JsonEntity
{
    public class ModelQuDaoSidVisitorMsgCountItem
    {
        public ModelQuDaoSidVisitorMsgCountItem()
        {
            visitormsgcount = 0;
            qudaosid = string.Empty;
        }

        public string qudaosid { get; set; }

        public int visitormsgcount { get; set; }
    }
}
