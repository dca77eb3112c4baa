/*
 * Holds usage counters for one function type, a click count and a chat count, and turns them into
 * a compact JSON object. Both constructors start the counters at zero.
 */
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod;

public class ModFunctionDataItem
{
    public EnumSwtFunctionAuth FunctionType { get; set; }

    public int ClickCount { get; set; }

    public int ChatCount { get; set; }

    public ModFunctionDataItem()
    {
        ClickCount = 0;
        ChatCount = 0;
    }

    /// <param name="fa"></param>
    public ModFunctionDataItem(EnumSwtFunctionAuth fa)
    {
        ClickCount = 0;
        ChatCount = 0;

        FunctionType = fa;
    }

    /// <returns></returns>
    public JObject GetJson()
    {
        var data = new JObject();

        // The enum is stored as its integer value under the short keys FP, C and M rather than as
        // its name.
        data.Add("FP", (int)FunctionType);
        data.Add("C", ClickCount);
        data.Add("M", ChatCount);

        return data;
    }
}
