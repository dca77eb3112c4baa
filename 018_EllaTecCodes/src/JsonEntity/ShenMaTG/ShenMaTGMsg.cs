/*
 * Describes a message as a Newtonsoft.Json contract. Thirteen string properties are written and
 * read under the keys named in their JsonProperty attributes, and one more property is kept out of
 * the JSON entirely. Most keys match their property names, but three differ, so the code and the
 * payload use different names for the same value. Each accessor is marked NoInlining and carries
 * no logic, so the type only holds data.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace EllaTec.Codes.JsonEntity.ShenMaTG;

public class ShenMaTGMsg
{
    /// <summary>
    /// JsonIgnore drops RESET in both directions: it is never written out, and a RESET key in
    /// incoming JSON is not bound. It can only hold a value that code sets directly.
    /// </summary>
    [JsonIgnore]
    public string RESET { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [JsonProperty("siteid")]
    public string siteid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    /// <summary>
    /// The JSON key is cid, not visitorid. Changing this attribute changes the payload format,
    /// while renaming the property does not.
    /// </summary>
    [JsonProperty("cid")]
    public string visitorid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    /// <summary>
    /// This property is bound to the key sid, so the JSON name differs from the property name here
    /// too.
    /// </summary>
    [JsonProperty("sid")]
    public string sessionid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [JsonProperty("aliuid")]
    public string aliuid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [JsonProperty("alisid")]
    public string alisid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [JsonProperty("msgtype")]
    public string msgtype { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [JsonProperty("msgkind")]
    public string msgkind { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    /// <summary>
    /// The property is named swtmsgid but the key is msgid, so this value appears as msgid in the
    /// payload.
    /// </summary>
    [JsonProperty("msgid")]
    public string swtmsgid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [JsonProperty("content")]
    public string content { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [JsonProperty("oname")]
    public string oname { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [JsonProperty("kfversion")]
    public string kfversion { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [JsonProperty("loginname")]
    public string loginname { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    [JsonProperty("operatetype")]
    public string operatetype { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    /// <summary>
    /// Assigns nothing, so every property starts null. Under Newtonsoft's default settings, unset
    /// properties are written as null values rather than left out.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ShenMaTGMsg()
    {
    }
}
