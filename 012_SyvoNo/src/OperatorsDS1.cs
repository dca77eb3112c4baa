/*
 * Declares an empty public class in the SyvoNo namespace, without members.
 */
namespace SyvoNo {
    public class OperatorsDS1 {
    }
}
