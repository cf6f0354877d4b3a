// Stand-in for DBclass, the maker's database helper library: only the members the actions call.
using System.Data;
using System.Data.SqlClient;

namespace DBclass
{
    public abstract class DBclass
    {
        protected abstract SqlConnection pmyConn { get; }

        public DataSet ExecuteSqlDs(string sql, string tableName)
        {
            DataSet ds = new DataSet();
            new SqlDataAdapter(sql, pmyConn).Fill(ds, tableName);
            return ds;
        }

        public int ExecuteSql(SqlCommand cmd)
        {
            cmd.Connection = pmyConn;
            pmyConn.Open();
            try { return cmd.ExecuteNonQuery(); }
            finally { pmyConn.Close(); }
        }
    }
}
