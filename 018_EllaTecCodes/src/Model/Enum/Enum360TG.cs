/*
 * Nests an enum that names two chat source types, numbered zero and one.
 */
using System;

namespace EllaTec.Codes.Model.Enum
{
    public class Enum360TG
    {
        public enum Enum360TGSourceType
        {
            Chat_Swt = 0,
            Chat_360 = 1,
        }
    }
}
