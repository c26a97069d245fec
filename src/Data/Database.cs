using System.Configuration;
using System.Data;
using System.Data.Common;
namespace BrideDex.Utility.Data
{
    /// <summary>
    /// One database, given by a connectionStrings entry: its provider factory comes from the entry's
    /// providerName. A command without a DbTransaction runs on a connection of its own, opened for it
    /// and closed after (a reader closes it when disposed), or, inside an ambient transaction, on the
    /// connection that transaction shares, which stays open.
    /// </summary>
    public class Database
    {
        private DbProviderFactory dbProviderFactory;
        private string connectionString;

        public Database(ConnectionStringSettings settings)
        {
            this.dbProviderFactory = DbProviderFactories.GetFactory(settings.ProviderName);
            this.connectionString = settings.ConnectionString;
        }

        public string ConnectionString
        {
            get
            {
                return this.connectionString;
            }
        }

        /// <summary>
        /// A new, closed connection to this database.
        /// </summary>
        public DbConnection CreateConnection()
        {
            DbConnection connection = this.dbProviderFactory.CreateConnection();
            connection.ConnectionString = this.connectionString;
            return connection;
        }

        public DataSet ExecuteDataSet(DbCommand command)
        {
            DbConnection connection = TransactionScopeConnections.GetConnection(this);
            if (connection != null)
            {
                command.Connection = connection;
                return this.Fill(command);
            }
            using (connection = this.CreateConnection())
            {
                connection.Open();
                command.Connection = connection;
                return this.Fill(command);
            }
        }

        public DataSet ExecuteDataSet(DbCommand command, DbTransaction transaction)
        {
            command.Connection = transaction.Connection;
            command.Transaction = transaction;
            return this.Fill(command);
        }

        public IDataReader ExecuteReader(DbCommand command)
        {
            DbConnection connection = TransactionScopeConnections.GetConnection(this);
            if (connection != null)
            {
                command.Connection = connection;
                return command.ExecuteReader();
            }
            connection = this.CreateConnection();
            connection.Open();
            command.Connection = connection;
            return command.ExecuteReader(CommandBehavior.CloseConnection);
        }

        public IDataReader ExecuteReader(DbCommand command, DbTransaction transaction)
        {
            command.Connection = transaction.Connection;
            command.Transaction = transaction;
            return command.ExecuteReader();
        }

        private DataSet Fill(DbCommand command)
        {
            DataSet dataSet = new DataSet();
            using (DbDataAdapter adapter = this.dbProviderFactory.CreateDataAdapter())
            {
                adapter.SelectCommand = command;
                adapter.Fill(dataSet);
            }
            return dataSet;
        }
    }
}
