using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Collections.Generic;
using System.Data.Common;
using System.Transactions;
namespace BrideDex.Utility.Data
{
    /// <summary>
    /// Connections grouped per ambient transaction, then by a string key, so work inside one
    /// transaction can share a connection.
    /// </summary>
    internal static class TransactionScopeConnections
    {
        // Fields
        private static Dictionary<Transaction, Dictionary<string, DbConnection>> transactionConnections =
            new Dictionary<Transaction, Dictionary<string, DbConnection>>();
    }
}
