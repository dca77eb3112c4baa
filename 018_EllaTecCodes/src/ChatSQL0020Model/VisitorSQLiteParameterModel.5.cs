/*
 * Attaches a fixed set of 157 prepared SQLite parameter objects, all held as members of this
 * partial class, to a caller's SQLiteCommand so that one command can carry every visitor column at
 * once. The order of the Add calls is the whole contract: the k-th object added lines up with the
 * k-th parameter slot in the command text, so this list and that text must change together. The
 * collection is not cleared first, so any parameters already on the command keep their places
 * ahead of these 157.
 */
using System.Data.SQLite;

namespace EllaTec.Codes.ChatSQL0020Model
{

    #region 专用 获取SQLite参数

    /// <summary>
    /// 专用
    /// </summary>
    public partial class VisitorSQLiteParameterModel
    {

        /// <summary>
        /// 获取完整参数化列
        /// </summary>
        /// <param name="mycommand_visitors"></param>
        public void FullToCommand(SQLiteCommand mycommand_visitors)
        {
            // The command gets references to these objects, not copies of their values, so a Value
            // set on one of these members after this call is still what the command sends; giving
            // a member a new object after the call leaves the command holding the old one. A null
            // command throws here before anything is added.
            mycommand_visitors.Parameters.Add(pm1_id);
            mycommand_visitors.Parameters.Add(pm1_cid);
            mycommand_visitors.Parameters.Add(pm1_sid);
            mycommand_visitors.Parameters.Add(pm1_cname);
            mycommand_visitors.Parameters.Add(pm1_adminnote);
            mycommand_visitors.Parameters.Add(pm1_chatkind);
            mycommand_visitors.Parameters.Add(pm1_colors);
            mycommand_visitors.Parameters.Add(pm1_colornames);
            mycommand_visitors.Parameters.Add(pm1_ip);
            mycommand_visitors.Parameters.Add(pm1_ipfrom);
            mycommand_visitors.Parameters.Add(pm1_ipfrom1);
            mycommand_visitors.Parameters.Add(pm1_lng);
            mycommand_visitors.Parameters.Add(pm1_os);
            mycommand_visitors.Parameters.Add(pm1_resolution);
            mycommand_visitors.Parameters.Add(pm1_monitor);
            mycommand_visitors.Parameters.Add(pm1_browser);
            mycommand_visitors.Parameters.Add(pm1_firstvisit);
            mycommand_visitors.Parameters.Add(pm1_lastvisit);
            mycommand_visitors.Parameters.Add(pm1_visitcount);
            mycommand_visitors.Parameters.Add(pm1_pvcount);
            mycommand_visitors.Parameters.Add(pm1_timezone);
            mycommand_visitors.Parameters.Add(pm1_refer);
            mycommand_visitors.Parameters.Add(pm1_searchkey);
            mycommand_visitors.Parameters.Add(pm1_useragent);
            mycommand_visitors.Parameters.Add(pm1_vtime);
            mycommand_visitors.Parameters.Add(pm1_cpv);
            mycommand_visitors.Parameters.Add(pm1_explain);
            mycommand_visitors.Parameters.Add(pm1_username);
            mycommand_visitors.Parameters.Add(pm1_userid);
            mycommand_visitors.Parameters.Add(pm1_usernote);
            mycommand_visitors.Parameters.Add(pm1_notekind);
            mycommand_visitors.Parameters.Add(pm1_endtime);
            mycommand_visitors.Parameters.Add(pm1_firstURl);
            mycommand_visitors.Parameters.Add(pm1_tracks);
            mycommand_visitors.Parameters.Add(pm1_chatwords);
            mycommand_visitors.Parameters.Add(pm1_contactType);
            mycommand_visitors.Parameters.Add(pm1_contactType2);
            mycommand_visitors.Parameters.Add(pm1_extChat);
            // pm1_sessionid closes the first run of 39 pm1 entries at zero-based indexes 0 to 38.
            // pm1_csvid shares the prefix but is added at the very end, so its place is not inside
            // this run.
            mycommand_visitors.Parameters.Add(pm1_sessionid);

            // The pm2 run starts at index 39 (pm2_Operator is the 40th parameter) and holds 23
            // entries, ending with pm2_staytime at index 61.
            mycommand_visitors.Parameters.Add(pm2_Operator);
            mycommand_visitors.Parameters.Add(pm2_Operators);
            mycommand_visitors.Parameters.Add(pm2_timespan);
            mycommand_visitors.Parameters.Add(pm2_wordscount);
            mycommand_visitors.Parameters.Add(pm2_owordscount);
            mycommand_visitors.Parameters.Add(pm2_pageurl);
            mycommand_visitors.Parameters.Add(pm2_pingjia);
            mycommand_visitors.Parameters.Add(pm2_startkind);
            mycommand_visitors.Parameters.Add(pm2_endkind);
            mycommand_visitors.Parameters.Add(pm2_chattime);
            mycommand_visitors.Parameters.Add(pm2_ServerKind);
            mycommand_visitors.Parameters.Add(pm2_lastoperator);
            mycommand_visitors.Parameters.Add(pm2_roboton);
            mycommand_visitors.Parameters.Add(pm2_chatgpt);
            // pm2_Operators1 comes after pm2_chatgpt, not next to pm2_Operators, so a name with a
            // trailing digit does not show where an entry sits. For example, moving this line up
            // beside pm2_Operators would shift pm2_roboton and pm2_chatgpt each one slot later.
            mycommand_visitors.Parameters.Add(pm2_Operators1);
            mycommand_visitors.Parameters.Add(pm2_yatsiteid);
            mycommand_visitors.Parameters.Add(pm2_yatchatid);
            mycommand_visitors.Parameters.Add(pm2_vmobile);
            mycommand_visitors.Parameters.Add(pm2_sidkind);
            mycommand_visitors.Parameters.Add(pm2_vleave);
            mycommand_visitors.Parameters.Add(pm2_yiaitao);
            mycommand_visitors.Parameters.Add(pm2_jdwd);
            mycommand_visitors.Parameters.Add(pm2_staytime);

            // The peldetra group follows pm2_staytime. Its 16 entries run through peldetra_tuiGuangID.
            mycommand_visitors.Parameters.Add(peldetra_id);
            // With pm2 ending at index 61, peldetra_id takes index 62, this entry takes 63, and
            // peldetra_tuiGuangID ends the run at 77.
            mycommand_visitors.Parameters.Add(peldetra_buykey);
            mycommand_visitors.Parameters.Add(peldetra_querykey);
            mycommand_visitors.Parameters.Add(peldetra_ragin);
            mycommand_visitors.Parameters.Add(peldetra_gender);
            mycommand_visitors.Parameters.Add(peldetra_age);
            mycommand_visitors.Parameters.Add(peldetra_industry);
            mycommand_visitors.Parameters.Add(peldetra_consumeleve);
            mycommand_visitors.Parameters.Add(peldetra_constellatory);
            mycommand_visitors.Parameters.Add(peldetra_hobby);
            mycommand_visitors.Parameters.Add(peldetra_education);
            mycommand_visitors.Parameters.Add(peldetra_intentionality);
            mycommand_visitors.Parameters.Add(peldetra_followcontent);
            mycommand_visitors.Parameters.Add(peldetra_jobposition);
            mycommand_visitors.Parameters.Add(peldetra_source);
            mycommand_visitors.Parameters.Add(peldetra_tuiGuangID);

            // col2 to col5 fill indexes 78 to 81 and have no col1 in this list. That puts ipv6 at
            // index 82 and peldetra_keywordid at 83.
            mycommand_visitors.Parameters.Add(col2);
            mycommand_visitors.Parameters.Add(col3);
            mycommand_visitors.Parameters.Add(col4);
            mycommand_visitors.Parameters.Add(col5);

            // ipv6 and peldetra_keywordid are kept apart from the pm1 address fields and the peldetra block.
            // Positional binding depends on this exact place.
            mycommand_visitors.Parameters.Add(ipv6);
            mycommand_visitors.Parameters.Add(peldetra_keywordid);

            // extendfield1 to extendfield16 take indexes 84 to 99. Adding or removing any line
            // above this point moves every later slot by the same amount, and every one of those
            // slots would then pair with the wrong column.
            mycommand_visitors.Parameters.Add(extendfield1);
            mycommand_visitors.Parameters.Add(extendfield2);
            mycommand_visitors.Parameters.Add(extendfield3);
            mycommand_visitors.Parameters.Add(extendfield4);
            mycommand_visitors.Parameters.Add(extendfield5);
            mycommand_visitors.Parameters.Add(extendfield6);
            mycommand_visitors.Parameters.Add(extendfield7);
            mycommand_visitors.Parameters.Add(extendfield8);
            mycommand_visitors.Parameters.Add(extendfield9);
            mycommand_visitors.Parameters.Add(extendfield10);
            mycommand_visitors.Parameters.Add(extendfield11);
            mycommand_visitors.Parameters.Add(extendfield12);
            mycommand_visitors.Parameters.Add(extendfield13);
            mycommand_visitors.Parameters.Add(extendfield14);
            mycommand_visitors.Parameters.Add(extendfield15);
            mycommand_visitors.Parameters.Add(extendfield16);
            // avg_response_time (index 100) and robottrack (index 101) sit inside the extension
            // area, between extendfield16 and peldetra_extendfield1, not after extendfield60.
            mycommand_visitors.Parameters.Add(avg_response_time);
            mycommand_visitors.Parameters.Add(robottrack);

            // The ten peldetra extension fields sit between extendfield16's run and extendfield17. The
            // two numbered series are interleaved, not contiguous.
            mycommand_visitors.Parameters.Add(peldetra_extendfield1);
            // peldetra_extendfield1 is at index 102, so this one is at 103, and
            // peldetra_extendfield10 closes the block at 111.
            mycommand_visitors.Parameters.Add(peldetra_extendfield2);
            mycommand_visitors.Parameters.Add(peldetra_extendfield3);
            mycommand_visitors.Parameters.Add(peldetra_extendfield4);
            mycommand_visitors.Parameters.Add(peldetra_extendfield5);
            mycommand_visitors.Parameters.Add(peldetra_extendfield6);
            mycommand_visitors.Parameters.Add(peldetra_extendfield7);
            mycommand_visitors.Parameters.Add(peldetra_extendfield8);
            mycommand_visitors.Parameters.Add(peldetra_extendfield9);
            mycommand_visitors.Parameters.Add(peldetra_extendfield10);

            // extendfield17-60 come after the peldetra extension block, not straight after
            // extendfield16. A new numbered field goes where its column sits in the command text,
            // not where its number would put it.
            mycommand_visitors.Parameters.Add(extendfield17);
            // extendfield17 is at index 112 and this one is at 113. Counting on, extendfield60
            // lands at 155, so each numbered field from 17 on sits at its number plus 95.
            mycommand_visitors.Parameters.Add(extendfield18);
            mycommand_visitors.Parameters.Add(extendfield19);
            mycommand_visitors.Parameters.Add(extendfield20);
            mycommand_visitors.Parameters.Add(extendfield21);
            mycommand_visitors.Parameters.Add(extendfield22);
            mycommand_visitors.Parameters.Add(extendfield23);
            mycommand_visitors.Parameters.Add(extendfield24);
            mycommand_visitors.Parameters.Add(extendfield25);
            mycommand_visitors.Parameters.Add(extendfield26);
            mycommand_visitors.Parameters.Add(extendfield27);
            mycommand_visitors.Parameters.Add(extendfield28);
            mycommand_visitors.Parameters.Add(extendfield29);
            mycommand_visitors.Parameters.Add(extendfield30);
            mycommand_visitors.Parameters.Add(extendfield31);
            mycommand_visitors.Parameters.Add(extendfield32);
            mycommand_visitors.Parameters.Add(extendfield33);
            mycommand_visitors.Parameters.Add(extendfield34);
            mycommand_visitors.Parameters.Add(extendfield35);
            mycommand_visitors.Parameters.Add(extendfield36);
            mycommand_visitors.Parameters.Add(extendfield37);
            mycommand_visitors.Parameters.Add(extendfield38);
            mycommand_visitors.Parameters.Add(extendfield39);
            mycommand_visitors.Parameters.Add(extendfield40);
            mycommand_visitors.Parameters.Add(extendfield41);
            mycommand_visitors.Parameters.Add(extendfield42);
            mycommand_visitors.Parameters.Add(extendfield43);
            mycommand_visitors.Parameters.Add(extendfield44);
            mycommand_visitors.Parameters.Add(extendfield45);
            mycommand_visitors.Parameters.Add(extendfield46);
            mycommand_visitors.Parameters.Add(extendfield47);
            mycommand_visitors.Parameters.Add(extendfield48);
            mycommand_visitors.Parameters.Add(extendfield49);
            mycommand_visitors.Parameters.Add(extendfield50);
            mycommand_visitors.Parameters.Add(extendfield51);
            mycommand_visitors.Parameters.Add(extendfield52);
            mycommand_visitors.Parameters.Add(extendfield53);
            mycommand_visitors.Parameters.Add(extendfield54);
            mycommand_visitors.Parameters.Add(extendfield55);
            mycommand_visitors.Parameters.Add(extendfield56);
            mycommand_visitors.Parameters.Add(extendfield57);
            mycommand_visitors.Parameters.Add(extendfield58);
            mycommand_visitors.Parameters.Add(extendfield59);
            mycommand_visitors.Parameters.Add(extendfield60);

            // pm1_csvid is the last entry, at index 156, which makes 157 parameters in all.
            // Anything added after it takes index 157 and needs a matching slot at the end of the
            // command text.
            mycommand_visitors.Parameters.Add(pm1_csvid);
        }
    }
    #endregion
}
