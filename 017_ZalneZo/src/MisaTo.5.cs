/*
 * Exposes handlers that page script in the embedded Chromium browser calls through V8 for robot,
 * keyword-reply, public-account and other settings, and turns each call into background work.
 * Every handler either reads the first script argument as a string or uses an empty string. It
 * then queues the matching Async method on the .NET thread pool with that string as its state, and
 * returns without waiting. No handler sets a return value on the event arguments, so the script
 * call finishes before the queued work runs. The two landing-page handlers first check
 * PublicData.Instance.APPName and do nothing when it is "Main".
 */
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using System;
using System.Threading;

namespace ZalneZo
{
    partial class MisaTo : JSObject
    {
        /// <summary>
        /// 保存参数查询到机器人参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SaveRobotpara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr = string.Empty;
            // Each clause guards the next. Length > 0 avoids an index error on a call with no
            // arguments, and the null check avoids calling ToString on a missing value.
            // IsNullOrEmpty keeps an empty result out. So save("{...}") yields that text, while
            // save() or save(null) leaves jsonStr as string.Empty. Only the first argument is
            // read, and any further ones are ignored.
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                jsonStr = e.Arguments[0].ToString();
            }
            // The worker receives jsonStr as its object state and runs on a pool thread after this
            // method has returned. The pool gives no ordering, so two quick saves may overlap or
            // finish out of order.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveRobotpara), jsonStr);
        }
        /// <summary>
        /// 保存落地页机器人关键词化数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SaveLandPageRobotKeyWordHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // String.Equals here is a case-sensitive ordinal comparison, so only exactly "Main"
            // blocks the call; "main" passes through.
            bool isBanding = PublicData.Instance.APPName.Equals("Main");
            if (isBanding)
            {
                // Returning before the argument is read means nothing is queued, and the page gets
                // no value back to tell it the save was skipped.
                return;
            }
            string jsonStr = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                jsonStr = e.Arguments[0].ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveLandPageRobotKeyWordHuaShuMsg), jsonStr);
        }
        /// <summary>
        /// 删除落地页机器人关键词化数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DeleteLandRobotKeyWordHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // This is the same guard as in the landing-page save, so in the "Main" app both the
            // save and the delete are no-ops.
            bool isBanding = PublicData.Instance.APPName.Equals("Main");
            if (isBanding)
            {
                return;
            }
            string jsonStr = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                jsonStr = e.Arguments[0].ToString();
            }
            // The delete and save workers for landing-page data are queued independently, so a
            // delete queued right after a save is not guaranteed to run after it.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDeleteLandRobotKeyWordHuaShuMsg), jsonStr);
        }
        /// <summary>
        /// 设置百度机器人
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SetBDApp(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                jsonStr = e.Arguments[0].ToString();
            }
            // Unlike the landing-page handlers, this one has no APPName check and queues its
            // worker in every app.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetBDApp), jsonStr);
        }

        /// <summary>
        /// This handler takes no input from the script: e.Arguments is not read at all.
        /// </summary>
        void GetBDApp(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The state is an empty string rather than null, so the worker receives string.Empty
            // whatever the page passes.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetBDApp), "");
        }
        /// <summary>
        /// 获取当前百度机器人参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GetRobotpara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The getters all follow this shape. Nothing from e is used, and since no return value
            // is set here, any result must reach the page by some other path.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetRobotpara), "");
        }

        /// <summary>
        /// 获取开眼乐机器人参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GetKYLpara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetKYLpara), "");
        }
        /// <summary>
        /// 保存开眼乐机器人参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SaveKYLpara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                jsonStr = e.Arguments[0].ToString();
            }
            // This is paired with GetKYLpara. Because both are queued separately, a get issued
            // right after a save may read before the save completes.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveKYLpara), jsonStr);
        }


        /// <summary>
        /// 获取万会宝机器人参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GetWKBpara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetWKBpara), "");
        }
        /// <summary>
        /// 保存万会宝机器人参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SaveWKBpara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                jsonStr = e.Arguments[0].ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveWKBpara), jsonStr);
        }

         /// <summary>
        /// 获取微信公众号数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GetWXPublic(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetWXPublic), "");
        }

        /// <summary>
        /// This mirrors GetWXPublic but queues AsyncGetKSPublic, and its arguments are likewise
        /// ignored.
        /// </summary>
        void GetKSPublic(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetKSPublic), "");
        }

        /// <summary>
        /// 获取头条设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GetTXSetting(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetTXSetting), "");
        }

             /// <summary>
        /// 保存微信公众号数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SaveWXPublicpara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                jsonStr = e.Arguments[0].ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveWXPublicpara), jsonStr);
        }

        void SaveKSPublicpara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                jsonStr = e.Arguments[0].ToString();
            }
            // The argument rule is the same as in the other savers: an absent, null or empty first
            // argument reaches AsyncSaveKSPublicpara as string.Empty.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveKSPublicpara), jsonStr);
        }

        /// <summary>
        /// 获取抖音机器人设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GetByteDanceData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetByteDanceData), "");
        }

        /// <summary>
        /// 设置抖音机器人设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SetByteDanceData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                jsonStr = e.Arguments[0].ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetByteDanceData), jsonStr);
        }

        /// <summary>
        /// 设置抖音机器人设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SetByteDanceSwitchData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                jsonStr = e.Arguments[0].ToString();
            }
            // SetByteDanceData and this handler read input identically and differ only in which
            // worker they queue.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetByteDanceSwitchData), jsonStr);
        }

        /// <summary>
        /// 保存抖音机器人关键词化数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SaveByteDanceHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                jsonStr = e.Arguments[0].ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveByteDanceHuaShuMsg), jsonStr);
        }

        /// <summary>
        /// 保存抖音机器人关键词化数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SaveByteDanceKeyWordHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                jsonStr = e.Arguments[0].ToString();
            }
            // This handler shares its summary with SaveByteDanceHuaShuMsg but queues a different
            // worker, AsyncSaveByteDanceKeyWordHuaShuMsg.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveByteDanceKeyWordHuaShuMsg), jsonStr);
        }

        /// <summary>
        /// 删除抖音机器人关键词化数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DeleteByteDanceKeyWordHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsonStr = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                jsonStr = e.Arguments[0].ToString();
            }
            // Unlike DeleteLandRobotKeyWordHuaShuMsg, this delete has no APPName guard, so it
            // queues its worker in every app, including one named "Main".
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDeleteByteDanceKeyWordHuaShuMsg), jsonStr);
        }
    }
}
