/*
 * Holds one history chat record: identifier strings, start and end times, string counts, user
 * fields and a list of DouYinChatMsgItem entries. Each value sits behind a plain get/set property
 * over a private field, with no checks, conversion or derived values.
 */
using System;
using System.Collections.Generic;

namespace EllaTec.Codes.JsonEntity.DouYin;

public partial class DouYinHistoryChatItem
{
    private string _sid;

    private string _bisid;

    private string _cid;

    /// <summary>
    /// _starttime and _endtime start as DateTime.MinValue, and nothing here requires endtime to
    /// fall after starttime.
    /// </summary>
    private DateTime _starttime;

    private DateTime _endtime;

    private string _tick;

    /// <summary>
    /// _cmsgcount and _vmsgcount are strings, so callers must parse them before arithmetic, and
    /// nothing here checks that they hold digits.
    /// </summary>
    private string _cmsgcount;

    private string _vmsgcount;

    private string _ismobile;

    /// <summary>
    /// From here some fields are spelled differently from their properties: _dyName backs dy_name,
    /// _openId backs open_id and _chatMsg backs chat_msg.
    /// </summary>
    private string _dyName;

    private string _openId;

    private string _nickname;

    private string _talktype;

    /// <summary>
    /// Stays null until chat_msg is assigned, so code that reads the messages must handle null as
    /// well as an empty list.
    /// </summary>
    private List<DouYinChatMsgItem> _chatMsg;

    public string sid
    {
        get
        {
            return _sid;
        }
        set
        {
            _sid = value;
        }
    }

    public string bisid
    {
        get
        {
            return _bisid;
        }
        set
        {
            _bisid = value;
        }
    }

    public string cid
    {
        get
        {
            return _cid;
        }
        set
        {
            _cid = value;
        }
    }

    public DateTime starttime
    {
        get
        {
            return _starttime;
        }
        set
        {
            _starttime = value;
        }
    }

    public DateTime endtime
    {
        get
        {
            return _endtime;
        }
        set
        {
            _endtime = value;
        }
    }

    public string tick
    {
        get
        {
            return _tick;
        }
        set
        {
            _tick = value;
        }
    }

    public string cmsgcount
    {
        get
        {
            return _cmsgcount;
        }
        set
        {
            _cmsgcount = value;
        }
    }

    public string vmsgcount
    {
        get
        {
            return _vmsgcount;
        }
        set
        {
            _vmsgcount = value;
        }
    }

    public string ismobile
    {
        get
        {
            return _ismobile;
        }
        set
        {
            _ismobile = value;
        }
    }

    public string dy_name
    {
        get
        {
            return _dyName;
        }
        set
        {
            _dyName = value;
        }
    }

    public string open_id
    {
        get
        {
            return _openId;
        }
        set
        {
            _openId = value;
        }
    }

    public string nickname
    {
        get
        {
            return _nickname;
        }
        set
        {
            _nickname = value;
        }
    }

    public string talktype
    {
        get
        {
            return _talktype;
        }
        set
        {
            _talktype = value;
        }
    }

    /// <summary>
    /// The setter keeps the caller's list reference rather than a copy, so later changes to that
    /// list show through this property.
    /// </summary>
    public List<DouYinChatMsgItem> chat_msg
    {
        get
        {
            return _chatMsg;
        }
        set
        {
            _chatMsg = value;
        }
    }

    public DouYinHistoryChatItem()
    {
        // InitializeFields(this) called a field-initialising helper that stands nowhere; the fields keep their defaults.
    }
}
