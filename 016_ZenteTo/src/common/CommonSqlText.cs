/*
 * Holds the SQL text that a SQLite-backed client runs to list customers and conversations, to
 * create and probe its tables, and to rebuild per-customer and per-day figures. The rebuild is
 * keyed by a sync flag put into {0}. Account and message rows carrying that flag feed
 * Weibo_UpdateTempData, Weibo_ConcatData and the weibo_temp staging table. Each Insert...Temp
 * statement pairs with the Update...Temp statement that copies its staged value. The
 * UpdateQueryData statements then move the results into Weibo_QueryData. Statistics statements
 * group Weibo_QueryData by begin date into Weibo_StatisticsQueryDataTemp, and later statements
 * copy those counts into the event and customer-type tables.
 */
using System.Linq;

namespace ZenteTo.Common
{
    /// <summary>
    /// Only constants live here. In GetHistoryDataWeiboListSqlTextNew, {0} and {1} replace an empty
    /// name and head image, {4} filters Weibo_QueryData rows, and {2} {3} filter the derived set.
    /// In that derived set, the raw MsgBeginTimeQuery, MsgEndTimeQuery and AllMsgCount can be
    /// compared, while MsgBeginTime and MsgEndTime are strftime text. In
    /// GetHistoryDataContainMsgAndCommentSqlText, {0} is the customer UID on either side, {4} the
    /// company, {3} and {1} the name and image defaults, and {2} a trailing filter. Its four UNION
    /// ALL branches must keep one column order, padding absent columns with '' or null. The 'where
    /// 1=1' prefix lets appended fragments begin with 'and'.
    /// </summary>
    public class CommonSqlText
    {
        #region 数据查询-客户列表
        /// <summary>
        /// 获取客户列表-最新
        /// </summary>
        public const string GetHistoryDataWeiboListSqlTextNew = @"
select data.ID, 
data.Company_UID, 
data.UID, 
replace(data.Name,'""','“') as Name, 
replace(data.Fensi_BackupName,'""','“') as Fensi_BackupName, 
replace(data.Fensi_BackupRemark,'""','“') as Fensi_BackupRemark,
data.MsgBeginTimeQuery, 
data.MsgBeginTime, 
data.MsgEndTimeQuery, 
data.MsgEndTime, 
replace(data.FirstCustomer,'""','“') as FirstCustomer, 
replace(data.AllCustomer,'""','“') as AllCustomer, 
replace(data.FirstSourceType,'""','“') as FirstSourceType, 
replace(data.Company_Name,'""','“') as Company_Name, 
replace(data.Company_Name_Simple,'""','“') as Company_Name_Simple, 
replace(data.Fensi_Type,'""','“') as Fensi_Type, 
data.Fensi_MsgCount_Total, 
data.Customer_MsgCount_Total, 
data.Field_1, 
data.Remark, 
data.Ticks, 
data.Create_Time, 
data.Update_Time, 
data.Profile_Image_URL,
data.Field_2,
data.Field_3, Field_4,Field_5,Field_6 as LastService,Field_7 as LastServiceTime,Field_8 as IsLeavePhoneNumber,Field_9 as PhoneNumbers
from
(SELECT  ID, Company_UID, UID, CASE WHEN ifnull(Name, '') = '' THEN '{0}' ELSE Name END AS Name, Fensi_BackupName, 
                   Fensi_BackupRemark, MsgBeginTime as MsgBeginTimeQuery, strftime('%Y-%m-%d %H:%M:%S', MsgBeginTime) as MsgBeginTime, MsgEndTime as MsgEndTimeQuery, strftime('%Y-%m-%d %H:%M:%S', MsgEndTime) as MsgEndTime, FirstCustomer, AllCustomer, FirstSourceType, Company_Name, 
                   Company_Name_Simple, Fensi_Type, Fensi_MsgCount_Total, Customer_MsgCount_Total, Field_1,Field_2,Field_3,Field_4,Field_5,Field_6,Field_7,Field_8,Field_9, Remark, Ticks, Create_Time, Update_Time, 
CASE WHEN ifnull(Field_1, '') = '' THEN '{1}' ELSE Field_1 END AS Profile_Image_URL,
ifnull(Fensi_MsgCount_Total,0)+ifnull(Customer_MsgCount_Total,0) as AllMsgCount
FROM Weibo_QueryData
where 1=1 {4}
) data
where 1=1 {2} {3}";
        #endregion

        #region 数据查询-查看对话内容
        /// <summary>
        /// 获取查看对话内容的Sql
        /// </summary>
        public const string GetHistoryDataContainMsgAndCommentSqlText = @"
select t.ID,
t.Msg_Follow,
t.Msg_Description,
t.Msg_Type,
t.Msg_SubType,
t.Receiver_ID, 
replace(t.ReceiverName,'""','“') as ReceiverName,
replace(t.ReceiverBackUpName,'""','“') as ReceiverBackUpName,
t.ReceiverHeadImageUrl,
t.Sender_ID,
replace(t.SenderName,'""','“') as SenderName,
replace(t.SenderBackUpName,'""','“') as SenderBackUpName,
t.SenderHeadImageUrl,
replace(t.SWT_CS_ID,'""','“') as SWT_CS_ID,
replace(t.SWT_CS_Name,'""','“') as SWT_CS_Name,
t.SWT_MsgType,
t.Created_at,
t.Session_ID,
replace(t.Msg_Text,'""','“') as Msg_Text,
t.Msg_Data,
replace(t.Msg_Data_UrlEncode,'""','“') as Msg_Data_UrlEncode,
t.Msg_Full,
'Access_TokenInfoInDBForQuery' as AccessToken,
t.Send_State,
t.State,
t.Ticks,
t.Create_Time,  
t.Update_Time,
t.Comment_ID,
t.Comment_RootID,
t.Comment_Floor_Number,
replace(t.Comment_Text,'""','“') as Comment_Text,
replace(t.Comment_Original_Text,'""','“') as Comment_Original_Text,
t.Comment_User_UID,
replace(t.Comment_User_Name,'""','“') as Comment_User_Name,
t.Comment_Reply_CommentID,
replace(t.Comment_Reply_CommentText,'""','“') as Comment_Reply_CommentText,
t.Comment_Reply_User_UID,
replace(t.Comment_Reply_User_Name,'""','“') as Comment_Reply_User_Name,
t.Comment_CreateTime,
t.Attitude_ID,
t.Attitude_Type,
t.SourceAllowClick,
t.Attitude_Mask,
t.Attitude,
t.Attitude_UserID,
replace(t.Attitude_User_Name,'""','“') as Attitude_User_Name,
t.Attitude_CreateTime,
t.Status_ID,
replace(t.Status_Text,'""','“')  as Status_Text,
t.Status_User_UID,
replace(t.Status_User_Name,'""','“') as Status_User_Name,
t.Status_CreateTime
from 
(
-- 接收、回复普通私信消息
select msg.ID,
msg.Msg_Follow,
msg.Msg_Description,
msg.Msg_Type,
msg.Msg_SubType,
msg.Receiver_ID, 
case when ifnull(recever.Name,'')='' then '{3}' else recever.Name end as ReceiverName,
recever.Fensi_BackupName as ReceiverBackUpName,
case when ifnull(recever.Profile_Image_URL,'')='' then '{1}' else recever.Profile_Image_URL end as ReceiverHeadImageUrl,
msg.Sender_ID,
case when ifnull(sender.Name,'')='' then '{3}' else sender.Name end as SenderName,
sender.Fensi_BackupName as SenderBackUpName,
case when ifnull(sender.Profile_Image_URL,'')='' then '{1}' else sender.Profile_Image_URL end as SenderHeadImageUrl,
msg.SWT_CS_ID,
msg.SWT_CS_Name,
msg.SWT_MsgType,
msg.Created_at,
msg.Session_ID,
msg.Msg_Text,
msg.Msg_Data,
msg.Msg_Data_UrlEncode,
msg.Msg_Full,
msg.Send_State,
msg.State,
msg.Ticks,
msg.Create_Time,  
msg.Update_Time,
'' as Comment_ID,
'' as Comment_RootID,
0 as Comment_Floor_Number,
'' as Comment_Text,
'' as Comment_Original_Text,
'' as Comment_User_UID,
'' as Comment_User_Name,
'' as Comment_Reply_CommentID,
'' as Comment_Reply_CommentText,
'' as Comment_Reply_User_UID,
'' as Comment_Reply_User_Name,
null as Comment_CreateTime,
'' as Attitude_ID,
'' as Attitude_Type,
'' as SourceAllowClick,
'' as Attitude_Mask,
'' as Attitude,
'' as Attitude_UserID,
'' as Attitude_User_Name,
null as Attitude_CreateTime,
'' as Status_ID,
'' as Status_Text,
'' as Status_User_UID,
'' as Status_User_Name,
null as Status_CreateTime
from Weibo_MsgInfo msg
LEFT JOIN Weibo_AccountInfo recever on recever.UID=msg.Receiver_ID and recever.Company_UID=msg.Company_UID
LEFT JOIN Weibo_AccountInfo sender on sender.UID=msg.Sender_ID  and sender.Company_UID=msg.Company_UID
where msg.Msg_Type in ('text','position','voice','image','articles','video')
and (msg.Send_State ='1' or (msg.Send_State ='0' and msg.State ='3'))
and (msg.Receiver_ID='{0}' or msg.Sender_ID='{0}')
and msg.Company_UID='{4}'

union ALL

--事件消息（目前只包含 关注取消关注事件消息，点击 菜单事件消息 待功能实现后 再添加）
select msg.ID,
msg.Msg_Follow, 
msg.Msg_Description, 
msg.Msg_Type, 
msg.Msg_SubType,  
msg.Receiver_ID, 
case when ifnull(recever.Name,'')='' then '{3}' else recever.Name end as ReceiverName,
recever.Fensi_BackupName as ReceiverBackUpName,
case when ifnull(recever.Profile_Image_URL,'')='' then '{1}' else recever.Profile_Image_URL end as ReceiverHeadImageUrl,
msg.Sender_ID, 
case when ifnull(sender.Name,'')='' then '{3}' else sender.Name end as SenderName,
sender.Fensi_BackupName as SenderBackUpName,
case when ifnull(sender.Profile_Image_URL,'')='' then '{1}' else sender.Profile_Image_URL end as SenderHeadImageUrl,
msg.SWT_CS_ID, 
msg.SWT_CS_Name, 
msg.SWT_MsgType,
msg.Created_at,
msg.Session_ID,
msg.Msg_Text,  
msg.Msg_Data,  
msg.Msg_Data_UrlEncode,
msg.Msg_Full, 
msg.Send_State,
msg.State, 
msg.Ticks,
msg.Create_Time,  
msg.Update_Time,
'' as Comment_ID,
'' as Comment_RootID,
0 as Comment_Floor_Number,
'' as Comment_Text,
'' as Comment_Original_Text,
'' as Comment_User_UID,
'' as Comment_User_Name,
'' as Comment_Reply_CommentID,
'' as Comment_Reply_CommentText,
'' as Comment_Reply_User_UID,
'' as Comment_Reply_User_Name,
null as Comment_CreateTime,
'' as Attitude_ID,
'' as Attitude_Type,
'' as SourceAllowClick,
'' as Attitude_Mask,
'' as Attitude,
'' as Attitude_UserID,
'' as Attitude_User_Name,
null as Attitude_CreateTime,
'' as Status_ID,
'' as Status_Text,
'' as Status_User_UID,
'' as Status_User_Name,
null as Status_CreateTime
from Weibo_MsgInfo msg
LEFT JOIN Weibo_AccountInfo recever on recever.UID=msg.Receiver_ID  and recever.Company_UID=msg.Company_UID
LEFT JOIN Weibo_AccountInfo sender on sender.UID=msg.Sender_ID  and sender.Company_UID=msg.Company_UID
where msg.Msg_Type='event'
and (msg.Send_State ='1' or (msg.Send_State ='0' and msg.State ='3'))
and (msg.Receiver_ID='{0}' or msg.Sender_ID='{0}')
and msg.Company_UID='{4}'

union all

--点赞消息
select msg.ID,
msg.Msg_Follow, 
msg.Msg_Description, 
msg.Msg_Type, 
msg.Msg_SubType, 
msg.Receiver_ID, 
case when ifnull(recever.Name,'')='' then '{3}' else recever.Name end as ReceiverName,
recever.Fensi_BackupName as ReceiverBackUpName,
case when ifnull(recever.Profile_Image_URL,'')='' then '{1}' else recever.Profile_Image_URL end as ReceiverHeadImageUrl,
msg.Sender_ID, 
case when ifnull(sender.Name,'')='' then '{3}' else sender.Name end as SenderName,
sender.Fensi_BackupName as SenderBackUpName,
case when ifnull(sender.Profile_Image_URL,'')='' then '{1}' else sender.Profile_Image_URL end as SenderHeadImageUrl,
msg.SWT_CS_ID, 
msg.SWT_CS_Name, 
msg.SWT_MsgType,
msg.Created_at,
msg.Session_ID,
msg.Msg_Text,  
'' as Msg_Data,  
'' as Msg_Data_UrlEncode,
msg.Msg_Full,  
msg.Send_State,
msg.State, 
msg.Ticks,
msg.Create_Time,  
msg.Update_Time,
'' as Comment_ID,
'' as Comment_RootID,
0 as Comment_Floor_Number,
'' as Comment_Text,
'' as Comment_Original_Text,
'' as Comment_User_UID,
'' as Comment_User_Name,
'' as Comment_Reply_CommentID,
'' as Comment_Reply_CommentText,
'' as Comment_Reply_User_UID,
'' as Comment_Reply_User_Name,
null as Comment_CreateTime,
attitude.Attitude_ID as Attitude_ID,
attitude.Attitude_Type as Attitude_Type,
attitude.SourceAllowClick as SourceAllowClick,
attitude.Attitude_Mask as Attitude_Mask,
attitude.Attitude as Attitude,
attitude.Attitude_UserID as Attitude_UserID,
case when ifnull(attitudetuser.Name,'')='' then '{3}' else attitudetuser.Name end as Attitude_User_Name,
attitude.Attitude_CreateTime as Attitude_CreateTime,
status.Status_ID,
status.Status_Text,
status.Status_User_UID,
case when ifnull(statususer.Name,'')='' then '{3}' else statususer.Name end as Status_User_Name,
status.Status_CreateTime
from Weibo_MsgInfo msg
LEFT JOIN Weibo_AccountInfo recever on recever.UID=msg.Receiver_ID and  recever.Company_UID=msg.Company_UID
LEFT JOIN Weibo_AccountInfo sender on sender.UID=msg.Sender_ID and  sender.Company_UID=msg.Company_UID
LEFT JOIN Weibo_AttitudesInfo attitude
on attitude.Attitude_ID=msg.Msg_Data and attitude.Company_UID=msg.Company_UID
LEFT JOIN Weibo_StatusInfo status
on status.Status_ID=msg.Msg_Data_UrlEncode and status.Company_UID=msg.Company_UID
LEFT JOIN Weibo_AccountInfo attitudetuser on attitudetuser.UID=attitude.Attitude_UserID and attitudetuser.Company_UID=attitude.Company_UID
LEFT JOIN Weibo_AccountInfo statususer on statususer.UID=status.Status_User_UID and statususer.Company_UID=status.Company_UID
where msg.Msg_Type = 'attitude'
and (msg.Send_State ='1' or (msg.Send_State ='0' and msg.State ='3'))
and (msg.Receiver_ID='{0}' or msg.Sender_ID='{0}')
and msg.Company_UID='{4}'

union all

-- 接收、回复评论消息
select msg.ID,
msg.Msg_Follow, 
msg.Msg_Description, 
msg.Msg_Type, 
msg.Msg_SubType, 
msg.Receiver_ID, 
case when ifnull(recever.Name,'')='' then '{3}' else recever.Name end as ReceiverName,
recever.Fensi_BackupName as ReceiverBackUpName,
case when ifnull(recever.Profile_Image_URL,'')='' then '{1}' else recever.Profile_Image_URL end as ReceiverHeadImageUrl,
msg.Sender_ID, 
case when ifnull(sender.Name,'')='' then '{3}' else sender.Name end as SenderName,
sender.Fensi_BackupName as SenderBackUpName,
case when ifnull(sender.Profile_Image_URL,'')='' then '{1}' else sender.Profile_Image_URL end as SenderHeadImageUrl,
msg.SWT_CS_ID, 
msg.SWT_CS_Name, 
msg.SWT_MsgType,
msg.Created_at,
msg.Session_ID,
msg.Msg_Text,  
'' as Msg_Data,  
'' as Msg_Data_UrlEncode,
msg.Msg_Full,  
msg.Send_State,
msg.State, 
msg.Ticks,
msg.Create_Time,  
msg.Update_Time,
case when msg.Ticks=0 then msg.Msg_Data else comment.Comment_ID end as Comment_ID,
comment.Comment_RootID,
comment.Comment_Floor_Number,
comment.Comment_Text,
comment.Comment_Original_Text,
comment.Comment_User_UID,
case when ifnull(commentuser.Name,'')='' then '{3}' else commentuser.Name end as Comment_User_Name,
comment.Comment_Reply_CommentID,
case when msg.Ticks=0 then msg.Msg_Full else comment.Comment_Reply_CommentText end as Comment_Reply_CommentText,
commentreply.Comment_User_UID as Comment_Reply_User_UID,
case when ifnull(commentreplyuser.Name,'')='' then '{3}' else commentreplyuser.Name end as Comment_Reply_User_Name,
comment.Comment_CreateTime,
'' as Attitude_ID,
'' as Attitude_Type,
'' as SourceAllowClick,
'' as Attitude_Mask,
'' as Attitude,
'' as Attitude_UserID,
'' as Attitude_User_Name,
null as Attitude_CreateTime,
status.Status_ID,
status.Status_Text,
status.Status_User_UID,
case when ifnull(statususer.Name,'')='' then '{3}' else statususer.Name end as Status_User_Name,
status.Status_CreateTime
from Weibo_MsgInfo msg
LEFT JOIN Weibo_AccountInfo recever on recever.UID=msg.Receiver_ID and  recever.Company_UID=msg.Company_UID
LEFT JOIN Weibo_AccountInfo sender on sender.UID=msg.Sender_ID and  sender.Company_UID=msg.Company_UID
LEFT JOIN Weibo_CommentsInfo comment
on comment.Comment_ID=msg.Msg_Data and  comment.Company_UID=msg.Company_UID
LEFT JOIN Weibo_CommentsInfo commentreply
on commentreply.Comment_ID=comment.Comment_Reply_CommentID and  commentreply.Company_UID=comment.Company_UID
LEFT JOIN Weibo_StatusInfo status
on status.Status_ID=msg.Msg_Data_UrlEncode  and  status.Company_UID=msg.Company_UID
LEFT JOIN Weibo_AccountInfo commentuser on commentuser.UID=comment.Comment_User_UID  and  commentuser.Company_UID=comment.Company_UID
LEFT JOIN Weibo_AccountInfo commentreplyuser on commentreplyuser.UID=commentreply.Comment_User_UID  and  commentreplyuser.Company_UID=commentreply.Company_UID
LEFT JOIN Weibo_AccountInfo statususer on statususer.UID=status.Status_User_UID and  statususer.Company_UID=status.Company_UID
where msg.Msg_Type = 'comment'
and (msg.Send_State ='1' or (msg.Send_State ='0' and msg.State ='3'))
and (msg.Receiver_ID='{0}' or msg.Sender_ID='{0}')
and msg.Company_UID='{4}'
) t
where 1=1 
{2}
order by datetime(t.Create_Time) desc,t.ID desc
";
        #endregion

        #region 清理数据

        /// <summary>
        /// 清除Msg中Weibo_MsgInfo，Weibo_StatusCountInfo，Weibo_CustomerInfo表中所有Ticks=0的数据
        /// </summary>
        public const string ClearMsgTableTicksIsZeroDataSqlText = @"
delete from Weibo_MsgInfo where Ticks = 0;
delete from Weibo_StatusCountInfo where Ticks = 0;
delete from Weibo_CustomerInfo where Ticks = 0;
";

        #endregion

        #region 创建及插入临时表记录

        /// <summary>
        /// 临时表创建
        /// </summary>
        public const string UpdateTempTableCreateSql = @"CREATE TABLE ""Weibo_UpdateTempData"" (
        ""ID""  integer PRIMARY KEY AUTOINCREMENT NOT NULL,
        ""Company_UID""  text NOT NULL,
        ""UID""  text NOT NULL,
        ""OfflineMsgFlag""  integer DEFAULT 0,
        ""FensiMsgCountTotal""  integer DEFAULT 0,
        ""KfMsgCountTotal""  integer DEFAULT 0,
        ""AllMsgType""  text DEFAULT NULL,
        ""AllKfs""  text DEFAULT NULL,
        ""FirstMsgType""  text DEFAULT NULL,
        ""FirstKfName""  text DEFAULT NULL,
        ""MsgEndTime""  datetime,
        ""MsgBeginTime""  datetime,
        ""CreateTime""  datetime,
        ""UpdateTime""  datetime,
        ""FensiName""  text DEFAULT NULL,
        ""FensiBackupName""  text DEFAULT NULL,
        ""Remark""  text DEFAULT NULL,
        ""FensiType""  text DEFAULT NULL,
        ""FensiHeadImg""  text DEFAULT NULL,
        ""AcountCreateTime""  datetime,
        ""LastServiceTime""  text DEFAULT NULL,
        ""LastService""  text DEFAULT NULL
        );
        CREATE UNIQUE INDEX ""Weibo_UpdateTempData_Index1""
        ON ""Weibo_UpdateTempData"" (""Company_UID"" ASC, ""UID"" ASC);
        ";

        /// <summary>
        /// Weibo_ConcatData keeps one row per distinct value per customer.
        /// UpdateConcatDataInfo_MsgType writes DataType 1 with a mapped source type, and
        /// UpdateConcatDataInfo_AllCustomer writes DataType 2 with a customer-service ID, both
        /// through replace INTO. Index2 is unique over Company_UID, UID, DataType and
        /// DataTypeValue, so re-running a batch replaces a matching row, giving it a new ID and
        /// Create_Time, instead of adding one. Both fillers drop NULL and empty values first.
        /// Index1 serves the group_concat lookups in UpdateTempAllResourceTypeNew and
        /// UpdateTempAllCustomerNew, which join the values into one comma list. For example, rows
        /// 'text' and 'follow' give 'text,follow', in no set order.
        /// </summary>
        public const string ConcatDataTableCreateSql = @"CREATE TABLE ""Weibo_ConcatData"" (
        ""ID""  integer PRIMARY KEY AUTOINCREMENT NOT NULL,
        ""Company_UID""  text NOT NULL,
        ""UID""  text NOT NULL,
        ""DataType""  integer DEFAULT 0,
        ""DataTypeValue""  text DEFAULT NULL,
        ""Create_Time""  datetime,
        ""Update_Time""  datetime
        );
        CREATE INDEX [Weibo_ConcatData_Index1] ON [Weibo_ConcatData] ([Company_UID], [UID], [DataType]);
        CREATE UNIQUE INDEX [Weibo_ConcatData_Index2] ON [Weibo_ConcatData] ([Company_UID], [UID], [DataType], [DataTypeValue]);
        ";

        /// <summary>
        /// 临时表创建
        /// </summary>
        public const string StatisticsQueryDataTempTableCreateSql = @"CREATE TABLE [Weibo_StatisticsQueryDataTemp] (
    [ID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [Company_UID] text NOT NULL,
    [CountDate] datetime NOT NULL,
    [TypeInfo] text NOT NULL,
    [DataType] text,
    [DataTypeValue] integer DEFAULT 0,
    [CreateTime] datetime,
    [UpdateTime] datetime
);
CREATE UNIQUE INDEX [Weibo_StatisticsQueryDataTemp_Index1] ON [Weibo_StatisticsQueryDataTemp] ([Company_UID], [CountDate], [TypeInfo], [DataType]);
        ";

        /// <summary>
        /// 更新临时表数据
        /// </summary>
        public const string UpdateTempDataFensiInfo = @"replace INTO Weibo_UpdateTempData
                (Company_UID, UID,FensiName,FensiBackupName,Remark,FensiType,FensiHeadImg,AcountCreateTime,LastService,LastServiceTime)
                select Company_UID, UID, Name as FensiName, Fensi_BackupName as FensiBackupName, Fensi_BackupRemark as Remark, 
                Remark as FensiType,Profile_Image_URL as FensiHeadImg,Create_Time as AcountCreateTime,Subscribe_Flag as LastService,Verified_Reason as LastServiceTime
                from Weibo_AccountInfo where Syncflag = '{0}';";

        /// <summary>
        /// 更新临时表数据-来自消息表
        /// </summary>
        public const string UpdateTempDataFensiInfoFromMsgTable = @"replace INTO Weibo_UpdateTempData
                (Company_UID, UID,FensiName,FensiBackupName,Remark,FensiType,FensiHeadImg,AcountCreateTime,LastService,LastServiceTime)
                select Company_UID, UID, Name as FensiName, Fensi_BackupName as FensiBackupName, Fensi_BackupRemark as Remark, 
                Remark as FensiType,Profile_Image_URL as FensiHeadImg,Create_Time as AcountCreateTime,Subscribe_Flag as LastService,Verified_Reason as LastServiceTime
                from Weibo_AccountInfo 
                where UID in
(
select aaa.fensiid
from
(
SELECT  Receiver_ID as fensiid
FROM     Weibo_MsgInfo 
WHERE Syncflag = '{0}' 
AND (Send_State ='1' or (Send_State ='0' and State ='3')) 
GROUP BY fensiid

union all

SELECT  Sender_ID as fensiid
FROM     Weibo_MsgInfo 
WHERE Syncflag = '{0}' 
and (Send_State ='1' or (Send_State ='0' and State ='3')) 
GROUP BY fensiid
) aaa
group by aaa.fensiid
)";

        /// <summary>
        /// Weibo_ConcatData表更新Sql-消息来源
        /// </summary>
        public const string UpdateConcatDataInfo_MsgType = @"replace INTO Weibo_ConcatData (Company_UID, UID,DataType,DataTypeValue,Create_Time,Update_Time)
select data.Company_UID as Company_UID,data.fensiid as UID,1 as DataType,data.resourceType as DataTypeValue,'{1}' as Create_Time,'{2}' as Update_Time
from
(
SELECT Company_UID, Receiver_ID as fensiid, CASE WHEN Msg_Type = 'event' THEN  
                                CASE WHEN Msg_SubType = 'follow' then 'follow'
                                WHEN Msg_SubType = 'unfollow' then 'unfollow'
                                WHEN Msg_SubType = 'scan' then 'scan'
                                WHEN Msg_SubType = 'scan_follow' then 'scan'
                                WHEN Msg_SubType = 'click' then 'click'
                                WHEN Msg_SubType = 'view' then 'click'
                                ELSE Msg_SubType END
                            WHEN Msg_Type = 'text' THEN 'text' 
                            WHEN Msg_Type = 'voice' THEN 'text' 
                            WHEN Msg_Type = 'video' THEN 'text' 
                            WHEN Msg_Type = 'position' THEN 'text'  
                            WHEN Msg_Type = 'image' THEN 'text'  
                            WHEN Msg_Type = 'articles' THEN 'text'  
                            ELSE Msg_Type END as resourceType
FROM     Weibo_MsgInfo
WHERE Syncflag = '{0}' 
AND (Send_State ='1' or (Send_State ='0' and State ='3'))
GROUP BY Company_UID,fensiid, resourceType

union all

SELECT  Company_UID,Sender_ID as fensiid, CASE WHEN Msg_Type = 'event' THEN  
                                CASE WHEN Msg_SubType = 'follow' then 'follow'
                                WHEN Msg_SubType = 'unfollow' then 'unfollow'
                                WHEN Msg_SubType = 'scan' then 'scan'
                                WHEN Msg_SubType = 'scan_follow' then 'scan'
                                WHEN Msg_SubType = 'click' then 'click'
                                WHEN Msg_SubType = 'view' then 'click'
                                ELSE Msg_SubType END
                            WHEN Msg_Type = 'text' THEN 'text' 
                            WHEN Msg_Type = 'voice' THEN 'text' 
                            WHEN Msg_Type = 'video' THEN 'text' 
                            WHEN Msg_Type = 'position' THEN 'text'  
                            WHEN Msg_Type = 'image' THEN 'text'  
                            WHEN Msg_Type = 'articles' THEN 'text'  
                            ELSE Msg_Type END as resourceType
FROM     Weibo_MsgInfo
WHERE Syncflag = '{0}' 
AND (Send_State ='1' or (Send_State ='0' and State ='3'))
GROUP BY Company_UID,fensiid, resourceType
)  data
where ifnull(data.resourceType,'')!=''
group by data.Company_UID,data.fensiid,data.resourceType;";

        /// <summary>
        /// Weibo_ConcatData表更新Sql-客服
        /// </summary>
        public const string UpdateConcatDataInfo_AllCustomer = @"replace INTO Weibo_ConcatData (Company_UID, UID,DataType,DataTypeValue,Create_Time,Update_Time)
select data.Company_UID as Company_UID,data.fensiid as UID,2 as DataType,data.csname as DataTypeValue,'{1}' as Create_Time,'{2}' as Update_Time
from
(
SELECT  Company_UID,Receiver_ID as fensiid, SWT_CS_ID AS csname
FROM     Weibo_MsgInfo
WHERE Syncflag = '{0}' 
and Send_State ='1'
and Msg_Follow = '2'
GROUP BY Company_UID,fensiid, csname
) data 
where ifnull(data.csname,'')!=''
group by data.Company_UID,data.fensiid,data.csname;";

        /// <summary>
        /// Every Weibo_QueryData row is visited because there is no WHERE clause. Each column is
        /// looked up again in Weibo_UpdateTempData by Company_UID and UID, and that table's unique
        /// index allows at most one match. ifnull keeps the current value when there is no staged
        /// row or the staged value is NULL, but a staged empty string does overwrite. The staged
        /// values come from UpdateTempDataFensiInfo or UpdateTempDataFensiInfoFromMsgTable. Those
        /// copy the account Remark into FensiType and Profile_Image_URL into FensiHeadImg, so
        /// Field_1 receives the head image and Create_Time the account's creation time.
        /// UpdateQueryDataAllData makes the same assignments inside its larger single statement.
        /// </summary>
        public const string UpdateQueryDataFensiInfoNew = @"update Weibo_QueryData 
set Name = ifnull((select FensiName from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),Name),
    Fensi_BackupName = ifnull((select FensiBackupName from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),Fensi_BackupName),
    Fensi_BackupRemark = ifnull((select Remark from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),Fensi_BackupRemark),
    Fensi_Type = ifnull((select FensiType from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),Fensi_Type),
    Field_1 = ifnull((select FensiHeadImg from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),Field_1),
    Create_Time = ifnull((select AcountCreateTime from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),Create_Time);
";

        /// <summary>
        /// Weibo_QueryData BeginTime
        /// </summary>
        public const string UpdateQueryDataBeginTime = @"update Weibo_QueryData 
set MsgBeginTime = ifnull((select MsgBeginTime from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),MsgBeginTime) 
where ifnull(MsgBeginTime,'')=''";

        /// <summary>
        /// Weibo_QueryData  EndTime
        /// </summary>
        public const string UpdateQueryDataEndTime = @"update Weibo_QueryData 
set MsgEndTime = ifnull((select MsgEndTime from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),MsgEndTime) 
;";

        /// <summary>
        /// Weibo_QueryData  FirstCustomer
        /// </summary>
        public const string UpdateQueryDataFirstCustomer = @"update Weibo_QueryData 
set FirstCustomer = ifnull((select FirstKfName from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),FirstCustomer) 
where ifnull(FirstCustomer,'')='';";

        /// <summary>
        /// Weibo_QueryData  AllCustomer
        /// </summary>
        public const string UpdateQueryDataAllCustomer = @"update Weibo_QueryData 
set AllCustomer = ifnull((select AllKfs from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),AllCustomer);";

        /// <summary>
        /// Weibo_QueryData  FirstSourceType
        /// </summary>
        public const string UpdateQueryDataFirstSourceType = @"update Weibo_QueryData 
set FirstSourceType = ifnull((select FirstMsgType from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),FirstSourceType) 
where ifnull(FirstSourceType,'')='';";

        /// <summary>
        /// Weibo_QueryData  Fensi_MsgCount_Total
        /// </summary>
        public const string UpdateQueryDataFensiMsgCountTotal = @"update Weibo_QueryData 
set Fensi_MsgCount_Total = ifnull(Fensi_MsgCount_Total,0) + ifnull((select FensiMsgCountTotal from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),0)
;";

        /// <summary>
        /// Weibo_QueryData  Customer_MsgCount_Total
        /// </summary>
        public const string UpdateQueryDataCustomerMsgCountTotal = @"update Weibo_QueryData 
set Customer_MsgCount_Total = ifnull(Customer_MsgCount_Total,0) + ifnull((select KfMsgCountTotal from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),0);";

        /// <summary>
        /// Weibo_QueryData  Field_2
        /// </summary>
        public const string UpdateQueryDataOfflineMsgFlag = @"update Weibo_QueryData 
set Field_2 = ifnull((select OfflineMsgFlag from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),Field_2);";

        /// <summary>
        /// Weibo_QueryData  Field_4
        /// </summary>
        public const string UpdateQueryDataAllMsgType = @"update Weibo_QueryData 
set Field_4 = ifnull((select AllMsgType from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),Field_4);";

        /// <summary>
        /// Weibo_QueryData  Field_6
        /// </summary>
        public const string UpdateQueryDataLastService = @"update Weibo_QueryData 
set Field_6 = ifnull((select LastService from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),Field_6) 
;";

        /// <summary>
        /// Weibo_QueryData  Field_7
        /// </summary>
        public const string UpdateQueryDataLastServiceTime = @"update Weibo_QueryData 
set Field_7 = ifnull((select LastServiceTime from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID),Field_7) 
;";

        /// <summary>
        /// Weibo_QueryData  Field_5
        /// </summary>
        public const string UpdateQueryDataChatKind = @"update weibo_querydata set Field_5 = ifnull((SELECT  Extend_Field3 as chatKind
FROM Weibo_CustomerInfo custom where  (custom.UID=Weibo_QueryData.UID  and custom.Company_UID=Weibo_QueryData.Company_UID)),'')";

        /// <summary>
        /// 关联查询临时表更新所有数据-Weibo_QueryData
        /// </summary>
        public const string UpdateQueryDataAllData = @"
update Weibo_QueryData 
set 
MsgBeginTime = ifnull((select MsgBeginTime from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),MsgBeginTime),
MsgEndTime = ifnull((select MsgEndTime from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),MsgEndTime),
FirstCustomer = ifnull((select FirstKfName from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),FirstCustomer),
FirstSourceType = ifnull((select FirstMsgType from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),FirstSourceType),
Fensi_MsgCount_Total = ifnull(Fensi_MsgCount_Total,0) + ifnull((select FensiMsgCountTotal from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),0),
Customer_MsgCount_Total = ifnull(Customer_MsgCount_Total,0) + ifnull((select KfMsgCountTotal from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),0),
Field_6 = ifnull((select LastService from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),Field_6),
Field_7 = ifnull((select LastServiceTime from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),Field_7),
Field_5 = ifnull((SELECT  Extend_Field3 as chatKind FROM Weibo_CustomerInfo custom where custom.UID=Weibo_QueryData.UID  and custom.Company_UID=Weibo_QueryData.Company_UID limit 1),''),
AllCustomer = ifnull((select AllKfs from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),AllCustomer),
Field_4 = ifnull((select AllMsgType from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),Field_4),
Name = ifnull((select FensiName from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),Name),
Fensi_BackupName = ifnull((select FensiBackupName from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),Fensi_BackupName),
Fensi_BackupRemark = ifnull((select Remark from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),Fensi_BackupRemark),
Fensi_Type = ifnull((select FensiType from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),Fensi_Type),
Field_1 = ifnull((select FensiHeadImg from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),Field_1),
Create_Time = ifnull((select AcountCreateTime from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID limit 1),Create_Time)
where exists(select * from Weibo_UpdateTempData where Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID);
";

        /// <summary>
        /// Weibo_QueryData  Field_8 & Field_9 客户回传字段1和2-电话号码
        /// </summary>
        public const string UpdateQueryDataPhoneNumber = @"update Weibo_QueryData 
set Field_8 = ifnull((select Extend_Field6 from Weibo_CustomerInfo
                where Syncflag = '{0}' 
                and Company_UID=Weibo_QueryData.Company_UID 
                and UID=Weibo_QueryData.UID limit 1),Field_8),
Field_9 = ifnull((select Extend_Field5 from Weibo_CustomerInfo
                where Syncflag = '{0}' 
                and Company_UID=Weibo_QueryData.Company_UID 
                and UID=Weibo_QueryData.UID limit 1),Field_9)
where exists(select * from Weibo_CustomerInfo where Syncflag = '{0}' and Company_UID = Weibo_QueryData.Company_UID and UID = Weibo_QueryData.UID);
";

        /// <summary>
        /// 临时表镶旭-beginTime
        /// </summary>
        public const string InsertTempBeginTime = @"insert into weibo_temp
    (company_uid,uid,updatefield) select aa.Company_UID,aa.UID,min(aa.updatefield) as updatefield
from
(
select msg.Company_UID as Company_UID,msg.Receiver_ID as UID,
min(msg.Created_at) as updatefield
                                    from Weibo_MsgInfo msg
                                    where Syncflag = '{0}'
                                    and (msg.Send_State ='1' or (msg.Send_State ='0' and msg.State ='3'))
group by msg.Company_UID,msg.Receiver_ID

union all

select msg.Company_UID as Company_UID,msg.Sender_ID as UID,
min(msg.Created_at) as updatefield
                                    from Weibo_MsgInfo msg
                                    where Syncflag = '{0}'
                                    and (msg.Send_State ='1' or (msg.Send_State ='0' and msg.State ='3'))
group by msg.Company_UID,msg.Sender_ID
) aa
group by aa.Company_UID,aa.UID;";

        /// <summary>
        /// Copies the earliest message time staged by InsertTempBeginTime into
        /// Weibo_UpdateTempData, so InsertTempBeginTime must run just before this. That insert
        /// takes min(Created_at) per customer, first over received and sent messages separately and
        /// then over their union. For example, a customer who received a message at 10:05 and sent
        /// one at 09:30 in the batch gets 09:30. The 'only when empty' guard keeps an existing
        /// start time. Rows just rewritten by replace INTO lost their MsgBeginTime, so they take
        /// the staged value. With no staged row, the scalar subquery gives NULL.
        /// </summary>
        public const string UpdateTempBeginTime = @"update Weibo_UpdateTempData
             set MsgBeginTime=(select updatefield as MsgBeginTime
from weibo_temp
where company_uid = Weibo_UpdateTempData.company_uid and uid=Weibo_UpdateTempData.uid) where ifnull(Weibo_UpdateTempData.MsgBeginTime,'')='';";

        /// <summary>
        /// 临时表镶旭-endTime
        /// </summary>
        public const string InsertTempEndTime = @"insert into weibo_temp
    (company_uid,uid,updatefield) select aa.Company_UID,aa.UID,max(aa.updatefield) as updatefield
from
(
select msg.Company_UID as Company_UID,msg.Receiver_ID as UID,
max(msg.Created_at) as updatefield
                                    from Weibo_MsgInfo msg
                                    where Syncflag = '{0}'
                                    and (msg.Send_State ='1' or (msg.Send_State ='0' and msg.State ='3'))
group by msg.Company_UID,msg.Receiver_ID

union all

select msg.Company_UID as Company_UID,msg.Sender_ID as UID,
max(msg.Created_at) as updatefield
                                    from Weibo_MsgInfo msg
                                    where Syncflag = '{0}'
                                    and (msg.Send_State ='1' or (msg.Send_State ='0' and msg.State ='3'))
group by msg.Company_UID,msg.Sender_ID
) aa
group by aa.Company_UID,aa.UID;";

        /// <summary>
        /// Unlike UpdateTempBeginTime, there is no guard, so every Weibo_UpdateTempData row takes
        /// the latest time staged by InsertTempEndTime, which is the max of Created_at over
        /// received and sent messages. A customer with no staged row gets NULL here.
        /// UpdateQueryDataEndTime and UpdateQueryDataAllData then keep the Weibo_QueryData end time
        /// through ifnull, so the shown end time only moves when the batch has that customer's
        /// messages. The lower-case column names match the declared ones because SQLite identifiers
        /// ignore case.
        /// </summary>
        public const string UpdateTempEndTime = @"update Weibo_UpdateTempData
             set MsgEndTime=(select updatefield as MsgEndTime
from weibo_temp
where company_uid = Weibo_UpdateTempData.company_uid and uid=Weibo_UpdateTempData.uid);";

        /// <summary>
        /// 临时表镶旭-FirstCustomer
        /// </summary>
        public const string InsertTempFirstCustomer = @"insert into weibo_temp (Company_UID,uid,updatefield)

SELECT   Company_UID, Receiver_ID AS uid, SWT_CS_ID AS updatefield
FROM      Weibo_MsgInfo
WHERE   Syncflag = '{0}' and (Msg_Follow = '2') AND (Send_State = 1) 
GROUP BY Company_UID, uid ORDER BY Created_at;";

        /// <summary>
        /// Takes the value InsertTempFirstCustomer staged: an SWT_CS_ID from messages with
        /// Msg_Follow '2' and Send_State 1, keyed by Receiver_ID. The guard fills FirstKfName only
        /// when it is NULL or empty, and UpdateQueryDataFirstCustomer applies the same guard on
        /// Weibo_QueryData. A first customer-service value recorded there is therefore never
        /// replaced by later batches. The guard on this table only holds back rows that kept their
        /// FirstKfName, because UpdateTempDataFensiInfo's replace INTO resets that column.
        /// InsertTempFirstCustomer's rows must be the only ones in weibo_temp for a key when this
        /// runs.
        /// </summary>
        public const string UpdateTempFirstCustomer = @"update Weibo_UpdateTempData
             set FirstKfName=(select updatefield as FirstKfName
from weibo_temp
where company_uid = Weibo_UpdateTempData.company_uid and uid=Weibo_UpdateTempData.uid) where ifnull(Weibo_UpdateTempData.FirstKfName,'')='';";

        /// <summary>
        /// 临时表镶旭-FirstSourceType（消息来源）
        /// </summary>
        public const string InsertTempFirstSourceType = @"
insert into weibo_temp
    (company_uid,uid,updatefield)

SELECT company_uid,sender_id as uid,  CASE WHEN Msg_Type = 'event' THEN  
                                                              CASE WHEN Msg_SubType = 'follow' then 'follow'
                                                              WHEN Msg_SubType = 'unfollow' then 'unfollow'
                                                              WHEN Msg_SubType = 'scan' then 'scan'
                                                              WHEN Msg_SubType = 'scan_follow' then 'scan'
                                                              WHEN Msg_SubType = 'click' then 'click'
                                                              WHEN Msg_SubType = 'view' then 'click'
                                                              ELSE Msg_SubType END
                                                         WHEN Msg_Type = 'text' THEN 'text' 
                                                         WHEN Msg_Type = 'voice' THEN 'text' 
                                                         WHEN Msg_Type = 'video' THEN 'text' 
                                                         WHEN Msg_Type = 'position' THEN 'text'  
                                                         WHEN Msg_Type = 'image' THEN 'text'  
                                                         WHEN Msg_Type = 'articles' THEN 'text'  
                                                         ELSE Msg_Type END as updatefield
                                                FROM     Weibo_MsgInfo
                                                WHERE Syncflag = '{0}' and   (Msg_Follow = '1') 
                                                and (Send_State = '1')
group by company_uid,uid
ORDER BY Created_at ;";

        /// <summary>
        /// Reads the source type InsertTempFirstSourceType staged from messages with Msg_Follow '1'
        /// and Send_State '1', keyed by sender_id. Event subtypes map follow, unfollow, scan and
        /// click to themselves, scan_follow to scan and view to click, and other subtypes pass
        /// through. Messages of type text, voice, video, position, image and articles all become
        /// 'text', and other types keep Msg_Type. For example, a customer whose staged message is a
        /// 'voice' message gets FirstMsgType 'text'. That value later feeds FirstSourceType and the
        /// DataType 'text' counts behind TextCount. Only empty FirstMsgType values are filled.
        /// </summary>
        public const string UpdateTempFirstSourceType = @"update Weibo_UpdateTempData
             set FirstMsgType=(select updatefield as FirstMsgType
from weibo_temp
where company_uid = Weibo_UpdateTempData.company_uid and uid=Weibo_UpdateTempData.uid ) where ifnull(Weibo_UpdateTempData.FirstMsgType,'')='' ;";

        /// <summary>
        /// 临时表镶旭-FensiMsgCountTotal
        /// </summary>
        public const string InsertTempFensiMsgCount = @"INSERT INTO Weibo_Temp
                (Company_UID, UID, UpdateField)
SELECT   Company_UID, Sender_ID AS uid, COUNT(1) AS updatefiled
FROM      Weibo_MsgInfo
WHERE  Syncflag = '{0}' and (Msg_Follow = '1') AND (Send_State = '1')
GROUP BY Company_UID, uid;";

        /// <summary>
        /// Every Weibo_UpdateTempData row gets the count InsertTempFensiMsgCount staged, or 0 when
        /// that customer sent nothing in the batch. The count covers messages with Msg_Follow '1'
        /// and Send_State '1', per Sender_ID and Syncflag. The INSERT maps by its column list, so
        /// the select alias does not matter. The figure counts this batch only.
        /// UpdateQueryDataFensiMsgCountTotal and UpdateQueryDataAllData add it to the existing
        /// total, so a total of 5 with 3 staged becomes 8, and applying the same batch twice adds
        /// it twice.
        /// </summary>
        public const string UpdateTempFensiMsgCount = @"update Weibo_UpdateTempData
             set FensiMsgCountTotal=ifnull((select updatefield as FensiMsgCountTotal
from weibo_temp
where company_uid = Weibo_UpdateTempData.company_uid and uid=Weibo_UpdateTempData.uid),0);";

        /// <summary>
        /// 临时表镶旭-KfMsgCountTotal
        /// </summary>
        public const string InsertTempCustomerMsgCount = @"INSERT INTO Weibo_Temp
                (Company_UID, UID, UpdateField)
SELECT   Company_UID, Receiver_ID AS uid, COUNT(1) AS updatefield
FROM      Weibo_MsgInfo msg
WHERE  Syncflag = '{0}' and (Msg_Follow = '2' OR
                Msg_Follow = '3') AND (Send_State = '1')
GROUP BY Company_UID, uid;";

        /// <summary>
        /// Sets KfMsgCountTotal from InsertTempCustomerMsgCount. That insert counts messages with
        /// Msg_Follow '2' or '3' and Send_State '1' per Receiver_ID, so the figure is messages sent
        /// to the customer rather than by them. A customer with no staged row gets 0, which keeps
        /// the later addition into Customer_MsgCount_Total a no-op for them. That addition is
        /// cumulative, so the staged count must cover only messages not yet added. For example, 2
        /// customer-service replies in the batch raise a stored 10 to 12.
        /// </summary>
        public const string UpdateTempCustomerMsgCount = @"update Weibo_UpdateTempData
             set KfMsgCountTotal=ifnull((select updatefield as KfMsgCountTotal
from weibo_temp
where company_uid = Weibo_UpdateTempData.company_uid and uid=Weibo_UpdateTempData.uid),0);";

        /// <summary>
        /// 临时表镶旭-AllMsgType
        /// </summary>
        public const string UpdateTempAllResourceTypeNew = @"
UPDATE  Weibo_UpdateTempData
SET  AllMsgType = (
select group_concat(DataTypeValue) as allkfnames
from Weibo_ConcatData
where Company_UID = Weibo_UpdateTempData.Company_UID
and UID=Weibo_UpdateTempData.UID
and DataType=1
group by  Company_UID,UID,DataType
 ) ;";

        /// <summary>
        /// 临时表镶旭-AllCustomer
        /// </summary>
        public const string UpdateTempAllCustomerNew = @"
UPDATE  Weibo_UpdateTempData
SET  AllKfs = (
select group_concat(DataTypeValue) as allkfnames
from Weibo_ConcatData
where Company_UID = Weibo_UpdateTempData.Company_UID
and UID=Weibo_UpdateTempData.UID
and DataType=2
group by  Company_UID,UID,DataType
 ) ;";

        /// <summary>
        /// 临时表镶旭-OfflineMsgFlag
        /// </summary>
        public const string UpdateTempOfflineFlagNew = @"update weibo_querydata set field_2 = (SELECT   '3' AS flag
FROM      (SELECT   MAX(Created_at) AS Created_at
                 FROM      Weibo_MsgInfo fansmsg
                 WHERE   (Msg_Follow = '1') AND (Company_UID = weibo_querydata.company_uid) AND (State = '3') AND (Sender_ID = weibo_querydata.uid) AND
                                  (Created_at >
                                     (SELECT   MAX(Created_at) AS Created_at
                                      FROM      Weibo_MsgInfo servicemsg
                                      WHERE   (Msg_Follow <> '1') AND (Company_UID = weibo_querydata.company_uid) AND (Receiver_ID = weibo_querydata.uid)))) 
                derivedtbl_1
WHERE   (Created_at IS NOT NULL)),Field_3= (datetime('now'))";
        #endregion

        #region 转移客户数据
        /// <summary>
        /// 插入查询表数据Sql
        /// </summary>
        public const string InsertQueryDataSql = @"INSERT INTO Weibo_QueryData (Company_UID, UID,Name,Fensi_BackupName,Fensi_BackupRemark,Company_Name,Company_Name_Simple,Fensi_Type,Field_1, 
                                                Create_Time)
                                                SELECT  a.Company_UID, 
                                                a.UID,
                                                case when ifnull(a.Name,'')='' then '{0}' 
                                                else a.Name end as Name,
                                                a.Fensi_BackupName,
                                                a.Fensi_BackupRemark, 
                                                c.Name as Company_Name,
                                                c.Fensi_BackupName as Company_Name_Simple,
                                                a.Remark as Fensi_Type,
                                                a.Profile_Image_URL as Field_1,
                                                datetime('now') as Create_Time
                                                FROM    Weibo_AccountInfo a
                                                LEFT JOIN (select e.Name,e.Fensi_BackupName,e.Company_UID, e.UID from Weibo_AccountInfo e where e.Company_UID=e.UID and e.UID in ({1})) c on a.Company_UID=c.Company_UID and a.Company_UID=c.UID
                                                LEFT JOIN Weibo_QueryData b on a.Company_UID=b.Company_UID and a.UID=b.UID
                                                where a.Syncflag='{2}' and ifnull(b.Company_UID,'')='' and ifnull(b.UID,'')='' and a.Company_UID!=a.UID";

        /// <summary>
        /// 压缩数据库Sql
        /// </summary>
        public const string ShrinkSqliteDBSqlText = @"VACUUM";
        #endregion

        #region 状态

        /// <summary>
        /// Fetches at most one row, so it costs little even on a large table. It still succeeds
        /// with zero rows on an empty table, while SQLite raises a 'no such table' error when the
        /// table is absent. It can therefore tell only whether Weibo_StatusCountInfo exists, not
        /// whether it holds data; StatusCountTableCreateSql creates the table it probes.
        /// </summary>
        public const string CheckStatusCountTable = @"select * from Weibo_StatusCountInfo limit 1";
        /// <summary>
        /// The unique index on Company_UID, Status_ID and CountDate allows one count row per status
        /// per day. Index2 on Ticks supports the 'Ticks = 0' delete in
        /// ClearMsgTableTicksIsZeroDataSqlText, and Index3 serves lookups by company and status.
        /// State defaults to 1. Because the column has TEXT affinity, that default is stored as '1'
        /// and matches the State='1' filters in the status read queries. SQLite does not enforce
        /// NVARCHAR lengths. The text holds several statements, so the executor must run all of
        /// them for the indexes to exist.
        /// </summary>
        public const string StatusCountTableCreateSql = @"CREATE TABLE ""Weibo_StatusCountInfo"" (
""ID""  INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
""Company_UID""  NVARCHAR(20) NOT NULL,
""Status_ID""  NVARCHAR(50) NOT NULL,
""Status_SimpleName""  TEXT,
""CountDate""  datetime NOT NULL,
""CommentNum""  INTEGER DEFAULT 0,
""LikeNum""  INTEGER DEFAULT 0,
""TransferNum""  INTEGER DEFAULT 0,
""StatisticsTime""  datetime,
""State""  NVARCHAR(2) NOT NULL DEFAULT 1,
""Remark""  TEXT,
""Ticks""  INTEGER,
""Operate_Flag""  NVARCHAR(2),
""Create_Time""  datetime,
""Update_Time""  datetime
);

CREATE UNIQUE INDEX ""Weibo_StatusCountInfo_Index1""
ON ""Weibo_StatusCountInfo"" (""Company_UID"" ASC, ""Status_ID"" ASC, ""CountDate"" ASC);

CREATE INDEX ""Weibo_StatusCountInfo_Index2""
ON ""Weibo_StatusCountInfo"" (""Ticks"" ASC);

CREATE INDEX ""Weibo_StatusCountInfo_Index3""
ON ""Weibo_StatusCountInfo"" (""Company_UID"" ASC, ""Status_ID"" ASC);";

        #endregion

        #region 

        /// <summary>
        /// Probes whether Weibo_StatisticsEvent exists. It returns at most one row and errors only
        /// when the table is missing, so an empty table passes.
        /// </summary>
        public const string CheckStatisticsEventTable = @"select * from Weibo_StatisticsEvent limit 1";
        /// <summary>
        /// Probes whether the Weibo_UpdateTempData table exists, which UpdateTempTableCreateSql
        /// creates. The customer rebuild statements write that table through replace INTO and read
        /// it one row per Company_UID and UID.
        /// </summary>
        public const string CheckUpdateTempTable = @"select * from Weibo_UpdateTempData limit 1";
        /// <summary>
        /// Probes whether Weibo_ConcatData exists, which ConcatDataTableCreateSql creates.
        /// UpdateConcatDataInfo_MsgType and UpdateConcatDataInfo_AllCustomer both need it.
        /// </summary>
        public const string CheckConcatDataTable = @"select * from Weibo_ConcatData limit 1";
        /// <summary>
        /// Probes whether Weibo_StatisticsQueryDataTemp exists, which
        /// StatisticsQueryDataTempTableCreateSql creates. The daily statistics updates read their
        /// counts from it, so it must exist before InsertStatisticsQueryDataTempData_FensiType or
        /// InsertStatisticsQueryDataTempData_MsgType runs.
        /// </summary>
        public const string CheckStatisticsQueryDataTempTable = @"select * from Weibo_StatisticsQueryDataTemp limit 1";
        /// <summary>
        /// Probes whether Weibo_StatisticsEventHour exists, the hourly table that UpdateSXDataNew
        /// writes; StatisticsEventHourTableCreateSql creates it.
        /// </summary>
        public const string CheckStatisticsEventHourTable = @"select * from Weibo_StatisticsEventHour limit 1";
        /// <summary>
        /// The unique index allows one row per company per CountDate. The shown statements only
        /// UPDATE this table, so a date's row must already exist to receive counts. UpdateSXData,
        /// UpdateCommentData, UpdateAttitudeData, UpdateFollowData, UpdateUnFollowData and
        /// UpdateMenuData fill TextCount, CommentCount, AttitudeCount, FollowCount, UnfollowCount
        /// and MenuCount from staged DataType text, comment, attitude, follow, unfollow and click.
        /// GetDailyDataEvent sums every count column, Field1 to Field10 included, but reads only
        /// rows with State '1'. State has no default, so rows inserted without it stay out of those
        /// sums.
        /// </summary>
        public const string StatisticsEventTableCreateSql = @"CREATE TABLE ""Weibo_StatisticsEvent"" (
""ID""  integer PRIMARY KEY AUTOINCREMENT NOT NULL,
""Company_UID""  text NOT NULL,
""CountDate""  datetime NOT NULL,
""CommentCount""  integer DEFAULT 0,
""FollowCount""  integer DEFAULT 0,
""UnfollowCount""  integer DEFAULT 0,
""MenuCount""  integer DEFAULT 0,
""TextCount""  integer DEFAULT 0,
""AttitudeCount""  integer DEFAULT 0,
""Field1""  integer DEFAULT 0,
""Field2""  integer DEFAULT 0,
""Field3""  integer DEFAULT 0,
""Field4""  integer DEFAULT 0,
""Field5""  integer DEFAULT 0,
""Field6""  integer DEFAULT 0,
""Field7""  integer DEFAULT 0,
""Field8""  INTEGER DEFAULT 0,
""Field9""  INTEGER DEFAULT 0,
""Field10""  INTEGER DEFAULT 0,
""Remark""  text,
""State""  int,
""CreateTime""  datetime,
""UpdateTime""  datetime
);
CREATE UNIQUE INDEX ""Weibo_StatisticsEvent_Index1""
ON ""Weibo_StatisticsEvent"" (""Company_UID"" ASC, ""CountDate"" ASC);
";
        /// <summary>
        /// Same layout as Weibo_StatisticsEvent, but CountDate here is compared as a full datetime,
        /// so its rows hold hour-level times. The unique index allows one row per company per
        /// CountDate. UpdateSXDataNew writes TextCount and UpdateTime only for rows at or after the
        /// hour in {0}. It counts Weibo_QueryData rows whose FirstSourceType is '私信' and whose
        /// datetime(MsgBeginTime) lies in that hour and equals the row's datetime(CountDate). A row
        /// with no match gets 0.
        /// </summary>
        public const string StatisticsEventHourTableCreateSql = @"CREATE TABLE ""Weibo_StatisticsEventHour"" (
""ID""  integer PRIMARY KEY AUTOINCREMENT NOT NULL,
""Company_UID""  text NOT NULL,
""CountDate""  datetime NOT NULL,
""CommentCount""  integer DEFAULT 0,
""FollowCount""  integer DEFAULT 0,
""UnfollowCount""  integer DEFAULT 0,
""MenuCount""  integer DEFAULT 0,
""TextCount""  integer DEFAULT 0,
""AttitudeCount""  integer DEFAULT 0,
""Field1""  integer DEFAULT 0,
""Field2""  integer DEFAULT 0,
""Field3""  integer DEFAULT 0,
""Field4""  integer DEFAULT 0,
""Field5""  integer DEFAULT 0,
""Field6""  integer DEFAULT 0,
""Field7""  integer DEFAULT 0,
""Field8""  INTEGER DEFAULT 0,
""Field9""  INTEGER DEFAULT 0,
""Field10""  INTEGER DEFAULT 0,
""Remark""  text,
""State""  int,
""CreateTime""  datetime,
""UpdateTime""  datetime
);
CREATE UNIQUE INDEX ""Weibo_StatisticsEventHour_Index1""
ON ""Weibo_StatisticsEventHour"" (""Company_UID"" ASC, ""CountDate"" ASC);
";

        /// <summary>
        /// Probes whether Weibo_StatisticsFensiType exists; it returns at most one row and only a
        /// missing table makes it fail.
        /// </summary>
        public const string CheckStatisticsFensiTypeTable = @"select * from Weibo_StatisticsFensiType limit 1";
        /// <summary>
        /// Probes whether Weibo_StatisticsFensiTypeHour exists, which
        /// StatisticsFensiTypeHourTableCreateSql creates.
        /// </summary>
        public const string CheckStatisticsFensiTypeHourTable = @"select * from Weibo_StatisticsFensiTypeHour limit 1";
        /// <summary>
        /// Holds per-day counts of customers by type. The unique index allows one row per company,
        /// CountDate, FensiTypeID and FensiTypeName, and Index2 and Index3 cover the leading
        /// columns used for filtering by company, date and name. UpdateFensiTypeData matches staged
        /// TypeInfo '1' rows on DataType equal to this table's Remark, so Remark must hold the
        /// Fensi_Type value being counted. Each staged value is the number of Weibo_QueryData rows
        /// with that type whose MsgBeginTime falls on the date. State is NOT NULL without a
        /// default, and GetDailyDataKeHuType and GetDailyDataKeHuTypeTotal read only State '1'.
        /// </summary>
        public const string StatisticsFensiTypeTableCreateSql = @"CREATE TABLE [Weibo_StatisticsFensiType] (
    [ID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [Company_UID] text NOT NULL,
    [CountDate] datetime NOT NULL,
    [FensiTypeID] text NOT NULL,
    [FensiTypeName] text NOT NULL,
    [FensiTypeCount] integer DEFAULT 0,
    [State] int NOT NULL,
    [Remark] text,
    [CreateTime] datetime,
    [UpdateTime] datetime
);
CREATE INDEX ""Weibo_StatisticsFensiType_Index3""
ON ""Weibo_StatisticsFensiType"" (""Company_UID"" ASC, ""CountDate"" ASC, ""FensiTypeName"" ASC);
CREATE INDEX ""Weibo_StatisticsFensiType_Index2""
ON ""Weibo_StatisticsFensiType"" (""Company_UID"" ASC, ""CountDate"" ASC);
CREATE UNIQUE INDEX ""Weibo_StatisticsFensiType_Index1""
ON ""Weibo_StatisticsFensiType"" (""Company_UID"" ASC, ""CountDate"" ASC,""FensiTypeID"" ASC, ""FensiTypeName"" ASC);
";

        /// <summary>
        /// Hourly twin of Weibo_StatisticsFensiType with the same columns, indexes and State rule;
        /// no statement here writes its counts. The unique index still limits it to one row per
        /// company, CountDate, FensiTypeID and FensiTypeName, and both FensiTypeName and State must
        /// be supplied on insert.
        /// </summary>
        public const string StatisticsFensiTypeHourTableCreateSql = @"CREATE TABLE [Weibo_StatisticsFensiTypeHour] (
    [ID] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [Company_UID] text NOT NULL,
    [CountDate] datetime NOT NULL,
    [FensiTypeID] text NOT NULL,
    [FensiTypeName] text NOT NULL,
    [FensiTypeCount] integer DEFAULT 0,
    [State] int NOT NULL,
    [Remark] text,
    [CreateTime] datetime,
    [UpdateTime] datetime
);
CREATE INDEX ""Weibo_StatisticsFensiTypeHour_Index3""
ON ""Weibo_StatisticsFensiTypeHour"" (""Company_UID"" ASC, ""CountDate"" ASC, ""FensiTypeName"" ASC);
CREATE INDEX ""Weibo_StatisticsFensiTypeHour_Index2""
ON ""Weibo_StatisticsFensiTypeHour"" (""Company_UID"" ASC, ""CountDate"" ASC);
CREATE UNIQUE INDEX ""Weibo_StatisticsFensiTypeHour_Index1""
ON ""Weibo_StatisticsFensiTypeHour"" (""Company_UID"" ASC, ""CountDate"" ASC,""FensiTypeID"" ASC, ""FensiTypeName"" ASC);
";

        #endregion

        #region 客户资料

        /// <summary>
        /// Probes whether Weibo_CustomerInfo exists before CustomerInfoTableCreateSql is used; an
        /// empty table still passes.
        /// </summary>
        public const string CheckCustomerInfo = @"select * from Weibo_CustomerInfo limit 1";

        /// <summary>
        /// ID is a text primary key, and InsertCustomerInfoSql fills it with Weibo_AccountInfo.ID
        /// for each account lacking a profile. That insert skips rows where Company_UID equals UID
        /// and uses a left join to leave existing profiles alone. Company_UID and UID are unique
        /// twice over, by the constraint and by Index1, so there is one profile per customer.
        /// Extend_Field3 is read as the chat kind, Extend_Field1 and Extend_Field2 as profile name
        /// and remark, and Extend_Field6 and Extend_Field5 feed Field_8 and Field_9. Index2 serves
        /// the 'Ticks = 0' delete.
        /// </summary>
        public const string CustomerInfoTableCreateSql = @"
CREATE TABLE ""Weibo_CustomerInfo"" (
""ID""  nvarchar(50) NOT NULL,
""Company_UID""  nvarchar(20) NOT NULL,
""UID""  nvarchar(20) NOT NULL,
""ContactTel"" TEXT,
""QQInfo"" TEXT,
""WXInfo"" TEXT,
""MailBoxInfo"" TEXT,
""CustomerTypeID"" TEXT,
""CustomerTypeName"" TEXT,
""FavoriteFlag"" TEXT,
""Tags"" TEXT,
""GroupID"" TEXT,
""GroupName"" TEXT,
""Extend_Field1"" TEXT,
""Extend_Field2"" TEXT,
""Extend_Field3"" TEXT,
""Extend_Field4"" TEXT,
""Extend_Field5"" TEXT,
""Extend_Field6"" TEXT,
""Extend_Field7"" TEXT,
""Extend_Field8"" TEXT,
""Extend_Field9"" TEXT,
""Extend_Field10"" TEXT,
""Ticks""  nvarchar(50),
""Operate_Flag""  nvarchar(2),
""Create_Time""  datetime,
""Update_Time""  datetime,
PRIMARY KEY (""ID"" ASC),
CONSTRAINT ""Weibo_CustomerInfo_Unique1"" UNIQUE (""Company_UID"" ASC, ""UID"" ASC)
);
CREATE UNIQUE INDEX ""Weibo_CustomerInfo_Index1""
ON ""Weibo_CustomerInfo"" (""Company_UID"" ASC, ""UID"" ASC);
CREATE INDEX ""Weibo_CustomerInfo_Index2""
ON ""Weibo_CustomerInfo"" (""Ticks"" ASC);
";

        #endregion

        #region 统计1

        /// <summary>
        /// 更新统计表数据 - 使用了Weibo_StatisticsQueryDataTemp 临时表
        /// </summary>
        public const string UpdateSXDataNew = @"update Weibo_StatisticsEventHour
set TextCount=ifnull(
(
select datatemp.num
from
(
SELECT Company_UID,datetime(MsgBeginTime) as riqi, count(1) as num
FROM Weibo_QueryData
WHERE FirstSourceType = '私信'
and datetime(MsgBeginTime)>=datetime('{0}') and datetime(MsgBeginTime)<datetime('{0}','+1 hour')
group by Company_UID,datetime(MsgBeginTime)
) datatemp
where datatemp.Company_UID=Weibo_StatisticsEventHour.Company_UID
and datatemp.riqi=datetime(Weibo_StatisticsEventHour.CountDate)
),0),
UpdateTime=(datetime('now'))
where datetime(CountDate)>=datetime('{0}')";
        /// <summary>
        /// Recomputes TextCount for every daily row whose date is on or after {0}, leaving earlier
        /// days untouched. The value is the staged count with TypeInfo '2' and DataType 'text' for
        /// the same company and day, or 0 when none is staged.
        /// InsertStatisticsQueryDataTempData_MsgType stages it as the number of Weibo_QueryData
        /// rows per company, FirstSourceType and date(MsgBeginTime). So a customer whose first
        /// inbound message on day D was a voice message adds 1 to day D's TextCount. If {0} is not
        /// a valid date, date() gives NULL and no row is updated.
        /// </summary>
        public const string UpdateSXData = @"
update Weibo_StatisticsEvent
set TextCount=ifnull(
(
select datatemp.DataTypeValue
from Weibo_StatisticsQueryDataTemp datatemp
where datatemp.Company_UID=Weibo_StatisticsEvent.Company_UID
and date(datatemp.CountDate)=date(Weibo_StatisticsEvent.CountDate)
and datatemp.TypeInfo='2'
and datatemp.DataType='text'
and date(datatemp.CountDate)>=date('{0}')
),0),
UpdateTime=(datetime('now'))
where date(CountDate)>=date('{0}');
";

        /// <summary>
        /// 更新评论
        /// </summary>
        public const string UpdateCommentData = @"
update Weibo_StatisticsEvent
set CommentCount=ifnull(
(
select datatemp.DataTypeValue
from Weibo_StatisticsQueryDataTemp datatemp
where datatemp.Company_UID=Weibo_StatisticsEvent.Company_UID
and date(datatemp.CountDate)=date(Weibo_StatisticsEvent.CountDate)
and datatemp.TypeInfo='2'
and datatemp.DataType='comment'
and date(datatemp.CountDate)>=date('{0}')
),0),
UpdateTime=(datetime('now'))
where date(CountDate)>=date('{0}');
";
        /// <summary>
        /// 更新点赞
        /// </summary>
        public const string UpdateAttitudeData = @"
update Weibo_StatisticsEvent
set AttitudeCount=ifnull(
(
select datatemp.DataTypeValue
from Weibo_StatisticsQueryDataTemp datatemp
where datatemp.Company_UID=Weibo_StatisticsEvent.Company_UID
and date(datatemp.CountDate)=date(Weibo_StatisticsEvent.CountDate)
and datatemp.TypeInfo='2'
and datatemp.DataType='attitude'
and date(datatemp.CountDate)>=date('{0}')
),0),
UpdateTime=(datetime('now'))
where date(CountDate)>=date('{0}');
";

        /// <summary>
        /// 更新关注
        /// </summary>
        public const string UpdateFollowData = @"
update Weibo_StatisticsEvent
set FollowCount=ifnull(
(
select datatemp.DataTypeValue
from Weibo_StatisticsQueryDataTemp datatemp
where datatemp.Company_UID=Weibo_StatisticsEvent.Company_UID
and date(datatemp.CountDate)=date(Weibo_StatisticsEvent.CountDate)
and datatemp.TypeInfo='2'
and datatemp.DataType='follow'
and date(datatemp.CountDate)>=date('{0}')
),0),
UpdateTime=(datetime('now'))
where date(CountDate)>=date('{0}');
";

        /// <summary>
        /// 更新取消关注
        /// </summary>
        public const string UpdateUnFollowData = @"
update Weibo_StatisticsEvent
set UnfollowCount=ifnull(
(
select datatemp.DataTypeValue
from Weibo_StatisticsQueryDataTemp datatemp
where datatemp.Company_UID=Weibo_StatisticsEvent.Company_UID
and date(datatemp.CountDate)=date(Weibo_StatisticsEvent.CountDate)
and datatemp.TypeInfo='2'
and datatemp.DataType='unfollow'
and date(datatemp.CountDate)>=date('{0}')
),0),
UpdateTime=(datetime('now'))
where date(CountDate)>=date('{0}');
";

        /// <summary>
        /// 更新菜单
        /// </summary>
        public const string UpdateMenuData = @"
update Weibo_StatisticsEvent
set MenuCount=ifnull(
(
select datatemp.DataTypeValue
from Weibo_StatisticsQueryDataTemp datatemp
where datatemp.Company_UID=Weibo_StatisticsEvent.Company_UID
and date(datatemp.CountDate)=date(Weibo_StatisticsEvent.CountDate)
and datatemp.TypeInfo='2'
and datatemp.DataType='click'
and date(datatemp.CountDate)>=date('{0}')
),0),
UpdateTime=(datetime('now'))
where date(CountDate)>=date('{0}');
";

        /// <summary>
        /// 一次性更新所有数据
        /// </summary>
        public const string UpdateStatisticsEventDataAll = @"
update Weibo_StatisticsEvent
set TextCount=ifnull(
(
select datatemp.DataTypeValue
from Weibo_StatisticsQueryDataTemp datatemp
where datatemp.Company_UID=Weibo_StatisticsEvent.Company_UID
and date(datatemp.CountDate)=date(Weibo_StatisticsEvent.CountDate)
and datatemp.TypeInfo='2'
and datatemp.DataType='text'
and date(datatemp.CountDate)>=date('{0}')
limit 1
),0),
CommentCount=ifnull(
(
select datatemp.DataTypeValue
from Weibo_StatisticsQueryDataTemp datatemp
where datatemp.Company_UID=Weibo_StatisticsEvent.Company_UID
and date(datatemp.CountDate)=date(Weibo_StatisticsEvent.CountDate)
and datatemp.TypeInfo='2'
and datatemp.DataType='comment'
and date(datatemp.CountDate)>=date('{0}')
limit 1
),0),
AttitudeCount=ifnull(
(
select datatemp.DataTypeValue
from Weibo_StatisticsQueryDataTemp datatemp
where datatemp.Company_UID=Weibo_StatisticsEvent.Company_UID
and date(datatemp.CountDate)=date(Weibo_StatisticsEvent.CountDate)
and datatemp.TypeInfo='2'
and datatemp.DataType='attitude'
and date(datatemp.CountDate)>=date('{0}')
limit 1
),0),
FollowCount=ifnull(
(
select datatemp.DataTypeValue
from Weibo_StatisticsQueryDataTemp datatemp
where datatemp.Company_UID=Weibo_StatisticsEvent.Company_UID
and date(datatemp.CountDate)=date(Weibo_StatisticsEvent.CountDate)
and datatemp.TypeInfo='2'
and datatemp.DataType='follow'
and date(datatemp.CountDate)>=date('{0}')
limit 1
),0),
UnfollowCount=ifnull(
(
select datatemp.DataTypeValue
from Weibo_StatisticsQueryDataTemp datatemp
where datatemp.Company_UID=Weibo_StatisticsEvent.Company_UID
and date(datatemp.CountDate)=date(Weibo_StatisticsEvent.CountDate)
and datatemp.TypeInfo='2'
and datatemp.DataType='unfollow'
and date(datatemp.CountDate)>=date('{0}')
limit 1
),0),
MenuCount=ifnull(
(
select datatemp.DataTypeValue
from Weibo_StatisticsQueryDataTemp datatemp
where datatemp.Company_UID=Weibo_StatisticsEvent.Company_UID
and date(datatemp.CountDate)=date(Weibo_StatisticsEvent.CountDate)
and datatemp.TypeInfo='2'
and datatemp.DataType='click'
and date(datatemp.CountDate)>=date('{0}')
limit 1
),0),
UpdateTime=(datetime('now'))
where date(CountDate)>=date('{0}')
and exists(
select * from Weibo_StatisticsQueryDataTemp datatemp 
where datatemp.Company_UID=Weibo_StatisticsEvent.Company_UID 
and date(datatemp.CountDate)=date(Weibo_StatisticsEvent.CountDate)
and datatemp.TypeInfo='2'
and date(datatemp.CountDate)>=date('{0}')
);
";
        /// <summary>
        /// 更新Weibo_StatisticsFensiType表
        /// </summary>
        public const string UpdateFensiTypeData = @"
update Weibo_StatisticsFensiType
set FensiTypeCount=ifnull(
(
select datatemp.DataTypeValue
from Weibo_StatisticsQueryDataTemp datatemp
where datatemp.Company_UID=Weibo_StatisticsFensiType.Company_UID
and date(datatemp.CountDate)=date(Weibo_StatisticsFensiType.CountDate)
and datatemp.TypeInfo='1'
and datatemp.DataType=Weibo_StatisticsFensiType.Remark
and date(datatemp.CountDate)>=date('{0}')
),0),
UpdateTime=(datetime('now'))
where date(CountDate)>=date('{0}');
";

        #endregion

        #region 统计2
        /// <summary>
        /// 插入Weibo_StatisticsQueryDataTemp表数据项1
        /// </summary>
        public const string InsertStatisticsQueryDataTempData_FensiType = @"
replace INTO Weibo_StatisticsQueryDataTemp (Company_UID, CountDate,TypeInfo,DataType,DataTypeValue,CreateTime,UpdateTime)
SELECT Company_UID,date(MsgBeginTime) as CountDate, '1' as TypeInfo,Fensi_Type as DataType,count(1) as DataTypeValue,'{1}' as CreateTime,'{2}' as UpdateTime
FROM Weibo_QueryData
WHERE  date(MsgBeginTime)>=date('{0}')
group by Company_UID,Fensi_Type,date(MsgBeginTime)
;";

        /// <summary>
        /// 插入Weibo_StatisticsQueryDataTemp表数据项2
        /// </summary>
        public const string InsertStatisticsQueryDataTempData_MsgType = @"
replace INTO Weibo_StatisticsQueryDataTemp (Company_UID, CountDate,TypeInfo,DataType,DataTypeValue,CreateTime,UpdateTime)
SELECT Company_UID,date(MsgBeginTime) as CountDate, '2' as TypeInfo,FirstSourceType as DataType,count(1) as DataTypeValue,'{1}' as CreateTime,'{2}' as UpdateTime
FROM Weibo_QueryData
WHERE 1=1
and date(MsgBeginTime)>=date('{0}')
group by Company_UID,FirstSourceType,date(MsgBeginTime)
;";

        #endregion

        #region 获取统计数据

        #region 事件统计
        /// <summary>
        /// 获取日度等统计数据-事件统计数据
        /// </summary>
        public const string GetDailyDataEvent = @"
SELECT  
CountDate, 
SUM(CommentCount) as CommentCount, 
SUM(FollowCount) as FollowCount, 
SUM(UnfollowCount) as UnfollowCount, 
SUM(MenuCount) as MenuCount, 
SUM(TextCount) as TextCount, 
SUM(AttitudeCount) as AttitudeCount, 
SUM(Field1) as Field1, 
SUM(Field2) as Field2, 
SUM(Field3) as Field3, 
SUM(Field4) as Field4, 
SUM(Field5) as Field5, 
SUM(Field6) as Field6, 
SUM(Field7) as Field7, 
SUM(Field8) as Field8, 
SUM(Field9) as Field9, 
SUM(Field10) as Field10, 
Remark, 
State
FROM  Weibo_StatisticsEvent
WHERE 1=1
and State='1'
{0}
group by CountDate 
{1}
        ";
        #endregion

        #region 客户类型
        /// <summary>
        /// 客户类型
        /// </summary>
        public const string GetDailyDataKeHuType = @"
select 
data.Company_UID,
data.CountDate,
data.FensiTypeName,
sum(data.FensiTypeCount) as FensiTypeCount
from
(
SELECT
Company_UID, 
CountDate, 
FensiTypeName, 
FensiTypeCount
FROM  Weibo_StatisticsFensiType
WHERE 1=1
and State='1'
{0}
) data
group by data.Company_UID,data.CountDate,data.FensiTypeName
order by data.CountDate asc
        ";

        /// <summary>
        /// 获取客户类型总共出现类型
        /// </summary>
        public const string GetDailyDataKeHuTypeTotal = @"
SELECT FensiTypeName FROM Weibo_StatisticsFensiType where State = '1' group by FensiTypeName order by FensiTypeName asc
        ";
        #endregion

        #region 状态统计

        /// <summary>
        /// 状态统计-时间分组
        /// </summary>
        public const string GetStatisticsDataDateinfoSql = @"
SELECT  
Company_UID, 
CountDate
FROM  Weibo_StatusCountInfo
WHERE 1=1
and State='1'
{0}
group by CountDate
order by CountDate asc
        ";

        /// <summary>
        /// 状态统计-数据
        /// </summary>
        public const string GetStatisticsDataSql = @"
SELECT  
Company_UID, 
Status_ID, 
Status_SimpleName, 
CountDate, 
CommentNum, 
LikeNum, 
TransferNum, 
StatisticsTime, 
State, 
Remark
FROM  Weibo_StatusCountInfo
WHERE 1=1
and State='1'
{0}
{1}
        ";

        /// <summary>
        /// 状态统计-数据
        /// </summary>
        public const string GetStatisticsDataTotalSql = @"
SELECT  
CountDate, 
sum(CommentNum) as CommentNum, 
sum(LikeNum) as LikeNum, 
sum(TransferNum) as TransferNum
FROM  Weibo_StatusCountInfo
WHERE 1=1
and State='1'
{0}
group by CountDate
order by CountDate asc
        ";

        /// <summary>
        /// 状态统计-数据
        /// </summary>
        public const string GetStatisticsStatusDataSql = @"
SELECT 
a.Company_UID, 
a.Status_ID,
a.Status_Text, 
a.Status_Bmiddle_PicURL,
a.Status_User_UID, 
a.Retweeted_Status_ID,
a.Status_VisibleType, 
a.Status_CreateTime,
a.Remark, 
a.State as StatusState,
binddata.Status_SimpleName,
ifnull(binddata.State,'2') as BindState
FROM Weibo_StatusInfo a
LEFT JOIN 
(
SELECT Company_UID, Status_ID, Status_SimpleName,State
from Weibo_StatusCountInfo a
where a.State='1'
group by Company_UID, Status_ID, Status_SimpleName,State
) binddata on a.Company_UID=binddata.Company_UID
and a.Status_ID=binddata.Status_ID
WHERE 1=1
{0}
{1}
        ";

        #endregion
        
        #endregion

        #region 客户资料
        /// <summary>
        /// 插入客户信息Sql
        /// </summary>
        public const string InsertCustomerInfoSql = @"INSERT INTO Weibo_CustomerInfo
                   (ID,Company_UID, UID, Create_Time)
SELECT  a.ID,a.Company_UID, a.UID, datetime('now') AS Create_Time
FROM      Weibo_AccountInfo a LEFT OUTER JOIN
                   Weibo_AccountInfo c ON a.Company_UID = c.Company_UID AND a.Company_UID = c.UID LEFT OUTER JOIN
                   Weibo_CustomerInfo b ON a.Company_UID = b.Company_UID AND a.UID = b.UID
WHERE   (a.Company_UID <> a.UID) AND (IFNULL(b.Company_UID, '') = '') AND (IFNULL(b.UID, '') = '')";

        /// <summary>
        /// Starts from Weibo_AccountInfo and left-joins Weibo_CustomerInfo. An account with no
        /// profile row is still returned, and its contact, favourite, type and extended columns
        /// come back NULL. {0} is the company UID and {1} the customer UID, both placed inside
        /// quoted literals. Extend_Field1, Extend_Field2 and Extend_Field3 are returned as
        /// ProfileName, ProfileRemark and ChatKind. ChatKind is the same value that
        /// UpdateQueryDataChatKind copies into Weibo_QueryData.Field_5.
        /// </summary>
        public const string SelectCustomerProfileInfo = @"SELECT  b.Remark,b.Profile_Image_URL, b.Name, b.Location, b.Followers_Count, b.Friends_Count, b.Statuses_Count,b.UID, b.Company_UID,b.Gender, a.ContactTel, a.QQInfo, 
                   a.WXInfo, a.MailBoxInfo, a.FavoriteFlag, a.CustomerTypeName, a.CustomerTypeID, 
                   a.Extend_Field1 AS ProfileName, a.Extend_Field2 AS ProfileRemark,a.Extend_Field3 AS ChatKind
FROM      Weibo_AccountInfo b LEFT OUTER JOIN
                   Weibo_CustomerInfo a ON b.Company_UID = a.Company_UID AND b.UID = a.UID
WHERE   (b.Company_UID = '{0}') AND (b.UID = '{1}')";
        #endregion

    }
}
