/*
 * Shares one open connection per connection string within each ambient System.Transactions
 * transaction, so repeated work in the same transaction reuses it. GetConnection fills a static
 * two-level map lazily: transaction first, then connection string. A TransactionCompleted handler,
 * registered when a transaction's entry is created, removes that entry and disposes its
 * connections. One lock guards the outer map and a separate lock guards each inner map.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Transactions;
namespace BrideDex.Utility.Data
{
    internal static class TransactionScopeConnections
    {
        /// <summary>
        /// The outer map is keyed by transaction, and each inner map by connection string. The
        /// inner maps hold connections that are already open.
        /// </summary>
        private static Dictionary<Transaction, Dictionary<string, DbConnection>> transactionConnections =
            new Dictionary<Transaction, Dictionary<string, DbConnection>>();

        /// <summary>
        /// The open connection that the current ambient transaction shares for this database's
        /// connection string, made on first use and disposed when that transaction completes; null
        /// outside a transaction.
        /// </summary>
        public static DbConnection GetConnection(Database db)
        {
            Transaction currentTransaction = Transaction.Current;
            if (currentTransaction == null)
            {
                return null;
            }
            Dictionary<string, DbConnection> connectionList;
            DbConnection connection;
            lock (transactionConnections)
            {
                if (!transactionConnections.TryGetValue(currentTransaction, out connectionList))
                {
                    connectionList = new Dictionary<string, DbConnection>();
                    transactionConnections.Add(currentTransaction, connectionList);
                    // The handler is attached only when the transaction's entry is first created,
                    // so it is registered once per transaction.
                    currentTransaction.TransactionCompleted += OnTransactionCompleted;
                }
            }
            // The outer lock is released before this one is taken. Threads in different
            // transactions therefore don't wait on each other while a connection opens.
            lock (connectionList)
            {
                if (!connectionList.TryGetValue(db.ConnectionString, out connection))
                {
                    connection = db.CreateConnection();
                    // The connection is opened before it is stored, so every connection in the map
                    // is open. If Open throws, nothing is added.
                    connection.Open();
                    connectionList.Add(db.ConnectionString, connection);
                }
            }
            return connection;
        }

        private static void OnTransactionCompleted(object sender, TransactionEventArgs e)
        {
            Dictionary<string, DbConnection> connectionList;
            lock (transactionConnections)
            {
                if (!transactionConnections.TryGetValue(e.Transaction, out connectionList))
                {
                    return;
                }
                // The entry is removed first, so later lookups no longer find this transaction's
                // connections.
                transactionConnections.Remove(e.Transaction);
            }
            lock (connectionList)
            {
                foreach (DbConnection connection in connectionList.Values)
                {
                    connection.Dispose();
                }
            }
        }
    }
}
