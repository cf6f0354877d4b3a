create table if not exists desktop_roleuser(userid, rolename);
create table if not exists View_alluserorg(ur_id, org_code);
create table if not exists sys_bzinst(bi_code, bi_same);
create table if not exists Sys_WfLog(wg_code, wg_rctache, wg_rcuser);
create table if not exists ur_SendMail(kind, sender, receiver, subject, content);
