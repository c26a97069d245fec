/*
 * Builds a Database from the named entry in the application's configured connection strings.
 */
using System.Configuration;
namespace BrideDex.Utility.Data
{
    public static class DatabaseFactory
    {
        public static Database CreateDatabase(string name)
        {
            return new Database(ConfigurationManager.ConnectionStrings[name]);
        }
    }
}
