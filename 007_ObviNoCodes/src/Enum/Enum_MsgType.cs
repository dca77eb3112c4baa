/*
 * Defines message type codes that run consecutively from 100 to 115, so the default value 0
 * matches no member.
 */
using System;

namespace ObviNo.Codes.Enum
{
    public enum Enum_MsgType
    {
        Text = 100,
        Image = 101,
        Voice = 102,
        Video = 103,
        Location = 104,
        Evaluate = 105,
        Shake = 106,
        ImageText = 107,
        Link = 108,
        Subscribe = 109,
        UnSubscribe = 110,
        ScanQRCode = 111,
        ScanQRCodeSubscribe = 112,
        EventLocation = 113,
        MenuClick = 114,
        MenuView = 115
    }
}
