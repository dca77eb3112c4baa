-- Plain template of a site's leave-message database (LeaveMessageDal: dataPath/<websiteid>/<DBStr.DBFileName_LeaveMessage>,
-- Password=DBStr.DBPwd_LeaveMessage; both names are hidden strings, so under the stand-ins the file is
-- "#DBStr.DBFileName_LeaveMessage" with the password "#DBStr.DBPwd_LeaveMessage"), built from the columns that 002 reads;
-- the vendor's DBTemplate is not in the repo.
CREATE TABLE tb_LeaveMsgs(id TEXT, kind TEXT, bm TEXT, state TEXT, time datetime, name TEXT, lianxi TEXT, email TEXT, ip TEXT, shuoming TEXT, frompage TEXT, note TEXT, actnote TEXT, cid TEXT, oname INTEGER, createtime datetime, serverkind TEXT);
