/*
 * Debug handlers for a cache-inspection form. They read or change the process-wide pools under
 * EllaTec.Codes.Pool.AsApplication. Most handlers take row 0 of the collection that
 * BAhbdjmZKW2TVmWH9hK returns for the grid field rf240kUtyl, cast its bound item to a JObject,
 * read the chat id under the key from sX5caBmuNkydeImsxoA(5586), and resolve the chat from
 * ChatList or through LrCommonHelper. Results are serialised and passed, with the field
 * auu4Cn06tV, to AH5FBgaRqZUCnYF4QaR, or applied back to the chat. When a guard fails, a handler
 * returns without doing anything.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.DingZhi.PELVIFEN;
using EllaTec.Codes.DingZhi.PELVIFEN.Model;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Common;

namespace EllaTec
{
    public partial class CacheTest : Form
    {
        /// <summary>
        /// Resolves the chat for the first row. It then passes the same value, obtained from
        /// wlEkMOa8ITanWvQxZS4(chat), first to R7iZt7aMS7aBVO4RjrS and then to VeICaSaCaDRKawR7jRJ,
        /// in that order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void pdqru4XT1(object a, EventArgs c)
        {
            // The count must be positive so that index 0 below exists. Without this guard, an
            // empty collection would fail on the indexed read.
            bool rowsSelected = PeePMBmggTT42N5W27J(BAhbdjmZKW2TVmWH9hK(this.rf240kUtyl)) > 0;
            if (!rowsSelected)
            {
                return;
            }

            DataGridViewRow selectedRow = (DataGridViewRow)pqhO9oaoJsbntOc1lZK(BAhbdjmZKW2TVmWH9hK(this.rf240kUtyl), 0);
            // This is a direct cast, so a bound item that is not a JObject throws
            // InvalidCastException instead of yielding null.
            JObject selected = (JObject)hm3HE6aat6xFhoVHbY6(S4teLram9Nh7fvr4FoL(selectedRow));
            // Every row-based handler uses key 5586, so all of them read the chat id from the same
            // field of the row's JObject.
            string chatX = Fp5wq1aFqGLhU7mYt8e(selected, sX5caBmuNkydeImsxoA(5586)).ToString();
            ModChatItem chat = (ModChatItem)qvTbEwa7VhYUM1w3dKh(EllaTec.Codes.Pool.AsApplication.ChatList, chatX);
            R7iZt7aMS7aBVO4RjrS(wlEkMOa8ITanWvQxZS4(chat));
            VeICaSaCaDRKawR7jRJ(wlEkMOa8ITanWvQxZS4(chat));
        }

        /// <summary>
        /// Resolves both the chat and its site in one call. It builds the DRAVONIA chat model with
        /// its last two arguments null, then shows the serialised model.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StCBEmWHf(object a, EventArgs c)
        {
            bool rowsSelected = PeePMBmggTT42N5W27J(BAhbdjmZKW2TVmWH9hK(this.rf240kUtyl)) > 0;
            if (!rowsSelected)
            {
                return;
            }

            DataGridViewRow selectedRow = (DataGridViewRow)pqhO9oaoJsbntOc1lZK(BAhbdjmZKW2TVmWH9hK(this.rf240kUtyl), 0);
            JObject selected = (JObject)hm3HE6aat6xFhoVHbY6(S4teLram9Nh7fvr4FoL(selectedRow));
            string chatX = Fp5wq1aFqGLhU7mYt8e(selected, sX5caBmuNkydeImsxoA(5586)).ToString();
            ModChatItem chat;
            ModSwtPoolSyncItem site;
            LrCommonHelper.VerifyChatAndSite(chatX, out chat, out site);
            EllaTec.Codes.DingZhi.DRAVONIA.ChatModel chatAllModel = EllaTec.Codes.DingZhi.DRAVONIA.DRAVONIABusinessUtil.FillChatModel(chat, site, null, null);
            AH5FBgaRqZUCnYF4QaR(this.auu4Cn06tV, AHeAUZa2BJx032lZkvn(chatAllModel));
        }

        /// <summary>
        /// Walks every operator of every sync task and emits one compact JSON record per operator.
        /// A task with no operators emits nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SBD1owbdB(object a, EventArgs c)
        {
            List<ModSwtPoolSyncItem> tasks = EllaTec.Codes.Pool.AsApplication.SwtTaskList.GetList();
            JObject json;
            foreach (ModSwtPoolSyncItem task in tasks)
            {
                List<ModSwtOperatorStatesItem> operators = task.SwtOperatorList.GetList();
                foreach (ModSwtOperatorStatesItem @operator in operators)
                {
                    // types is 1 when pVUs0hapMdA044vJ6XS holds for the operator-derived value and
                    // the task-derived value, and 0 otherwise. The record stores it as a number.
                    int types = pVUs0hapMdA044vJ6XS(OEeIVvaUXHkJ2hRPfDg(kOg8h6aV9o57jaIuHd1(@operator)), OEeIVvaUXHkJ2hRPfDg(hYjiPdaTaG5Tg5FgqFg(task))) ? 1 : 0;
                    JObject model = new JObject();
                    N5dNIVaquqGsteC5c73(model, sX5caBmuNkydeImsxoA(5696), LW4AuDaX2dYf9yc9Rfo(kkF39MafEnWbj2uMnJh(task)));
                    // This field is always the constant 1, whatever the task or operator.
                    N5dNIVaquqGsteC5c73(model, sX5caBmuNkydeImsxoA(5710), DkQifiabLDm3Dy9PqoY(1));
                    N5dNIVaquqGsteC5c73(model, sX5caBmuNkydeImsxoA(5728), LW4AuDaX2dYf9yc9Rfo(kOg8h6aV9o57jaIuHd1(@operator)));
                    // Takes the same operator value as the previous line, so both keys always
                    // carry identical content.
                    N5dNIVaquqGsteC5c73(model, sX5caBmuNkydeImsxoA(5740), LW4AuDaX2dYf9yc9Rfo(kOg8h6aV9o57jaIuHd1(@operator)));
                    N5dNIVaquqGsteC5c73(model, sX5caBmuNkydeImsxoA(5756), DkQifiabLDm3Dy9PqoY(YgvwIZaPjyiCTGsb5cB(@operator)));
                    N5dNIVaquqGsteC5c73(model, sX5caBmuNkydeImsxoA(5770), DkQifiabLDm3Dy9PqoY(types));
                    // json is declared outside both loops and overwritten on each pass; only the
                    // current record is used.
                    json = model;
                    // Formatting.None keeps each record on a single line. The serialised text is
                    // placed between the strings from keys 5782 and 5840 and passed, along with
                    // vis44Qgi9R and key 5848, to gviDqIaviuVcdhwbBGe.
                    gviDqIaviuVcdhwbBGe(vis44Qgi9R, C4lUIoaE1518C44NUcE(sX5caBmuNkydeImsxoA(5782), eDwxo8aL3J6nKp4GhZI(json, Formatting.None, new JsonConverter[0]), sX5caBmuNkydeImsxoA(5840)), sX5caBmuNkydeImsxoA(5848));
                }
            }
        }

        /// <summary>
        /// Chooses between two calls, each given a fresh empty JObject. The first is chosen only
        /// when both the debug flag and the refactoring flag are set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void hPI7axNM1(object a, EventArgs c)
        {
            bool isRefactoring = EllaTec.Codes.Pool.SystemPara.IsDebug && EllaTec.Codes.Pool.SystemPara.IsRefactoringMode;
            if (isRefactoring)
            {
                f5I57dad4VNefAJsgtq(new JObject());
                // This return keeps the two paths exclusive, so the handler never calls both
                // methods in one click.
                return;
            }

            BgD7vyaQcKnMo33VS9c(new JObject());
        }

        /// <summary>
        /// Toggles the chat's state. Normal becomes Pause, and every other value, Pause included,
        /// becomes Normal.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void daJFjToUi(object a, EventArgs c)
        {
            bool rowsSelected = PeePMBmggTT42N5W27J(BAhbdjmZKW2TVmWH9hK(this.rf240kUtyl)) > 0;
            if (!rowsSelected)
            {
                return;
            }

            DataGridViewRow selectedRow = (DataGridViewRow)pqhO9oaoJsbntOc1lZK(BAhbdjmZKW2TVmWH9hK(this.rf240kUtyl), 0);
            JObject selected = (JObject)hm3HE6aat6xFhoVHbY6(S4teLram9Nh7fvr4FoL(selectedRow));
            string chatX = Fp5wq1aFqGLhU7mYt8e(selected, sX5caBmuNkydeImsxoA(5586)).ToString();
            ModChatItem chat = (ModChatItem)qvTbEwa7VhYUM1w3dKh(EllaTec.Codes.Pool.AsApplication.ChatList, chatX);
            bool isNormal = det8NFa3TN6yGIVDUiN(wlEkMOa8ITanWvQxZS4(chat)) == EllaTec.Codes.Model.Enum.HuaShuStateEnum.Normal;
            if (isNormal)
            {
                pNZpFfawSXdjccLNgjY(wlEkMOa8ITanWvQxZS4(chat), EllaTec.Codes.Model.Enum.HuaShuStateEnum.Pause);
            }
            else
            {
                pNZpFfawSXdjccLNgjY(wlEkMOa8ITanWvQxZS4(chat), EllaTec.Codes.Model.Enum.HuaShuStateEnum.Normal);
            }
        }

        /// <summary>
        /// Has three guards in order: the current chat info must exist, tQ0pI7aGfD69iuCV4tB must
        /// accept its key, and VerifyChat must find a chat for the second value. Failing any of
        /// them ends the handler silently.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BAoMDQlBK(object a, EventArgs c)
        {
            bool result1 = EllaTec.Codes.Pool.AsApplication.CurrentChatInfo != null;
            if (!result1)
            {
                return;
            }

            string chatInfoKey = (string)mqW0NnaNZgr209llJKU(EllaTec.Codes.Pool.AsApplication.CurrentChatInfo);
            string llisten = (string)SH3SVPa1h2EnD5p2REY(EllaTec.Codes.Pool.AsApplication.CurrentChatInfo);
            bool passed = tQ0pI7aGfD69iuCV4tB(chatInfoKey);
            if (!passed)
            {
                return;
            }

            ModChatItem chat;
            LrCommonHelper.VerifyChat(llisten, out chat);
            bool chatFound = chat != null;
            if (!chatFound)
            {
                return;
            }

            // Receives the found chat with a null second argument. After that, the string from key
            // 5874 goes to h31hloajfLua2g1K9d5.
            PCW4w0akCkodCOLcojG(chat, null);
            h31hloajfLua2g1K9d5(sX5caBmuNkydeImsxoA(5874));
        }

        /// <summary>
        /// Converts the chat's patient data to a PatientModel and queries by the positive id that
        /// RlerWpauLxYiEDpey0C derives from it. A failed query shows the fixed text from key 5924
        /// instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void vOmVYKdh0(object a, EventArgs c)
        {
            bool found = PeePMBmggTT42N5W27J(BAhbdjmZKW2TVmWH9hK(this.rf240kUtyl)) > 0;
            if (!found)
            {
                return;
            }

            DataGridViewRow selectedRow = (DataGridViewRow)pqhO9oaoJsbntOc1lZK(BAhbdjmZKW2TVmWH9hK(this.rf240kUtyl), 0);
            JObject selected = (JObject)hm3HE6aat6xFhoVHbY6(S4teLram9Nh7fvr4FoL(selectedRow));
            string chatX = Fp5wq1aFqGLhU7mYt8e(selected, sX5caBmuNkydeImsxoA(5586)).ToString();
            ModChatItem chat = (ModChatItem)qvTbEwa7VhYUM1w3dKh(EllaTec.Codes.Pool.AsApplication.ChatList, chatX);
            // A chat without patient data stops the handler here, before the JToken cast and the
            // ToObject conversion.
            bool isValid = C4ss37aINGUxZo6UvgN(chat) != null;
            if (!isValid)
            {
                return;
            }

            PatientModel patientModel = ((JToken)C4ss37aINGUxZo6UvgN(chat)).ToObject<PatientModel>();
            // Only an id greater than zero goes on to the HTTP query. Zero or a negative value
            // ends the handler.
            bool sendSuccess = RlerWpauLxYiEDpey0C(patientModel) > 0;
            if (!sendSuccess)
            {
                return;
            }

            // The id is derived a second time from the same model; the value checked above is not
            // kept.
            int hisMemberId = RlerWpauLxYiEDpey0C(patientModel);
            Tuple<JObject, string> httpResult = CustomerHttpUtil.HttpQueryPatient(hisMemberId.ToString(), 10000);
            // A null tuple and a null Item1 both count as no result. The object cast makes the
            // Item1 test a plain reference check.
            bool hasResult = httpResult != null && (object)httpResult.Item1 != null;
            if (hasResult)
            {
                AH5FBgaRqZUCnYF4QaR(this.auu4Cn06tV, AHeAUZa2BJx032lZkvn(httpResult.Item1));
            }
            else
            {
                AH5FBgaRqZUCnYF4QaR(this.auu4Cn06tV, sX5caBmuNkydeImsxoA(5924));
            }
        }

        /// <summary>
        /// Resolves chat and site, then fetches visitor archives using three values from the site
        /// and two from the chat. It shows the whole NetResult as indented JSON.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void qvLsl4EK2(object a, EventArgs c)
        {
            bool rowsSelected = PeePMBmggTT42N5W27J(BAhbdjmZKW2TVmWH9hK(this.rf240kUtyl)) > 0;
            if (!rowsSelected)
            {
                return;
            }

            DataGridViewRow selectedRow = (DataGridViewRow)pqhO9oaoJsbntOc1lZK(BAhbdjmZKW2TVmWH9hK(this.rf240kUtyl), 0);
            JObject selected = (JObject)hm3HE6aat6xFhoVHbY6(S4teLram9Nh7fvr4FoL(selectedRow));
            string chatX = Fp5wq1aFqGLhU7mYt8e(selected, sX5caBmuNkydeImsxoA(5586)).ToString();
            ModChatItem chat;
            ModSwtPoolSyncItem sot;
            LrCommonHelper.VerifyChatAndSite(chatX, out chat, out sot);
            NetResult<ModVisitorArchivesItem> archives = DaoArchives.GetVisitorArchives(
                (string)kkF39MafEnWbj2uMnJh(sot),
                (string)hYjiPdaTaG5Tg5FgqFg(sot),
                (string)N8q7i9aSaWW2SVganpj(sot),
                (string)FiD4lRa9lVKpasqad5i(Vbl5s5a4Gl9VT7h7tFG(chat)),
                (int)asPamEayMFBTFZ569NF(chat));
            AH5FBgaRqZUCnYF4QaR(this.auu4Cn06tV, (string)JHhgRraxpvUkL0ND8NW(archives, Formatting.Indented));
        }

        /// <summary>
        /// Shows the archive pool's new-instance list as indented JSON and leaves the pool
        /// unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AlB8pYOfe(object a, EventArgs c)
        {
            string str5 = (string)JHhgRraxpvUkL0ND8NW(
                EllaTec.Codes.Pool.AsApplication.VisitorArchivesList.GetNewInstanceList(),
                Formatting.Indented);
            AH5FBgaRqZUCnYF4QaR(this.auu4Cn06tV, str5);
        }

        /// <summary>
        /// Runs SPbXsLacBDgc2aiA7B2 on the archive pool first and dumps the list afterwards. The
        /// output therefore reflects the pool after that call, not before it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void xNVJa0Hgr(object a, EventArgs c)
        {
            SPbXsLacBDgc2aiA7B2(EllaTec.Codes.Pool.AsApplication.VisitorArchivesList);
            string str = (string)JHhgRraxpvUkL0ND8NW(
                EllaTec.Codes.Pool.AsApplication.VisitorArchivesList.GetNewInstanceList(),
                Formatting.Indented);
            AH5FBgaRqZUCnYF4QaR(this.auu4Cn06tV, str);
        }
    }
}
