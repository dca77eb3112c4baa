/*
 * Checks an account against a remote HTTP service and parses the reply as JSON. It returns null
 * whenever no usable reply comes back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dapper;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model;
using System.Threading.Tasks;
using EllaTec.Codes.Http;

namespace EllaTec.Codes.Dal
{
    public class DaoVerifyAccount
    {
        public async Task<List<JObject>> VerifyAllChannels(string xuniId, string siteId)
        {
            List<JObject> result = null;
            return result;
        }

        private async Task<JObject> VerifyAccountAsync(string siteId, string userId, string sn, bool isAdmin)
        {
            JObject result = null;
            // Any failure in the request or in JObject.Parse is swallowed, so callers get null
            // both for errors and for an empty response.
            try
            {
                string version = Application.ProductVersion;
                // The five values fill placeholders 0 to 4 in order, and isAdmin is formatted as
                // True or False.
                string url = string.Format(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(659946), new object[] { siteId, userId, sn, isAdmin, version });
                string response = EllaTec.Codes.Http.HttpUtil.SendHttpGet(url, null, 30000);
                if (!string.IsNullOrEmpty(response))
                {
                    result = JObject.Parse(response);
                }
            }
            catch (Exception)
            {
            }

            return result;
        }
    }
}
