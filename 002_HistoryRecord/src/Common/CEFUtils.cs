/*
 * An empty public class that declares no members or behaviour.
 */
namespace HistoryRecord.Common
{
    public class CEFUtils
    {
    }
}
