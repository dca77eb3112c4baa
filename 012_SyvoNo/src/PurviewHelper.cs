/*
 * Turns a string of at least 37 characters into a JSON object: each of the first 37 characters
 * becomes a one-character string value, keyed by the name of an operatorkind enum member. The
 * order of the keys is fixed by position in the code, not by the numbers in the member names.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyvoNo
{
    public class PurviewHelper
    {
        /// <summary>
        /// Returns an empty JObject when the input is null, empty or shorter than 37 characters, so
        /// callers always get an object and never null.
        /// </summary>
        public static JObject GetPurview(string strPurview)
        {
            JObject result = new JObject();

            try
            {
                // A 36-character string fails this check and gives an empty object. Characters
                // after index 36 in a longer string are ignored.
                if (!string.IsNullOrEmpty(strPurview) && strPurview.Length >= 37)
                {
                    char[] chars = strPurview.ToCharArray();

                    // Index 0 maps to k1, index 1 to k2 and index 2 to k18. For input "1" followed
                    // by 36 "0"s, k1 becomes "1" and every other key becomes "0".
                    result.Add(operatorkind.k1.ToString(), chars[0].ToString());
                    result.Add(operatorkind.k2.ToString(), chars[1].ToString());
                    result.Add(operatorkind.k18.ToString(), chars[2].ToString());
                    result.Add(operatorkind.k28.ToString(), chars[3].ToString());
                    result.Add(operatorkind.k30.ToString(), chars[4].ToString());
                    result.Add(operatorkind.k61.ToString(), chars[5].ToString());
                    result.Add(operatorkind.k10.ToString(), chars[6].ToString());
                    result.Add(operatorkind.k11.ToString(), chars[7].ToString());
                    result.Add(operatorkind.k13.ToString(), chars[8].ToString());
                    result.Add(operatorkind.k15.ToString(), chars[9].ToString());
                    result.Add(operatorkind.k17.ToString(), chars[10].ToString());
                    result.Add(operatorkind.k20.ToString(), chars[11].ToString());
                    result.Add(operatorkind.k27.ToString(), chars[12].ToString());
                    result.Add(operatorkind.k29.ToString(), chars[13].ToString());
                    result.Add(operatorkind.k35.ToString(), chars[14].ToString());
                    result.Add(operatorkind.k36.ToString(), chars[15].ToString());
                    result.Add(operatorkind.k37.ToString(), chars[16].ToString());
                    result.Add(operatorkind.k38.ToString(), chars[17].ToString());
                    result.Add(operatorkind.k39.ToString(), chars[18].ToString());
                    result.Add(operatorkind.k43.ToString(), chars[19].ToString());
                    result.Add(operatorkind.k44.ToString(), chars[20].ToString());
                    result.Add(operatorkind.k46.ToString(), chars[21].ToString());
                    result.Add(operatorkind.k49.ToString(), chars[22].ToString());
                    result.Add(operatorkind.k50.ToString(), chars[23].ToString());
                    result.Add(operatorkind.k54.ToString(), chars[24].ToString());
                    result.Add(operatorkind.k55.ToString(), chars[25].ToString());
                    result.Add(operatorkind.k60.ToString(), chars[26].ToString());
                    // From index 27 on, the keys change to a second run that starts again at lower
                    // numbers (k4, k8, k12), so inserting or reordering a line here shifts the
                    // meaning of every later position.
                    result.Add(operatorkind.k4.ToString(), chars[27].ToString());
                    result.Add(operatorkind.k8.ToString(), chars[28].ToString());
                    result.Add(operatorkind.k12.ToString(), chars[29].ToString());
                    result.Add(operatorkind.k21.ToString(), chars[30].ToString());
                    result.Add(operatorkind.k16.ToString(), chars[31].ToString());
                    result.Add(operatorkind.k24.ToString(), chars[32].ToString());
                    result.Add(operatorkind.k34.ToString(), chars[33].ToString());
                    result.Add(operatorkind.k41.ToString(), chars[34].ToString());
                    result.Add(operatorkind.k58.ToString(), chars[35].ToString());
                    result.Add(operatorkind.k63.ToString(), chars[36].ToString());
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged and not rethrown, so the method still returns
                // whatever keys were added before the failure.
                MyDeBug.debug("PurviewHelper-GetPurview:" + ex.ToString());
            }
            return result;
        }
    }
}
