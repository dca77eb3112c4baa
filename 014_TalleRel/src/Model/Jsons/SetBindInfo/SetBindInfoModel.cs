/*
 * Nested data shapes for an app binding: the app's package, name, id, remarks, status and qaid,
 * plus per-vendor phone credentials, each an appid and appsecret pair.
 */
namespace TalleRel.Model.Jsons.SetBindInfo
{
    public class PhoneIdAndSecretModel
    {
        public string appid { get; set; }

        public string appsecret { get; set; }
    }

    public class PhoneSetModel
    {
        /// <summary>
        /// Each vendor has its own credential pair, and a vendor left unset stays null.
        /// </summary>
        public PhoneIdAndSecretModel xiaomi { get; set; }
        public PhoneIdAndSecretModel huawei { get; set; }
        public PhoneIdAndSecretModel jinli { get; set; }
        public PhoneIdAndSecretModel meizu { get; set; }
        public PhoneIdAndSecretModel oppo { get; set; }
    }

    public class SetBindInfoModel
    {
        public string packagename { get; set; }

        public string id { get; set; }

        public string appname { get; set; }

        public string remarks { get; set; }

        public string status { get; set; }

        public string qaid { get; set; }

        public PhoneSetModel binds { get; set; }
    }
}
