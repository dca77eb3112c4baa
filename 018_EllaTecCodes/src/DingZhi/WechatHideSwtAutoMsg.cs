/*
 * Returns true only when the site id exactly equals one of seven hard-coded ids; any other value,
 * including null, returns false.
 */
namespace EllaTec.Codes.DingZhi
{
    public class WechatHideSwtAutoMsg
    {
        public static bool IsHideSwtAutoMsg(string siteid)
        {
            System.Collections.Generic.List<string> listsite = new System.Collections.Generic.List<string>()
            {
                "77776600",
                "77813400",
                "77973700",
                "77986600",
                "78002700",
                "78359700",
                "78376900",
            };

            if (listsite.Contains(siteid))
                return true;

            return false;
        }
    }
}
