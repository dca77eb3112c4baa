-- The local send-message cache's template (LocalSendMsg\localSendMsg.db beside EllaTec.exe), plainest working form: the one
-- table that Dal/DaoLocalSendMsg reads and writes (select * / insert ID, Content, Cishu / update Cishu). DaoLocalSendMsg.GetDB
-- opens the template with its DbPassword ("YOUR_DB_PASSWORD", the code's literal) and re-keys the per-install copy, so the
-- .db is this schema keyed with that password (made through System.Data.SQLite/SQLCipher: Password=YOUR_DB_PASSWORD).
CREATE TABLE tbData (ID INTEGER PRIMARY KEY, Content TEXT, Cishu INTEGER);
