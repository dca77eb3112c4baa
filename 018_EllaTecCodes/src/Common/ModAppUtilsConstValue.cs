// The constant values that PeldetraManager.6 reads from ModAppUtilsConstValue.Instance (moved out of the repo like the
// hidden strings, as UiShowStringDef): each entry the code reads answers a placeholder made from its name.
namespace EllaTec.Codes.Common
{
    public class ModAppUtilsConstValue
    {
        public static ModAppUtilsConstValue Instance { get; } = new ModAppUtilsConstValue();

        public string ExplainPRegex { get; } = "#ModAppUtilsConstValue.ExplainPRegex";
    }
}
