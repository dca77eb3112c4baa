namespace ZalneZo
{
    // The texts MisaTo.41 names from a Const class that the first commit lacks, written from its comments: an error
    // template whose "000" is the action and "111" the exception text, the two action names, and the edition name
    // (LRName) in which the voice-script and template calls send nothing.
    static class Const
    {
        internal const string LRName = "LR";
        internal const string This_Handle_Have_Error = "000出错：111";
        internal const string TXT_Del = "删除";
        internal const string TXT_Set = "设置";
    }
}
