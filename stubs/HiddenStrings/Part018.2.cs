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
