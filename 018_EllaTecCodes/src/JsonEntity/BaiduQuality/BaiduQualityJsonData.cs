/*
 * Holds a status code, message text and a Data payload, each behind a plain get/set property over
 * a private field, with no checks or derived values.
 */
namespace EllaTec.Codes.JsonEntity.BaiduQuality;

public partial class BaiduQualityJsonData
{
    /// <summary>
    /// Members without explicit values count up from 0, so ok is 0, offline 1 and notauth 12, while
    /// nodata, error, nologin and httperr are pinned to 110, -1, -2 and -3.
    /// </summary>
    public enum StatusCode
    {
        ok,
        offline,
        wait,
        dontsendmsg,
        tickstimeout,
        cookiefail,
        paramerr,
        signfail,
        msgrepeat,
        fail,
        msgnote,
        notaction,
        notauth,
        nodata = 110,
        error = -1,
        nologin = -2,
        httperr = -3
    }

    /// <summary>
    /// Starts at 0, which is ok, so a new instance reports ok until status is set.
    /// </summary>
    private StatusCode _status;

    private string _msg;

    private Data _data;

    public StatusCode status
    {
        get
        {
            return _status;
        }
        set
        {
            _status = value;
        }
    }

    public string msg
    {
        get
        {
            return _msg;
        }
        set
        {
            _msg = value;
        }
    }

    public Data data
    {
        get
        {
            return _data;
        }
        set
        {
            _data = value;
        }
    }

    public BaiduQualityJsonData()
    {
        // InitializeFields(this) called a field-initialising helper that stands nowhere; the fields keep their defaults.
    }
}
