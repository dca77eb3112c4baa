/*
 * Declares settable SQLiteParameter properties on the partial VisitorSQLiteParameterModel, so one
 * instance can carry a separate parameter object for each named slot. System.Data.SQLite uses such
 * objects to bind values to commands. Nothing in this part creates, fills or reads a parameter;
 * each property only stores and returns the object a caller assigns. Because the class is partial,
 * these properties join those declared in its other parts, and each property name must be unique
 * across all of them or the class will not compile.
 */
using System.Data.SQLite;

namespace EllaTec.Codes.ChatSQL0020Model
{
    public partial class VisitorSQLiteParameterModel
    {
        /// <summary>
        /// The pm2_ group starts here; the accessors are automatic, so assigning a new
        /// SQLiteParameter simply replaces the stored reference, with no check on its name, type or
        /// value.
        /// </summary>
        public SQLiteParameter pm2_vleave { get; set; }
        public SQLiteParameter pm2_yiaitao { get; set; }
        public SQLiteParameter pm2_jdwd { get; set; }
        public SQLiteParameter pm2_staytime { get; set; }
        /// <summary>
        /// The peldetra_ properties share a prefix only; nothing here links them, so each one has
        /// to be assigned on its own.
        /// </summary>
        public SQLiteParameter peldetra_id { get; set; }
        public SQLiteParameter peldetra_buykey { get; set; }
        public SQLiteParameter peldetra_querykey { get; set; }
        public SQLiteParameter peldetra_ragin { get; set; }
        public SQLiteParameter peldetra_gender { get; set; }
        public SQLiteParameter peldetra_age { get; set; }
        public SQLiteParameter peldetra_industry { get; set; }
        public SQLiteParameter peldetra_consumeleve { get; set; }
        public SQLiteParameter peldetra_constellatory { get; set; }
        public SQLiteParameter peldetra_hobby { get; set; }
        public SQLiteParameter peldetra_education { get; set; }
        public SQLiteParameter peldetra_intentionality { get; set; }
        public SQLiteParameter peldetra_followcontent { get; set; }
        public SQLiteParameter peldetra_jobposition { get; set; }
        public SQLiteParameter peldetra_source { get; set; }
        public SQLiteParameter peldetra_tuiGuangID { get; set; }
        /// <summary>
        /// col2 to col5 are numbered from 2 in this part; refer to them by their exact names, as
        /// with the extendfield series.
        /// </summary>
        public SQLiteParameter col2 { get; set; }
        public SQLiteParameter col3 { get; set; }
        public SQLiteParameter col4 { get; set; }
        public SQLiteParameter col5 { get; set; }
        /// <summary>
        /// ipv6 has no prefix and sits between the col and peldetra_keywordid properties; where a
        /// property is declared in the class has no effect on how it behaves.
        /// </summary>
        public SQLiteParameter ipv6 { get; set; }
        public SQLiteParameter peldetra_keywordid { get; set; }
        /// <summary>
        /// extendfield1 to extendfield16 run in order from here, and the same series picks up again
        /// at extendfield17 near the end of the class.
        /// </summary>
        public SQLiteParameter extendfield1 { get; set; }
        public SQLiteParameter extendfield2 { get; set; }
        public SQLiteParameter extendfield3 { get; set; }
        public SQLiteParameter extendfield4 { get; set; }
        public SQLiteParameter extendfield5 { get; set; }
        public SQLiteParameter extendfield6 { get; set; }
        public SQLiteParameter extendfield7 { get; set; }
        public SQLiteParameter extendfield8 { get; set; }
        public SQLiteParameter extendfield9 { get; set; }
        public SQLiteParameter extendfield10 { get; set; }
        public SQLiteParameter extendfield11 { get; set; }
        public SQLiteParameter extendfield12 { get; set; }
        public SQLiteParameter extendfield13 { get; set; }
        public SQLiteParameter extendfield14 { get; set; }
        public SQLiteParameter extendfield15 { get; set; }
        public SQLiteParameter extendfield16 { get; set; }
        /// <summary>
        /// avg_response_time and robottrack also carry no prefix and behave like every other
        /// property here.
        /// </summary>
        public SQLiteParameter avg_response_time { get; set; }
        public SQLiteParameter robottrack { get; set; }
        /// <summary>
        /// The peldetra_extendfield1 to peldetra_extendfield10 properties form a separate series from
        /// extendfield1 to extendfield20. They do not continue that numbering.
        /// </summary>
        public SQLiteParameter peldetra_extendfield1 { get; set; }
        public SQLiteParameter peldetra_extendfield2 { get; set; }
        public SQLiteParameter peldetra_extendfield3 { get; set; }
        public SQLiteParameter peldetra_extendfield4 { get; set; }
        public SQLiteParameter peldetra_extendfield5 { get; set; }
        public SQLiteParameter peldetra_extendfield6 { get; set; }
        public SQLiteParameter peldetra_extendfield7 { get; set; }
        public SQLiteParameter peldetra_extendfield8 { get; set; }
        public SQLiteParameter peldetra_extendfield9 { get; set; }
        public SQLiteParameter peldetra_extendfield10 { get; set; }
        /// <summary>
        /// The extendfield series resumes here at 17, after the peldetra_extendfield block rather than
        /// straight after extendfield16. Look up a field by its full name, not by its position in
        /// the class.
        /// </summary>
        public SQLiteParameter extendfield17 { get; set; }
        /// <summary>
        /// Each extendfield is its own property, with no collection or index behind the series, so
        /// going past extendfield20 means declaring another property.
        /// </summary>
        public SQLiteParameter extendfield18 { get; set; }
        public SQLiteParameter extendfield19 { get; set; }
        public SQLiteParameter extendfield20 { get; set; }
    }
}
