/*
 * Static helpers run a DbCommand through a Database object, with or without a transaction, and
 * shape the result as a DataTable, its first DataRow, a list of entities or one entity. The entity
 * helpers create each T with its parameterless constructor and hand it, together with the reader
 * positioned on the current row, to a caller-supplied action that fills its fields. The row helper
 * builds on ExecuteDataTable, while the entity helpers open, own and dispose their reader.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;

namespace BrideDex.Utility.Data
{
    public static class DataAccessExtensive
    {
        public static DataTable ExecuteDataTable(Database dataAccess, DbCommand cmd, DbTransaction trans)
        {
            DataTable dataTable = new DataTable();
            // A null transaction selects the overload without one; when no table comes back, the
            // empty DataTable made above is returned instead of null.
            DataSet dataSet = trans != null ? dataAccess.ExecuteDataSet(cmd, trans) : dataAccess.ExecuteDataSet(cmd);
            if (dataSet != null && dataSet.Tables.Count > 0)
            {
                dataTable = dataSet.Tables[0];
            }
            return dataTable;
        }

        public static List<T> ExecuteListEntity<T>(Database dataAccess, DbCommand cmd, Action<T, IDataReader> action, DbTransaction trans) where T : class,new()
        {
            List<T> entities = new List<T>();
            // A null action returns an empty list without executing the command.
            if (action != null)
            {
                using (IDataReader dr = trans == null ? dataAccess.ExecuteReader(cmd) : dataAccess.ExecuteReader(cmd, trans))
                {
                    while (dr.Read())
                    {
                        T entity = new T();
                        // The action must read columns before the next Read(), since the reader
                        // then moves to the following row.
                        action(entity, dr);
                        entities.Add(entity);
                    }
                }
            }
            return entities;
        }

        public static DataRow ExecuteSingleData(Database dataAccess, DbCommand cmd, DbTransaction trans)
        {
            DataRow row = null;
            DataTable dt = ExecuteDataTable(dataAccess, cmd, trans);
            if (dt != null && dt.Rows.Count > 0)
            {
                row = dt.Rows[0];
            }
            return row;
        }

        public static T ExecuteSingleEntity<T>(Database dataAccess, DbCommand cmd, Action<T, IDataReader> action) where T : class,new()
        {
            // Runs without a transaction by passing null.
            return ExecuteSingleEntity(dataAccess, cmd, action, null);
        }

        public static T ExecuteSingleEntity<T>(Database dataAccess, DbCommand cmd, Action<T, IDataReader> action, DbTransaction trans) where T : class,new()
        {
            T entity = null;
            if (action != null)
            {
                using (IDataReader dr = trans == null ? dataAccess.ExecuteReader(cmd) : dataAccess.ExecuteReader(cmd, trans))
                {
                    // Only the first row is read and no row leaves the result null; disposing the
                    // reader drops any further rows.
                    if (dr.Read())
                    {
                        entity = new T();
                        action(entity, dr);
                    }
                }
            }
            return entity;
        }
    }
}
