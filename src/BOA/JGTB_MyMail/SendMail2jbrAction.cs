/*
 * Sends one message to the receiving user recorded in Sys_WfLog for a workflow code and step.
 * param1 is "code;step", and param2 is "subject;content" split into the ur_SendMail arguments.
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
    class SendMail2jbrAction:DBclass.DBclass, IAction, IPlugin
    {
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
            // param2 must not be null, since it is converted to a string before the check.
            if (string.IsNullOrEmpty(param1) || string.IsNullOrEmpty(param2.ToString()))
                return false;


            string[] item = param1.Split(new char[] { ';' });
            // Both parts are needed: "A1" fails, while "A1;2" goes on.
            if (item.Length <= 1)
                return false;

            string sqlstring = "select wg_rcuser from  Sys_WfLog where wg_code='"+item[0].Replace("'", "''")+"' and wg_rctache='"+item[1].Replace("'", "''")+"'" ;
            DataSet ds = ExecuteSqlDs(sqlstring, "tmp");
            string receiver;
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // When several log rows match, only the first row's receiver is used.
                receiver = ds.Tables[0].Rows[0][0].ToString();
                param1 = "30;" + receiver;
            }
            else
                return false;
            string[] mail = param2.ToString().Split(new char[] { ';' });
            Debug.Print("ur_SendMail 1," + param1.Replace(';', ',') + ",'"+mail[0]+"','"+mail[1]+"'");
            SqlCommand cmd = new SqlCommand("ur_SendMail 1,30,@receiver,@subject,@content");
            cmd.Parameters.AddWithValue("@receiver", receiver);
            cmd.Parameters.AddWithValue("@subject", mail[0]);
            cmd.Parameters.AddWithValue("@content", mail[1]);
            // Counts as success only when the result is above zero.
            return ExecuteSql(cmd)>0;
        }



    }
}
