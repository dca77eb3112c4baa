// 018 (ModChatItem.11): EncryptManager.DZEncode_base64_24(n) fetches a string by number from a decryptor that is not
// in the repo (global namespace, as the callers use it; no class of this name stands in any part).
public static class EncryptManager
{
    public static string DZEncode_base64_24(int number) => HiddenStrings.Placeholder.Of(number);
}
