// The obfuscator runtime hooks that these parameter models call on themselves at the end of their constructors; they
// are not in the repo and do nothing here (GUIDE.md, hidden strings: obfuscator runtime calls get stand-ins that do
// nothing).
namespace EllaTec.Codes.ChatSQL0020Model
{
    public partial class ChatWordsSQLiteParameterModel { static void npR0EeFlj45RyWwX7HcM(object instance) { } }

    public partial class LRDESQLiteParameterModel { static void TUP24rFlxkZa9M9VCsMx(object instance) { } }

    public partial class RobotTipsSQLiteParameterModel { static void AmvL5bFlBc7uA8Da4Vnd(object instance) { } }

    public partial class TrackSQLiteParameterModel { static void qWp9ovFlKxq8cZp0J0qK(object instance) { } }
}
