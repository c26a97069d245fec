using System;
using System.Data;
namespace BrideDex.Utility
{
    /// <summary>
    /// Formats one cell for ExcelOle: gets the row, the cell's value, its column name and data type,
    /// and returns the text to write.
    /// </summary>
    public delegate string RenderDataFromDataRowHandler(DataRow row, object value, string columnName, Type dataType);
}
