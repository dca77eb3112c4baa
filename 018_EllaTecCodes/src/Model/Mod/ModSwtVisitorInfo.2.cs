/*
 * Adds properties to ModSwtVisitorInfo whose setters store the value in a backing field. Four of
 * the six also push the change through ModChatList, and RobotState also refreshes
 * QuDaoRobotCaoZuoModel and TuoGuanRobotCaoZuoModel from ModChatItem. ModChatItem gains a
 * kind-change event and a LeaveContactModel dictionary parsed from LeaveContact.
 */
using System;
using System.Collections.Generic;
using EllaTec.Codes.Common;
using System.Web;
using Newtonsoft.Json;
using EllaTec.Codes.Dal;

namespace EllaTec.Codes.Model.Mod
{
        public partial class ModSwtVisitorInfo
        {
            public string UserName
            {
                get
                {
                    return _UserName;
                }
                set
                {
                    // The field is set before the update call, and DateTime.Now is passed, so
                    // every assignment, even of an unchanged name, reaches ModChatList with a
                    // fresh time.
                    _UserName = value;
                    this.ModChatList.UpdateSwtCustomerUserName(this.AccountUserID, this.Uid, DateTime.Now);
                }
            }
            /// <summary>
            /// 所属品类
            /// </summary>
            public string UserNote
            {
                get
                {
                    return this._UserNote;
                }
                set
                {
                    _UserNote = value;
                    this.ModChatList.UpdateSwtCustomerUserNote(this.AccountUserID, this.Uid, DateTime.Now);

                }
            }
            /// <summary>
            /// 机器人状态
            /// </summary>
            public int RobotState
            {
                get
                {
                    return this._RobotState;
                }
                set
                {
                    // Unlike UserName and UserNote, this update passes Uid and the new value
                    // rather than AccountUserID and a time; the two robot models are refreshed
                    // afterwards from ModChatItem.
                    this._RobotState = value;
                    this.ModChatList.UpdateSwtCustomerRobotState(this.Uid, value);
                    EllaTec.Models.QuDaoRobotCaoZuoModel.UpdateRobotStateInfo(this.ModChatItem);
                    EllaTec.Models.TuoGuanRobotCaoZuoModel.UpdateRobotStateInfo(this.ModChatItem);
                }
            }

            /// <summary>
            /// 访客类型
            /// </summary>
            public string VisitorTypeName
            {
                get
                {
                    return _VisitorTypeName;
                }
                // Stored only; no ModChatList update follows, unlike the setters above.
                set
                {
                    _VisitorTypeName = value;
                   
                }
            }
            public string YiAiTao
            {
                get
                {
                    return this._YiAiTao;
                }
                set
                {
                    this._YiAiTao = value;
                    this.ModChatList.UpdateSwtCustomerYiAiTao(this.Uid, value);
                }
            }
            public bool XiaoHSKos
            {
                get
                {
                    return this._XiaoHSKos;
                }
                // Stored only, with no ModChatList update.
                set
                {
                    this._XiaoHSKos = value;
                }
            }
            
    }
        public partial class ModChatItem
        {
        }
        public partial class ModChatItem
        {
            public delegate void delegateChatKindChange(string _Kind);
            /// <summary>
            /// Handlers receive the new kind as a string.
            /// </summary>
            public event delegateChatKindChange onChatKindChange;
        }
        public partial class ModChatItem
        {
            public Dictionary<string, string> LeaveContactModel
            {
                get
                {
                    // Rebuilt from LeaveContact by LrCommonHelper.GetLeaveMessage on every read;
                    // there is no setter, so change LeaveContact instead.
                    return EllaTec.Codes.Common.LrCommonHelper.GetLeaveMessage(this.LeaveContact);
                }
            }
        }
    }
