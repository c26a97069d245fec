/*
 * Tests ExcelOle without a real workbook. The handler is still called for each cell before the
 * write fails, a table with no columns returns without error, and a table over 65535 rows is cut
 * down in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Xunit;

namespace BrideDex.Utility.Tests
{
    public class ExcelOleTests
    {
        [Fact]
        public void WithoutAWorkbookTheWriteFailsAfterEachCellIsRendered()
        {
            DataTable table = new DataTable();
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("name", typeof(string));
            table.Rows.Add(1, "a");
            table.Rows.Add(2, DBNull.Value);
            List<string> calls = new List<string>();
            ExcelOle excel = new ExcelOle();
            excel.OnFillDataRowRender += (row, value, columnName, dataType) =>
            {
                // Records the row index, value, column name and type for each call. Returning null
                // does not stop the loop, since all four cells are recorded.
                calls.Add(table.Rows.IndexOf(row) + " " + value + " " + columnName + " " + dataType.Name);
                return null;
            };
            Exception error = Assert.Throws<Exception>(() => excel.FillDataByList(table));
            Assert.Equal("Excel为空", error.Message);
            // The second row's DBNull reaches the handler as a value whose text is empty, which
            // leaves a double space in the last entry.
            Assert.Equal(new[] { "0 1 id Int32", "0 a name String", "1 2 id Int32", "1  name String" }, calls);
        }

        [Fact]
        public void ATableWithoutColumnsHasNothingToWrite()
        {
            new ExcelOle("missing.xls").FillDataByList(new DataTable(), null);
        }

        [Theory]
        [InlineData(0x10000)]
        [InlineData(0x10001)]
        public void TablesOverTheSheetsRowsAreCutTo65535(int rows)
        {
            DataTable table = new DataTable();
            table.Columns.Add("id", typeof(int));
            for (int i = 0; i < rows; i++)
            {
                table.Rows.Add(i);
            }
            Assert.Throws<Exception>(() => new ExcelOle("missing.xls").FillDataByList(table, new[] { "id" }));
            // Both 65536 and 65537 rows leave the table with 65535, so the caller's own table
            // loses rows even though the write then throws.
            Assert.Equal(65535, table.Rows.Count);
        }
    }
}
