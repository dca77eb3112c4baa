/*
 * Holds application-wide state (an access token, its effective time and initialization data) in
 * one lazily created shared instance that callers can also replace.
 */
using System;
using System.Runtime.CompilerServices;

namespace TalleRel.Common
{
    using TalleRel.Model;

    public class PublicData
    {
        private static PublicData publicData;

        public DateTime EffecTiveTime;
        public String StraccessToken;

  
        [MethodImpl(MethodImplOptions.NoInlining)]
        private PublicData()
        {
        }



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
            // Assigning replaces the shared instance for every caller, and assigning null makes
            // the next read create a fresh empty one.
            set
            {
                publicData = value;
            }
        }

        private FastAppInitData hr;

        public FastAppInitData InitData { get => hr; set => hr = value; }
    }
}
