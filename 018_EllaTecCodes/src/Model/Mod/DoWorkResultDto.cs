/*
 * Holds the result of a client operation: an error code and message, a timestamp, extra info text
 * and a success flag. The parameterless constructor stamps the current local time, while the
 * others take the time from the caller. IsSuccess starts false unless passed explicitly.
 */
using System;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    // 这里客户端通用返回结果
    public class DoWorkResultDto
    {
        public string ErrCode { get; set; }

        public string ErrMessage { get; set; }

        public DateTime STime { get; set; }

        public bool IsSuccess { get; set; }

        public string Info { get; set; }

        public DoWorkResultDto()
        {
            IsSuccess = false;
            STime = DateTime.Now;
        }

        public DoWorkResultDto(string errCode, DateTime sTime)
        {
            IsSuccess = false;
            ErrCode = errCode;
            STime = sTime;
        }

        public DoWorkResultDto(string errCode, DateTime sTime, string errMessage)
        {
            IsSuccess = false;
            ErrCode = errCode;
            STime = sTime;
            ErrMessage = errMessage;
        }

        public DoWorkResultDto(string errCode, DateTime sTime, string errMessage, string info)
        {
            IsSuccess = false;
            ErrCode = errCode;
            STime = sTime;
            ErrMessage = errMessage;
            Info = info;
        }

        /// <summary>
        /// Only this overload can produce a successful result, because every other constructor
        /// forces IsSuccess to false.
        /// </summary>
        public DoWorkResultDto(string errCode, DateTime sTime, string errMessage, string info, bool isSuccess)
        {
            IsSuccess = isSuccess;
            STime = sTime;
            ErrCode = errCode;
            ErrMessage = errMessage;
            Info = info;
        }
    }
}
