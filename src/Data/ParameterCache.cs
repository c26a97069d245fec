/*
 * Keeps copies of a command's parameters in a CachingMechanism, keyed by the database's connection
 * string joined with the command text. SetParameters stores the copies under that key,
 * AlreadyCached checks for an entry, and Clear empties the whole cache.
 */
using System;
using System.Data;
using System.Data.Common;
namespace BrideDex.Utility.Data
{
    public partial class ParameterCache
    {
        private CachingMechanism cache = new CachingMechanism();

        public ParameterCache()
        {

        }

        private bool AlreadyCached(IDbCommand command, Database database)
        {
            string cacheKey = GetCacheKey(command, database);
            return this.cache.ParameterCacheContains(cacheKey);
        }

        protected internal void Clear()
        {
            this.cache.Clear();
        }

        public void SetParameters(DbCommand command, Database database)
        {
            string cacheKey = GetCacheKey(command, database);
            this.cache.SetParameterCache(cacheKey, CreateParameterCopy(command));
        }

        private static string GetCacheKey(IDbCommand command, Database database)
        {
            // For example, connection string "Server=a" and command text "GetUser" give the key
            // "Server=a:GetUser".
            return database.ConnectionString + ":" + command.CommandText;
        }

        private static IDataParameter[] CreateParameterCopy(DbCommand command)
        {
            IDataParameter[] parameters = new IDataParameter[command.Parameters.Count];
            for (int i = 0; i < parameters.Length; i++)
            {
                // Each stored parameter is the result of its own Clone call, not the command's
                // instance. A parameter that isn't ICloneable makes this cast throw
                // InvalidCastException.
                parameters[i] = (IDataParameter)((ICloneable)command.Parameters[i]).Clone();
            }
            return parameters;
        }
    }
}
