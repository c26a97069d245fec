/*
 * Appends the rows of a DataTable to a worksheet of an existing Excel workbook through the Jet OLE
 * DB provider. FillDataByList turns each row into an INSERT statement with quoted, escaped text,
 * leaving {0} and {1} placeholders for the table and column list. RunSqlArray then opens the
 * workbook, picks the sheet and its columns, fills the placeholders and executes every statement
 * on one connection. An OnFillDataRowRender handler, when attached, supplies every cell's text.
 * SetSpecifyTableName chooses the sheet; otherwise the first table the provider lists is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
namespace BrideDex.Utility
{
    public sealed class ExcelOle : IDisposable
    {
        /// <summary>
        /// 0x10000 is 65536 rows, header row included.
        /// </summary>
        public const int EXCEL_MAXROW = 0x10000;
        private string excelPath;
        private string specifyTableName;

        public event RenderDataFromDataRowHandler OnFillDataRowRender;

        public ExcelOle() : this("")
        {

        }

        public ExcelOle(string excelPath)
        {
            this.excelPath = excelPath;
        }

        private string CleanStringForSql(object obj)
        {
            return this.CleanStringForSql(obj.ToString());
        }

        private string CleanStringForSql(string str)
        {
            return str.Replace("'", "''");
        }

        /// <summary>
        /// Only clears the stored path. No connection is held between calls, because RunSqlArray
        /// opens and closes its own.
        /// </summary>
        public void Dispose()
        {
            this.excelPath = null;
        }

        public void FillDataByList(DataTable dt)
        {
            List<string> list = new List<string>();
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                list.Add(dt.Columns[i].ColumnName);
            }
            // A table without columns has nothing to write, and an empty list would come straight
            // back here from the overload below.
            if (list.Count > 0)
            {
                this.FillDataByList(dt, list.ToArray());
            }
        }

        public void FillDataByList(DataTable dt, string[] columns)
        {
            if ((columns == null) || (columns.Length == 0))
            {
                // With no columns given, every column of the table is used.
                this.FillDataByList(dt);
                return;
            }
            // Trims the table in place down to 65535 rows, leaving room for the header row.
            if (dt.Rows.Count >= EXCEL_MAXROW)
            {
                while (dt.Rows.Count >= EXCEL_MAXROW)
                {
                    dt.Rows.RemoveAt(dt.Rows.Count - 1);
                }
            }
            ArrayList alSql = new ArrayList();
            int length = columns.Length;
            foreach (DataRow row in dt.Rows)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append("INSERT INTO {0} ({1}) VALUES (");
                for (int i = 0; i < length; i++)
                {
                    string cellText = "";
                    string key = columns[i];
                    // When a handler is attached, it alone decides the text, DBNull cells
                    // included. A null result becomes an empty string below.
                    if (this.OnFillDataRowRender != null)
                    {
                        cellText = this.OnFillDataRowRender(row, row[key], key, row.Table.Columns[key].DataType);
                    }
                    else if ((row[key] == null) || (row[key] is DBNull))
                    {
                        cellText = "";
                    }
                    else
                    {
                        cellText = row[key].ToString();
                    }
                    // Quotes are doubled for SQL, and braces are doubled so string.Format in
                    // RunSqlArray keeps them literal. For example, it's {x} becomes 'it''s {{x}}'
                    // here and 'it''s {x}' after formatting. Every value is written as quoted
                    // text.
                    builder.Append("'" + this.CleanStringForSql(cellText ?? "").Replace("{", "{{").Replace("}", "}}") + "',");
                }
                // Drops the comma after the last value.
                builder.Remove(builder.Length - 1, 1);
                builder.Append(");");
                alSql.Add(builder.ToString());
            }
            this.RunSqlArray(alSql);
        }

        private void RunSqlArray(ArrayList alSql)
        {
            using (OleDbConnection connection = new OleDbConnection(this.ExcelConnString))
            {
                connection.Open();
                DataTable table = null;
                string tableName = "";
                if (string.IsNullOrEmpty(this.specifyTableName))
                {
                    // Without a chosen sheet, column 2 of the first row of the Tables schema,
                    // TABLE_NAME, names the sheet. Which sheet comes first depends on the
                    // provider's order.
                    tableName = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null).Rows[0][2].ToString().Trim();
                }
                else
                {
                    tableName = this.specifyTableName;
                }
                tableName = "[" + tableName + "]";
                string columnList = "";
                // The column list comes from the sheet's own schema, not from the DataTable.
                // Values therefore land in the sheet's columns by position, and their counts must
                // match for each INSERT to run.
                OleDbCommand command = new OleDbCommand(string.Format("SELECT TOP 1 * FROM {0}", tableName), connection);
                using (OleDbDataReader reader = command.ExecuteReader(CommandBehavior.KeyInfo))
                {
                    table = reader.GetSchemaTable();
                }
                foreach (DataRow row in table.Rows)
                {
                    columnList = columnList + "[" + row["ColumnName"].ToString() + "],";
                }
                columnList = columnList.TrimEnd(new char[] { ',' });
                foreach (string sql in alSql)
                {
                    new OleDbCommand(string.Format(sql, tableName, columnList), connection).ExecuteNonQuery();
                }
            }
        }

        public string SetSpecifyTableName(string specifyTableName)
        {
            // Jet names a worksheet table with a trailing $, so pass the plain sheet name: Sheet1
            // becomes Sheet1$.
            this.specifyTableName = specifyTableName + "$";
            return this.specifyTableName;
        }

        private string ExcelConnString
        {
            get
            {
                return string.Format("Provider=Microsoft.Jet.OLEDB.4.0; Data Source ={0};Extended Properties='Excel 8.0;'", this.ExcelPath);
            }
        }

        public string ExcelPath
        {
            get
            {
                // The getter throws unless the path is set and names an existing file, so the
                // workbook must exist before any fill; the connection string reads the path
                // through this getter.
                if (string.IsNullOrEmpty(this.excelPath) || !File.Exists(this.excelPath))
                {
                    throw new Exception("Excel为空");
                }
                return this.excelPath;
            }
            set
            {
                this.excelPath = value;
            }
        }

    }
}
