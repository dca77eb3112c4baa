/*
 * Holds one mini-program card record as plain settable properties and turns it into a flat JSON
 * object through GetJson. GetJson writes each serialized field under a key spelled exactly like
 * its property. The two timestamps become formatted text rather than JSON dates. No state is
 * shared and no call order is needed, since GetJson reads the current property values each time.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
     public class ModDouyinMiniCardItem
     {
         public string card_template_id { get; set; }
         public string bisid { get; set; }
         public string openid { get; set; }
         public string app_id { get; set; }
         public string card_type { get; set; }

         public string title { get; set; }
         public string jumptype { get; set; }
         public string content { get; set; }
         public string path { get; set; }
         public string icon_media_id { get; set; }

         public string app_icon_url { get; set; }
         public string image_path { get; set; }

         public string name { get; set; }

         public string media_id { get; set; }

         public string query { get; set; }


         public string status { get; set; }
         public string reject_reasons { get; set; }
         public string authuser { get; set; }
         public int isdel { get; set; }
         public DateTime create_time { get; set; }
         public DateTime update_time { get; set; }



         /// <summary>
         /// Builds a fresh JObject on every call, so changing a property afterwards does not alter
         /// an object already returned.
         /// </summary>
         public JObject GetJson()
         {
             var jsonObj = new JObject();

             jsonObj.Add("card_template_id", card_template_id);
             jsonObj.Add("bisid", bisid);
             jsonObj.Add("openid", openid);
             jsonObj.Add("app_id", app_id);
             jsonObj.Add("card_type", card_type);

             jsonObj.Add("title", title);
             jsonObj.Add("jumptype", jumptype);
             jsonObj.Add("content", content);
             jsonObj.Add("path", path);
             jsonObj.Add("app_icon_url", app_icon_url);

             jsonObj.Add("name", name);
             jsonObj.Add("icon_media_id", icon_media_id);


             jsonObj.Add("media_id", media_id);
             jsonObj.Add("query", query);


             jsonObj.Add("status", status);
             jsonObj.Add("reject_reasons", reject_reasons);
             jsonObj.Add("authuser", authuser);
             // Written as a JSON integer, unlike the string fields around it.
             jsonObj.Add("isdel", isdel);
             // Uses a 24-hour pattern; an unset DateTime gives "0001-01-01 00:00:00".
             jsonObj.Add("create_time", create_time.ToString("yyyy-MM-dd HH:mm:ss"));
             jsonObj.Add("update_time", update_time.ToString("yyyy-MM-dd HH:mm:ss"));


             return jsonObj;
         }

     }
}
