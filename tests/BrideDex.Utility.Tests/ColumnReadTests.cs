/*
 * Checks that BaseDataUtility's column readers give the same value whether a column is found by
 * index or by name, for a DataRow and for an IDataReader. It also checks that DBNull gives the
 * supplied default, an empty string, or null for a nullable read. Every test builds its input from
 * Table(): its first row holds values and its second row holds only DBNull.
 */
using System;
using System.Data;
using BrideDex.Utility.Data;
using Xunit;

namespace BrideDex.Utility.Tests
{
    public class ColumnReadTests
    {
        private static DataTable Table()
        {
            DataTable table = new DataTable();
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("name", typeof(string));
            // The padding on both sides tells GetString and GetTrimString apart: one keeps "  ab
            // " and the other gives "ab".
            table.Rows.Add(7, "  ab  ");
            table.Rows.Add(DBNull.Value, DBNull.Value);
            return table;
        }

        [Fact]
        public void DataRowReadsByIndexAndNameAgreeConvertAndTrim()
        {
            DataRow row = Table().Rows[0];
            Assert.Equal(7, BaseDataUtility.GetDataByDataRow(row, 0, -1));
            Assert.Equal(7, BaseDataUtility.GetDataByDataRow(row, "id", -1));
            // The default's type picks the result type: passing 0L makes the int cell 7 come back
            // as the long 7L.
            Assert.Equal(7L, BaseDataUtility.GetDataByDataRow(row, "id", 0L));
            Assert.Equal("7", BaseDataUtility.GetString(row, 0));
            Assert.Equal("  ab  ", BaseDataUtility.GetString(row, "name"));
            Assert.Equal("ab", BaseDataUtility.GetTrimString(row, 1));
            Assert.Equal("ab", BaseDataUtility.GetTrimString(row, "name"));
        }

        [Fact]
        public void ReaderReadsByIndexAndNameAgree()
        {
            using (IDataReader dr = Table().CreateDataReader())
            {
                // Read moves the reader onto the first row, and the reads below look at the
                // current row.
                dr.Read();
                Assert.Equal(7, BaseDataUtility.GetDataByDataReader(dr, 0, -1));
                Assert.Equal(7, BaseDataUtility.GetDataByDataReader(dr, "id", -1));
                Assert.Equal(7, BaseDataUtility.GetNullableDataByDataReader<int>(dr, "id"));
                Assert.Equal("  ab  ", BaseDataUtility.GetString(dr, 1));
                Assert.Equal("ab", BaseDataUtility.GetTrimString(dr, 1));
                Assert.Equal("ab", BaseDataUtility.GetTrimString(dr, "name"));
            }
        }

        [Fact]
        public void DBNullGivesTheDefaultAndANullableReadGivesNull()
        {
            DataTable table = Table();
            Assert.Equal(-1, BaseDataUtility.GetDataByDataRow(table.Rows[1], 0, -1));
            Assert.Equal(-1, BaseDataUtility.GetDataByDataRow(table.Rows[1], "id", -1));
            Assert.Equal("", BaseDataUtility.GetTrimString(table.Rows[1], "name"));
            using (IDataReader dr = table.CreateDataReader())
            {
                dr.Read();
                // Two Read calls are needed to reach the second row, the one holding only DBNull.
                dr.Read();
                Assert.Equal(-1, BaseDataUtility.GetDataByDataReader(dr, 0, -1));
                Assert.Equal(-1, BaseDataUtility.GetDataByDataReader(dr, "id", -1));
                // Unlike the reads above, which fall back to -1 or "", the nullable read reports
                // DBNull as null.
                Assert.Null(BaseDataUtility.GetNullableDataByDataReader<int>(dr, "id"));
                Assert.Equal("", BaseDataUtility.GetString(dr, 1));
            }
        }
    }
}
