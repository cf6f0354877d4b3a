/*
 * Sends a message to every user who holds one fixed role and whose org code matches a
 * two-character slice of the bi_same value stored for the code in param1. param2 carries
 * "subject;content", and each message goes through the ur_SendMail procedure. The DBclass base
 * helpers reach the database through the pmyConn override.
 */
using System;
using gov.ixmenix.desktop.iface;
using gov.ixmenix.desktop;
using System.Diagnostics;
using DBclass;
using System.Data.SqlClient;
using System.Data;

namespace MyMail
{
    class SendMail2daglAction:DBclass.DBclass, IAction, IPlugin
    {
        /// <summary>
        /// Built from the "Business" entry of App.Connect when the object is created; the base
        /// helpers use it via pmyConn.
        /// </summary>
        private SqlConnection Conn = new SqlConnection(App.Connect["Business"].ToString());

        protected override   SqlConnection pmyConn
        {
            get {

                return Conn;
            }
            
        }
        public object doAction(object sender, string param1, object param2)
        {
            Debug.Print(param1+"|"+param2);
            // param2 is converted to a string without a null check, so it must not be null.
            if (string.IsNullOrEmpty(param1) || string.IsNullOrEmpty(param2.ToString()))
                return false;

            // substring(bi_same,6,2) takes the characters at positions 6 and 7, so 'ABCDEFGH'
            // yields 'FG'. Quotes in param1 are doubled so they stay inside the literal.
            string sqlstring = "select * from desktop.dbo.desktop_roleuser ru,dbo.View_alluserorg o \r\n                where rolename='分局档案管理员' and ru.userid=o.ur_id\r\n                and org_code in (select substring(bi_same,6,2) from sys_bzinst where bi_code='" + param1.Replace("'", "''") + "')";

            DataSet ds = ExecuteSqlDs(sqlstring, "tmp");
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    string receiver = ds.Tables[0].Rows[i]["ur_id"].ToString();
                    param1 = "30;" + receiver;
                    // mail[1] needs at least one ';' in param2: "Hi;Body" gives subject "Hi" and
                    // content "Body".
                    string[] mail = param2.ToString().Split(new char[] { ';' });
                    Debug.Print("ur_SendMail 1," + param1.Replace(';', ',') + ",'" + mail[0] + "','" + mail[1] + "'");
                    SqlCommand cmd = new SqlCommand("ur_SendMail 1,30,@receiver,@subject,@content");
                    cmd.Parameters.AddWithValue("@receiver", receiver);
                    cmd.Parameters.AddWithValue("@subject", mail[0]);
                    cmd.Parameters.AddWithValue("@content", mail[1]);
                    // Returns at the first negative result, so users already handled keep their
                    // messages.
                    if (this.ExecuteSql(cmd) < 0)
                        return false;
                }
                return true;
            }
            else
                return false;


        }



    }
}
