/*
 * Keeps one usage-counter entry per supported function type in the base class's pooled list,
 * seeded with ten entries at construction. Each update call takes the writer lock, finds the first
 * entry with a matching type, increments one counter, persists through DaoAccount.SaveFunctionData
 * and then releases the lock. A type not among the seeded entries changes nothing and triggers no
 * save.
 */
using System;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod;

public class ModFunctionDataList : PoolListBase<ModFunctionDataItem>
{
    public ModFunctionDataList()
    {
        Init();
    }

    public void Init()
    {
        try
        {
            m_Lock.AcquireReaderLock(-1);

            // Clearing first means a second call to Init resets every counter to zero instead of
            // appending duplicate entries.
            m_List.Clear();

            m_List.Add(new ModFunctionDataItem(EnumSwtFunctionAuth.WeChat));
            m_List.Add(new ModFunctionDataItem(EnumSwtFunctionAuth.WeiXinXiaoChengXu));
            m_List.Add(new ModFunctionDataItem(EnumSwtFunctionAuth.BaiDuXiaoChengXu));
            m_List.Add(new ModFunctionDataItem(EnumSwtFunctionAuth.TouTiaoDouYinXiaoChengXu));
            m_List.Add(new ModFunctionDataItem(EnumSwtFunctionAuth.DouYin));
            m_List.Add(new ModFunctionDataItem(EnumSwtFunctionAuth.QuickApp));
            m_List.Add(new ModFunctionDataItem(EnumSwtFunctionAuth.WeiBo));
            m_List.Add(new ModFunctionDataItem(EnumSwtFunctionAuth.Robot));
            m_List.Add(new ModFunctionDataItem(EnumSwtFunctionAuth.KuaiShou));
            m_List.Add(new ModFunctionDataItem(EnumSwtFunctionAuth.XiaoHS));
        }
        catch
        {
        }
        finally
        {
            m_Lock.ReleaseReaderLock();
        }
    }

    /// <summary>
    /// 点击记数
    /// </summary>
    /// <param name="fa"></param>
    public void UpdateClick(EnumSwtFunctionAuth fa)
    {
        try
        {
            m_Lock.AcquireWriterLock(-1);

            foreach (var item in m_List)
            {
                if (item.FunctionType == fa)
                {
                    item.ClickCount = item.ClickCount + 1;

                    // The save runs once per increment while the writer lock is still held, so no
                    // other update can change the list until it returns.
                    DaoAccount.SaveFunctionData();
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.AddErrorLog(ex, "ModFunctionDataList.UpdateClick");
        }
        finally
        {
            // Releasing in finally frees the lock even when the save throws.
            m_Lock.ReleaseWriterLock();
        }
    }

    /// <summary>
    /// 聊天记数
    /// </summary>
    /// <param name="fa"></param>
    public void UpdateChat(EnumSwtFunctionAuth fa)
    {
        try
        {
            m_Lock.AcquireWriterLock(-1);

            foreach (var item in m_List)
            {
                if (item.FunctionType == fa)
                {
                    item.ChatCount = item.ChatCount + 1;

                    DaoAccount.SaveFunctionData();
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            // The exception is logged and swallowed, so a failed save leaves the counter already
            // incremented in memory.
            ErrorLog.AddErrorLog(ex, "ModFunctionDataList.UpdateClick" + " " + fa.ToString());
        }
        finally
        {
            m_Lock.ReleaseWriterLock();
        }
    }
}
