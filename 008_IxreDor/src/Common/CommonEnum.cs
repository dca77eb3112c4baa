/*
 * Gives the face icons the numbers 1 to 17 in the FaceType enum, which is nested in CommonEnum.
 */
using System.Web;
using System.Web.UI.WebControls;

namespace IxreDor.Common
{
    public class CommonEnum
    {
        public enum FaceType
        {
            /// <summary>
            /// Numbering starts at 1, so default(FaceType), which is 0, matches no named member.
            /// </summary>
            hi = 1,
            keai = 2,
            touxiao = 3,
            bingdong = 4,
            weiqu = 5,
            bishi = 6,
            bizui = 7,
            meme = 8,
            se = 9,
            wenhao = 10,
            daxiao = 11,
            kuqi = 12,
            yeah = 13,
            mihu = 14,
            han = 15,
            lantouxiao = 16,
            lansexiaolian = 17,
        }
    }
}
