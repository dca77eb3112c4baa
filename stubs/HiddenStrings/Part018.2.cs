// 018 (StringUtil: colour depth / time-zone names, SoGouTGManage, ModSwtPoolSyncItem.20): a table of strings moved out of
// sight, one parameterless accessor a string; the table is not in the repo. No number is given, so each answers the
// placeholder "#<accessor name>" and decodes nothing.
namespace nOUbQC8wICq7U51HDb
{
    public static class EG0MNdfQxmKhZpiFjm
    {
        public static string AG3XSa5Dn5() => "#" + nameof(AG3XSa5Dn5);
        public static string ApV0fArpBG() => "#" + nameof(ApV0fArpBG);
        public static string BIDOwxUhZK() => "#" + nameof(BIDOwxUhZK);
        public static string FH8OrgNAxQ() => "#" + nameof(FH8OrgNAxQ);
        public static string FJ6OKtuTxm() => "#" + nameof(FJ6OKtuTxm);
        public static string FvcOvViVLq() => "#" + nameof(FvcOvViVLq);
        public static string KixOXbepB1() => "#" + nameof(KixOXbepB1);
        public static string MhPOjSMuec() => "#" + nameof(MhPOjSMuec);
        public static string MnXIpL2xTw() => "#" + nameof(MnXIpL2xTw);
        public static string Uj8Of9RGg3() => "#" + nameof(Uj8Of9RGg3);
        public static string V1uOAtyHkV() => "#" + nameof(V1uOAtyHkV);
        public static string VFmOxiJmFg() => "#" + nameof(VFmOxiJmFg);
        public static string Vwg0vH5SkJ() => "#" + nameof(Vwg0vH5SkJ);
        public static string WPE01dwrrm() => "#" + nameof(WPE01dwrrm);
        public static string WkIXKsTsB9() => "#" + nameof(WkIXKsTsB9);
        public static string XHkOZ252ee() => "#" + nameof(XHkOZ252ee);
        public static string YlaOC8fdcB() => "#" + nameof(YlaOC8fdcB);
        public static string cQBOGIpmgX() => "#" + nameof(cQBOGIpmgX);
        public static string ct2Oi3P0jh() => "#" + nameof(ct2Oi3P0jh);
        public static string epdhN2fax9() => "#" + nameof(epdhN2fax9);
        public static string g5CO8dpjVI() => "#" + nameof(g5CO8dpjVI);
        public static string hrQOSrIbFB() => "#" + nameof(hrQOSrIbFB);
        public static string jSjXm7DMQL() => "#" + nameof(jSjXm7DMQL);
        public static string jrQ09Rneb3() => "#" + nameof(jrQ09Rneb3);
        public static string krLOmu4d1D() => "#" + nameof(krLOmu4d1D);
        public static string liQhXMq2MW() => "#" + nameof(liQhXMq2MW);
        public static string m3KO9JtX8p() => "#" + nameof(m3KO9JtX8p);
        public static string mJ8OzLPBpN() => "#" + nameof(mJ8OzLPBpN);
        public static string ng3OyZ7HOZ() => "#" + nameof(ng3OyZ7HOZ);
        public static string o6DO0TCGYd() => "#" + nameof(o6DO0TCGYd);
        public static string pNsO1m9gs9() => "#" + nameof(pNsO1m9gs9);
        public static string pkaOQri2ig() => "#" + nameof(pkaOQri2ig);
        public static string ryRh0cnQp0() => "#" + nameof(ryRh0cnQp0);
        public static string spqOhqvbCX() => "#" + nameof(spqOhqvbCX);
        public static string tVQh4aYgVa() => "#" + nameof(tVQh4aYgVa);
        public static string vmuOpF03ij() => "#" + nameof(vmuOpF03ij);
        public static string xFMOaIU3td() => "#" + nameof(xFMOaIU3td);
        public static string xgJhaenGnj() => "#" + nameof(xgJhaenGnj);
        public static string y2hOVj7Y1L() => "#" + nameof(y2hOVj7Y1L);
        public static string zWuONsorAi() => "#" + nameof(zWuONsorAi);
    }
}

namespace KSC1dxCGkK6KMKgoBcL
{
    /// <summary>The obfuscator runtime's type-token resolver (018): the tokens are the lost original assembly's, so it resolves none.</summary>
    public static class VyGbwECgjHK0ZusDd6E
    {
        public static System.RuntimeTypeHandle Ss3ZXrFs88Uqh(int token) => default(System.RuntimeTypeHandle);
    }
}

/// <summary>018 (ZENNETECBusinessUtil.IsLvChongChong): the decryptor of a site id that the code hides; answers a placeholder and decodes nothing.</summary>
public sealed class BusinessUtility
{
    public static readonly BusinessUtility Instance = new BusinessUtility();
    public string Decrypt2(string cipherText) => "#" + cipherText;
}

/// <summary>018 (CefAsyncTalkTree.2): a string getter by number whose table is not in the repo; answers the placeholder "#n".</summary>
public static class APPResourceStringHelper
{
    public static string GetString(int number) => HiddenStrings.Placeholder.Of(number);
}

/// <summary>018 (CefAsyncTalkTree.2): the keys of a table of the code's strings moved out of sight.</summary>
public enum LocalString { txt_jstowinvar_resourse_low_chat_id, txt_jstowinvar_resourse_low_zhanghu_sn }

/// <summary>That table: each key answers the placeholder "#key" and decodes nothing.</summary>
public static class LocalStrings
{
    public static string Get(LocalString key) => "#" + key;
}

namespace iiVHWbxpcFlIn0HKa0
{
    /// <summary>An obfuscator runtime helper (018 CefAsyncTalkTree.14): does nothing.</summary>
    public static class XZs9tYRSutMrQHW4ww
    {
        public static object k1CjTNrc0F(object a, object c, object e, object g, object i, object k, object l) => null;
    }
}
