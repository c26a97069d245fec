/*
 * Gives derived data-access classes a database object built on first use, plus static helpers that
 * read one column from an IDataReader or DataRow by index or by name. Each reader returns a
 * caller-supplied default when the value is null or DBNull; otherwise it converts the value to T
 * with Convert.ChangeType, turning it into its string form first when T is string. The string
 * helpers pass an empty-string default, the trimmed variants trim that result, and the nullable
 * reader helper returns null instead of a default. Subclasses supply CreateDataBase, and
 * DataAccess caches what it returns.
 */
using System;
using System.Data;

namespace BrideDex.Utility.Data
{
    /// <summary>
    /// 简要描述：数据访问的工具类
    /// 功能描述：IDataRecord数据访问工具类,IDataRecord是不可往前和回退，只能往后，初始为-1，没有行记录
    /// <remarks>
    /// 重载方法说明，index为整型的，是通过数字索引来获取行的列
    /// columnName为字符串的，是通过列名来获取数据行的列
    /// </remarks>
    /// </summary>
    public abstract partial class BaseDataUtility
    {
        /// <summary>数据库操作类</summary>
        private Database dataAccess;

        /// <summary>创建数据库处理对象</summary>				
        protected abstract Database CreateDataBase();

        /// <summary>数据库操作类，首次使用时由CreateDataBase()创建</summary>
        protected Database DataAccess
        {
            get
            {
                // If CreateDataBase returns null, nothing is cached and it is called again on the
                // next access.
                if (this.dataAccess == null)
                {
                    this.dataAccess = this.CreateDataBase();
                }
                return this.dataAccess;
            }
        }

        /// <summary>根据列索引获取DataReader中的数据，为空时返回默认值</summary>
        /// <param name="dr">数据集</param>
        /// <param name="index">列的索引</param>
        /// <param name="defaultT">默认值</param>
        /// <returns>返回指定的列数的数据</returns>
        public static T GetDataByDataReader<T>(IDataReader dr, int index, T defaultT) where T : IConvertible
        {
            // The reader must already be positioned on a row by a Read() that returned true for
            // this to read the current row.
            object columnValue = dr[index];
            // Providers represent SQL NULL as DBNull, so both checks are needed to reach the
            // default.
            if (columnValue == null || columnValue is DBNull)
            {
                return defaultT;
            }
            // ToString also covers values that are not IConvertible, such as Guid, for which
            // ChangeType to string would throw InvalidCastException.
            if (typeof(T) == typeof(string))
            {
                columnValue = columnValue.ToString();
            }
            // Conversion uses the current culture and Convert rounding: a decimal 12.5 with T int
            // gives 12, 13.5 gives 14; incompatible values throw.
            return (T)Convert.ChangeType(columnValue, typeof(T));
        }

        /// <summary>根据列名获取DataReader中的数据，为空时返回默认值</summary>
        /// <param name="dr">数据集</param>
        /// <param name="columnName">列名</param>
        /// <param name="defaultT">默认值</param>
        /// <returns>返回指定的列数的数据</returns>
        public static T GetDataByDataReader<T>(IDataReader dr, string columnName, T defaultT) where T : IConvertible
        {
            // Same steps as the index overload; an unknown column name makes the reader's indexer
            // throw.
            object columnValue = dr[columnName];
            if (columnValue == null || columnValue is DBNull)
            {
                return defaultT;
            }
            if (typeof(T) == typeof(string))
            {
                columnValue = columnValue.ToString();
            }
            return (T)Convert.ChangeType(columnValue, typeof(T));
        }
        /// <summary>根据列索引获取数据行中的数据，为空时返回默认值</summary>
        /// <param name="dr">数据行</param>
        /// <param name="index">列的索引</param>
        /// <param name="defaultT">默认值</param>
        /// <returns>返回指定的列数的数据</returns>
        public static T GetDataByDataRow<T>(DataRow dr, int index, T defaultT) where T : IConvertible
        {
            // An index at or beyond the column count makes the DataRow indexer throw
            // IndexOutOfRangeException.
            object columnValue = dr[index];
            if (columnValue == null || columnValue is DBNull)
            {
                return defaultT;
            }
            if (typeof(T) == typeof(string))
            {
                columnValue = columnValue.ToString();
            }
            return (T)Convert.ChangeType(columnValue, typeof(T));
        }

        /// <summary>根据列名获取数据行中的数据，为空时返回默认值</summary>
        /// <param name="dr">数据行</param>
        /// <param name="columnName">列名</param>
        /// <param name="defaultT">默认值</param>
        /// <returns>返回指定的列数的数据</returns>
        public static T GetDataByDataRow<T>(DataRow dr, string columnName, T defaultT) where T : IConvertible
        {
            // An unknown column name makes DataRow throw ArgumentException rather than return
            // null.
            object columnValue = dr[columnName];
            if (columnValue == null || columnValue is DBNull)
            {
                return defaultT;
            }
            if (typeof(T) == typeof(string))
            {
                columnValue = columnValue.ToString();
            }
            return (T)Convert.ChangeType(columnValue, typeof(T));
        }

        ///<summary>根据DataReader数据列名信息索引来获取可以为null类型可以指定的数据集的数据</summary>
        /// <param name="dr">数据集</param>
        /// <param name="columnName">列名</param>
        /// <returns>可以为null类型可以指定的数据集的数据</returns>
        public static Nullable<T> GetNullableDataByDataReader<T>(IDataReader dr, string columnName) where T : struct, IConvertible
        {
            // Starts with no value, so a NULL column yields null rather than a substituted
            // default.
            Nullable<T> t = default(Nullable<T>);
            object columnValue = dr[columnName];
            // The column is read here and again inside GetDataByDataReader, so the reader must
            // allow the same column to be read twice.
            if (columnValue != null && !(columnValue is DBNull))
            {
                // NULL is already ruled out, so this default is never returned; it only fills the
                // parameter.
                T defaultT = default(T);
                t = new Nullable<T>(GetDataByDataReader<T>(dr, columnName, defaultT));
            }
            return t;
        }

        /// <summary>根据列索引获取数据行中的字符串，为空时返回空字符串</summary>
        /// <param name="index">列的索引</param>
        /// <returns>返回指定的列数的数据</returns>
        public static String GetString(DataRow dr, int index)
        {
            // String.Empty makes T infer as string, so the value goes through ToString and a NULL
            // column gives an empty string.
            return GetDataByDataRow(dr, index, String.Empty);
        }

        /// <summary>根据列名获取数据行中的字符串，为空时返回空字符串</summary>
        /// <param name="columnName">列名</param>
        /// <returns>返回指定的列数的数据</returns>
        public static String GetString(DataRow dr, string columnName)
        {
            return GetDataByDataRow(dr, columnName, String.Empty);
        }

        /// <summary>根据列索引获取DataReader中的字符串，为空时返回空字符串</summary>
        /// <param name="index">列的索引</param>
        /// <returns>返回指定的列数的数据</returns>
        public static String GetString(IDataReader dr, int index)
        {
            return GetDataByDataReader(dr, index, String.Empty);
        }

        /// <summary>根据列名获取DataReader中的字符串，为空时返回空字符串</summary>
        /// <param name="columnName">列名</param>
        /// <returns>返回指定的列数的数据</returns>
        public static String GetString(IDataReader dr, string columnName)
        {
            return GetDataByDataReader(dr, columnName, String.Empty);
        }

        /// <summary>根据row和索引来获取数据,去掉两边多余的空格</summary>
        /// <param name="dr">row</param>
        /// <param name="index">数据索引</param>
        /// <returns>字符串的数据去掉首位和末尾的空格</returns>
        public static string GetTrimString(DataRow dr, int index)
        {
            // Trimming only removes whitespace at the ends; a NULL column still yields an empty
            // string.
            return GetString(dr, index).Trim();
        }
        /// <summary>根据row和列名来获取数据,去掉两边多余的空格</summary>
        /// <param name="dr">row</param>
        /// <param name="columnName">列名</param>
        /// <returns>字符串的数据去掉首位和末尾的空格</returns>
        public static string GetTrimString(DataRow dr, string columnName)
        {
            return GetString(dr, columnName).Trim();
        }

        /// <summary>根据IDataReader和索引来获取数据,去掉两边多余的空格</summary>
        /// <param name="dr">IDataReader</param>
        /// <param name="index">数据索引</param>
        /// <returns>字符串的数据去掉首位和末尾的空格</returns>
        public static string GetTrimString(IDataReader dr, int index)
        {
            return GetString(dr, index).Trim();
        }
        /// <summary>根据IDataReader和列名来获取数据,去掉两边多余的空格</summary>
        /// <param name="dr">IDataReader</param>
        /// <param name="columnName">列名</param>
        /// <returns>字符串的数据去掉首位和末尾的空格</returns>
        public static string GetTrimString(IDataReader dr, string columnName)
        {
            return GetString(dr, columnName).Trim();
        }
    }
}
