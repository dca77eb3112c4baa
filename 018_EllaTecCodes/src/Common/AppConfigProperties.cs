namespace EllaTec.Codes.Common
{
    // The attribute names of AppConfig.xml that AppConfigClass reads and writes (the user's id on each element, the
    // chat input's last message that is kept out of the saved settings): the holders stand nowhere in the repo; each
    // value is the name the code gives the constant, in lower case.
    public static class BaseProperty
    {
        public const string COL_UID = "uid";
    }

    public static class DataPropertyChatInput
    {
        public const string COL_LAST_INPUT_MSG = "last_input_msg";
    }
}
