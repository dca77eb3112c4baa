/*
 * Defines an exception type that carries only a message, plus a static helper that throws it.
 */
using System;
using System.Windows.Forms;

namespace EllaTec.Codes.Common
{
    public class LrException : Exception
    {

        public LrException(string msg)
            : base(msg)
        {
        }

        /// <summary>
        /// 抛出自定义异常
        /// </summary>
        public static LrException ThrowException(string msg)
        {
            // This throws at once, so no value is ever returned. The return type only lets the
            // call stand where an expression is expected.
            throw new LrException(msg);
        }
    }
}
