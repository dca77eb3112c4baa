/*
 * Records a token linked to account, Swt and client identifiers, with a new GUID string as its ID
 * and creation and update times taken from the local clock when the object is built.
 */
using System;

namespace EllaTec.Codes.JsonEntity.Tecent.OpenPlatform
{
    public class Token
    {
        public string ID { get; set; }

        public string Account_ID { get; set; }

        public string Swt_ID { get; set; }

        public string Client_ID { get; set; }

        public DateTime CreatedTime { get; set; }

        public DateTime UpdateTime { get; set; }

        public Token()
        {
            this.ID = Guid.NewGuid().ToString();
            // DateTime.Now is read twice, so CreatedTime and UpdateTime can differ by a few ticks.
            this.CreatedTime = DateTime.Now;
            this.UpdateTime = DateTime.Now;
            this.Account_ID = string.Empty;
            this.Swt_ID = string.Empty;
            this.Client_ID = string.Empty;
        }
    }
}
