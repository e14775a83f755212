using System.Data;
using System.Data.Common;
using Microsoft.VisualBasic.CompilerServices;

namespace LORREZO
{
    /// <summary>
    /// The company database's settings, set by the program that uses the modules, and its query.
    /// </summary>
    [StandardModule]
    internal sealed class DBFunctions
    {
        /// <summary>The owner that qualifies the database's own functions, e.g. dbo.</summary>
        public static string sServerUid;
        /// <summary>The invariant name of the ADO.NET provider, e.g. Npgsql.</summary>
        public static string dsnCompType;
        /// <summary>The connection string of the company database.</summary>
        public static string dsnCompStr;

        /// <summary>
        /// Runs the query through the named provider and returns the filled table.
        /// </summary>
        public static DataTable getdata(string mType, string mConnStr, string mSQL)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(mType);
            DataTable dt = new DataTable();
            using (DbConnection conn = factory.CreateConnection())
            {
                conn.ConnectionString = mConnStr;
                DbDataAdapter da = factory.CreateDataAdapter();
                da.SelectCommand = conn.CreateCommand();
                da.SelectCommand.CommandText = mSQL;
                da.Fill(dt);
            }
            return dt;
        }
    }
}
