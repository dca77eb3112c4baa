/*
 * Pool list of ModJuKfCardItem, constructed with Result true and ReasonPhrase cleared.
 */
namespace EllaTec.Codes.Model.Mod
{
    public class ModJuKfCardList:PoolListBase<ModJuKfCardItem>
    {
        public ModJuKfCardList()
        {
            base.ReasonPhrase = "";
            base.Result = true;
        }
    }
}
