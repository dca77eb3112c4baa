namespace EllaTec.Codes.Common
{
    /// <summary>
    /// The field names of a broadcast command message that DealBroadcastCommand reads. The holder stands nowhere in the
    /// repo; each key is the name the code gives it (as LRLang in LRLang.cs).
    /// </summary>
    public static class ModelField
    {
        public const string BroadcastCommandKey_Field = "BroadcastCommandKey_Field";
        public const string BroadcastCommandValue_Field = "BroadcastCommandValue_Field";
        public const string BroadcastCommandValueType_Field = "BroadcastCommandValueType_Field";
        public const string BroadcastCommandFlag_Field = "BroadcastCommandFlag_Field";
        public const string BroadcastCommandParameter_Field = "BroadcastCommandParameter_Field";
    }
}
