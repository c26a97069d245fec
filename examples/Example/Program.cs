/*
 * Runs one SQL statement given on the command line against the FBMSConnection database and prints
 * each result row as tab-separated text. QueryData gets its Database through the CreateDataBase
 * override, builds a command from one of its connections and passes it to
 * DataAccessExtensive.ExecuteDataTable with no transaction. Main prints the configured data type
 * first, then the rows.
 */
using System;
using System.Data;
using System.Data.Common;
using BrideDex.Utility;
using BrideDex.Utility.Data;

namespace Example
{
    /// <summary>
    /// A data class as a program writes one: its Database comes from the FBMSConnection entry of
    /// App.config.
    /// </summary>
    public class QueryData : BaseDataUtility
    {
        protected override Database CreateDataBase()
        {
            return DatabaseFactory.CreateDatabase("FBMSConnection");
        }

        public DataTable Query(string sql)
        {
            DbCommand command = this.DataAccess.CreateConnection().CreateCommand();
            command.CommandText = sql;
            return DataAccessExtensive.ExecuteDataTable(this.DataAccess, command, null);
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no argument there is no SQL to run, so usage is printed and the exit code is 1.
            if (args.Length == 0)
            {
                Console.WriteLine("usage: mono Example.exe \"SQL\"");
                return 1;
            }
            Console.WriteLine(ConstantBase.APP_DATA_TYPE);
            DataTable table = new QueryData().Query(args[0]);
            foreach (DataRow row in table.Rows)
            {
                string[] values = new string[table.Columns.Count];
                for (int i = 0; i < values.Length; i++)
                {
                    // Cells are read by index, so every column is printed whatever its name.
                    values[i] = BaseDataUtility.GetString(row, i);
                }
                Console.WriteLine(string.Join("\t", values));
            }
            return 0;
        }
    }
}
