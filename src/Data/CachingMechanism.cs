/*
 * Keeps parameter arrays by string key in a Hashtable wrapped by Hashtable.Synchronized for use
 * from several threads. Setting an existing key replaces its array instead of failing.
 */
using System.Collections;
using System.Data;
namespace BrideDex.Utility.Data
{
    /// <summary>
    /// Parameter arrays kept by cache key, for ParameterCache.
    /// </summary>
    internal class CachingMechanism
    {
        private Hashtable paramCache = Hashtable.Synchronized(new Hashtable());

        public bool ParameterCacheContains(string key)
        {
            return this.paramCache.ContainsKey(key);
        }

        public void Clear()
        {
            this.paramCache.Clear();
        }

        public void SetParameterCache(string key, IDataParameter[] parameters)
        {
            this.paramCache[key] = parameters;
        }
    }
}
