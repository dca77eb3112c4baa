/*
 * Data shapes for saving settings: a site id with a list of key and value string pairs.
 */
using System.Collections.Generic;

namespace TalleRel.Model.Jsons.SetCompanyInfo

{
    public class SetParameterRquestModel
    {

        public string siteid { get; set; }

        public List<SetParameterInfoTypeAndValue> settings { get; set; }
    }

    public class SetParameterInfoTypeAndValue
    {
        public string key { get; set; }
        public string value { get; set; }
    }
  
}
