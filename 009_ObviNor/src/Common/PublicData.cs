/*
 * Holds process-wide data through one lazily created instance reached via Instance: the first get
 * builds it with the private constructor, and the setter can replace it or set it to null, after
 * which the next get builds a fresh one. The instance carries a FastAppInitData object plus the
 * StraccessToken and EffecTiveTime values.
 */
using System;
using System.Diagnostics;
using ObviNor.Model;

namespace ObviNor.Common
{
    // 构造函数私有，也就不能通过new方法创建新的外部对象了
    public class PublicData
    {
        private static PublicData publicData = null;
        public static PublicData Instance
        {
            get
            {
                if (publicData == null)
                {
                    publicData = new PublicData();
                }
                return publicData;
            }
            set { publicData = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FastAppInitData dg;
        public FastAppInitData InitData
        {
            get { return dg; }
            set { dg = value; }
        }

        private PublicData()
        {

        }

        public DateTime EffecTiveTime;
        public string StraccessToken;

    }
}
