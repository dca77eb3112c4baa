namespace TalleRel.Common
{
    /// <summary>
    /// FaceType numbers start at 1 and each later member takes the previous value plus one, up to
    /// 17 for lansexiaolian. Inserting or reordering members shifts every value after that point.
    /// Any stored or transmitted number would then map to a different face, so new members belong
    /// at the end.
    /// </summary>
    public class CommonEnum
    {
        /// <summary>
        /// 格式化头像类型
        /// </summary>
        public enum FaceType
        {
            /// <summary>
            /// 挥手
            /// </summary>
            hi = 1,
            /// <summary>
            /// 可爱
            /// </summary>
            keai,
            /// <summary>
            /// 偷笑
            /// </summary>
            touxiao,
            /// <summary>
            /// 冰冻
            /// </summary>
            bingdong,
            /// <summary>
            /// 委屈
            /// </summary>
            weiqu,
            /// <summary>
            /// 鄙视
            /// </summary>
            bishi,
            /// <summary>
            /// 闭嘴
            /// </summary>
            bizui,
            /// <summary>
            /// 猫咪
            /// </summary>
            meme,
            /// <summary>
            /// 色
            /// </summary>
            se,
            /// <summary>
            /// 问号
            /// </summary>
            wenhao,
            /// <summary>
            /// 大笑
            /// </summary>
            daxiao,
            /// <summary>
            /// 酷
            /// </summary>
            kuqi,
            /// <summary>
            /// YEAH
            /// </summary>
            yeah,
            /// <summary>
            /// 迷糊
            /// </summary>
            mihu,
            /// <summary>
            /// 汗
            /// </summary>
            han,
            /// <summary>
            /// 蓝头笑
            /// </summary>
            lantouxiao,
            /// <summary>
            /// 蓝色笑脸
            /// </summary>
            lansexiaolian,
        }
    }
}
