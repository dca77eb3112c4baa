/*
 * Pool list of ModJuQCardItem, constructed with Result true and ReasonPhrase cleared.
 */
namespace EllaTec.Codes.Model.Mod
{
    public class ModJuQCardList:PoolListBase<ModJuQCardItem>
    {
        public ModJuQCardList()
        {
            base.ReasonPhrase = "";
            base.Result = true;
        }
    }
}
