/*
 * Declares private state for the class: 157 SQLite parameter objects and five plain values, one
 * nullable date and four strings. None of the fields has an initializer, so each starts as null
 * until code inside the class assigns it. Every field carries the same debugger attribute, so none
 * of them shows up in the debugger's variable windows. No methods appear here, and the fields
 * share no ordering or ownership rule beyond being reachable only from inside this class.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;

namespace EllaTec.Codes.ChatSQL0020Model
{
    /// <summary>
    /// 파라메터 - SQLite
    /// </summary> 
    public partial class VisitorSQLiteParameterModel
    {
        /// <summary>
        /// Each field hides itself with DebuggerBrowsableState.Never, so the debugger leaves it out
        /// of its Locals, Watch and data-tip views. The attribute changes nothing at run time:
        /// assignment, reflection and equality behave as for any private field. To see a value
        /// while debugging, evaluate the field by name or remove the attribute for that session.
        /// Each SQLiteParameter slot from parameter001 to parameter157 is a reference, so an
        /// unassigned slot holds null, and reading its members before assignment throws
        /// NullReferenceException.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter001;

        /// <summary>
        /// Each name has a three-digit, zero-padded suffix (002 here), so alphabetical order in
        /// tools and editors matches numeric order. A new slot beyond 157 should keep the
        /// three-digit form, or sorted views will place it out of sequence.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter002;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter003;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter004;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter005;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter006;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter007;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter008;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter009;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter010;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter011;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter012;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter013;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter014;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter015;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter016;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter017;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter018;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter019;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter020;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter021;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter022;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter023;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter024;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter025;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter026;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter027;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter028;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter029;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter030;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter031;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter032;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter033;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter034;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter035;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter036;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter037;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter038;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter039;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter040;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter041;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter042;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter043;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter044;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter045;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter046;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter047;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter048;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter049;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter050;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter051;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter052;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter053;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter054;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter055;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter056;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter057;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter058;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter059;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter060;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter061;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter062;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter063;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter064;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter065;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter066;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter067;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter068;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter069;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter070;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter071;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter072;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter073;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter074;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter075;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter076;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter077;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter078;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter079;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter080;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter081;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter082;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter083;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter084;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter085;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter086;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter087;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter088;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter089;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter090;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter091;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter092;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter093;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter094;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter095;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter096;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter097;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter098;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter099;

        /// <summary>
        /// Because the padding is already three digits, the change from two-digit to three-digit
        /// numbers (099 to 100) leaves the sort order intact. An alphabetical listing places
        /// parameter099, parameter100 and parameter101 next to each other, as the numbers suggest.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter100;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter101;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter102;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter103;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter104;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter105;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter106;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter107;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter108;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter109;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter110;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter111;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter112;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter113;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter114;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter115;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter116;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter117;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter118;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter119;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter120;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter121;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter122;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter123;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter124;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter125;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter126;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter127;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter128;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter129;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter130;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter131;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter132;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter133;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter134;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter135;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter136;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter137;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter138;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter139;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter140;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter141;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter142;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter143;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter144;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter145;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter146;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter147;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter148;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter149;

        /// <summary>
        /// Holds the last of the 157 parameter slots. The count comes only from these declarations:
        /// 157 separate fields, not an array or list, so nothing can loop over them or ask for
        /// their number at run time. Adding or removing a slot means editing the declarations
        /// themselves.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter150;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter151;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter152;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter153;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter154;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter155;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter156;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SQLiteParameter parameter157;

        /// <summary>
        /// Declared as Nullable&lt;DateTime&gt;, so it holds null until it is set and can express
        /// the absence of a date directly. Read it through HasValue or GetValueOrDefault. Reading
        /// .Value while it is null throws InvalidOperationException.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime? dateValue;

        /// <summary>
        /// The four text fields are System.String references with no initializer, so each holds
        /// null until it is assigned. Code that reads them should allow for null before calling
        /// instance members such as Length or Trim.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String textValue1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String textValue2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String textValue3;

        /// <summary>
        /// The last of the four text fields. Like the other value fields, it shares the
        /// debugger-hiding attribute and private access with the parameter slots above. It can
        /// therefore be read or changed only inside this class, and a debugger session does not
        /// list it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String textValue4;
    }
}
