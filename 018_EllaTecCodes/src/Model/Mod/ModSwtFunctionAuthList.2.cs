/*
 * Holds a 256-slot boolean permission table whose slot 0 is unused, and CreateNew builds a fresh
 * table with slots 1 to 255 either all granted or all denied.
 */
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtFunctionAuthList
    {
        /// <summary>
        /// 第0位是不存在的
        /// </summary>
        private bool[] authList = new bool[256];

        /// <summary>
        /// 创建一个新的按照默认状态的授权记录
        /// </summary>
        /// <param name="isAuthAll"></param>
        /// <returns></returns>
        public ModSwtFunctionAuthList CreateNew(bool isAuthAll)
        {
            var result = new ModSwtFunctionAuthList();
            var loop = 0;
            if (isAuthAll)
            {
                // Index 0 is skipped, so it stays false even when isAuthAll is true.
                for (loop = 1; loop <= 0xFF; loop++)
                {
                    result.authList[loop] = true;
                }
            }
            else
            {
                for (loop = 1; loop <= 0xFF; loop++)
                {
                    result.authList[loop] = false;
                }
            }

            return result;
        }

    }
}
