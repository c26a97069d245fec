/*
 * Integration tests that run against the MySQL database named by FBMSConnection. They cover how
 * Database, DatabaseFactory, DataAccessExtensive and ParameterCache pick connections and
 * transactions. Each data test first recreates its own table through NewTable, so runs start from
 * known rows. Commands are built as MySqlCommand objects with no connection; the call under test
 * attaches one from an explicit DbTransaction, from an ambient TransactionScope, or as a fresh
 * connection opened for that call.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Transactions;
using BrideDex.Utility.Data;
using MySqlConnector;
using Xunit;

namespace BrideDex.Utility.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// Shared by all tests; one Database object is enough, since each call takes or opens its
        /// own connection.
        /// </summary>
        private static readonly Database Db = DatabaseFactory.CreateDatabase("FBMSConnection");

        private class SampleData : BaseDataUtility
        {
            /// <summary>
            /// Counts the CreateDataBase calls, so a test can show that the base class asks for its
            /// Database only once.
            /// </summary>
            public int Created;

            public Database Database
            {
                get { return this.DataAccess; }
            }

            protected override Database CreateDataBase()
            {
                this.Created++;
                return DatabaseFactory.CreateDatabase("FBMSConnection");
            }
        }

        private class Person
        {
            public int Id;
            public string Name;
        }

        /// <summary>
        /// Passed to ExecuteListEntity and ExecuteSingleEntity to fill one Person from the reader's
        /// current row. Columns are read by name, so each SELECT must name them id and name.
        /// </summary>
        private static void ReadPerson(Person person, IDataReader dr)
        {
            person.Id = BaseDataUtility.GetDataByDataReader(dr, "id", 0);
            person.Name = BaseDataUtility.GetString(dr, "name");
        }

        private static DbCommand Command(string sql, params object[] values)
        {
            MySqlCommand command = new MySqlCommand(sql);
            for (int i = 0; i < values.Length; i++)
            {
                // Parameters are named @p0, @p1 and so on in order, matching the placeholders in
                // the SQL strings.
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return command;
        }

        private static void NewTable(string name, params object[] rows)
        {
            // DROP and CREATE share one command text; ExecuteDataTable only runs them, and its
            // returned table is ignored.
            DataAccessExtensive.ExecuteDataTable(Db, Command("DROP TABLE IF EXISTS " + name + "; CREATE TABLE " + name + " (id INT, name VARCHAR(20))"), null);
            // rows holds id and name pairs flattened: NewTable("t", 1, "Ann", 2, "Bob") inserts
            // (1, Ann) and (2, Bob).
            for (int i = 0; i < rows.Length; i += 2)
            {
                DataAccessExtensive.ExecuteDataTable(Db, Command("INSERT INTO " + name + " VALUES (@p0, @p1)", rows[i], rows[i + 1]), null);
            }
        }

        [Fact]
        public void DerivedClassGetsItsDatabaseOnceFromCreateDataBase()
        {
            SampleData data = new SampleData();
            // Reading DataAccess twice returns the same object while Created stays 1, so the
            // Database is made once and then kept.
            Assert.Same(data.Database, data.Database);
            Assert.Equal(1, data.Created);
            DataRow row = DataAccessExtensive.ExecuteSingleData(data.Database, Command("SELECT DATABASE()"), null);
            Assert.Equal("bridedex_test", BaseDataUtility.GetString(row, 0));
        }

        [Fact]
        public void CreateDatabaseTakesTheNamedConnectionAndFailsOnAnUnknownName()
        {
            Assert.Equal(ConfigurationManager.ConnectionStrings["FBMSConnection"].ConnectionString, Db.ConnectionString);
            Assert.ThrowsAny<Exception>(() => DatabaseFactory.CreateDatabase("NoSuchConnection"));
        }

        [Fact]
        public void DataTableAndSingleRowSeeATransactionsRowsAndOnlyCommittedOnesWithout()
        {
            NewTable("t_rows");
            using (DbConnection connection = Db.CreateConnection())
            {
                connection.Open();
                using (DbTransaction trans = connection.BeginTransaction())
                {
                    // With trans passed, the command runs on the transaction's connection, so the
                    // SELECT below sees the uncommitted row.
                    DataAccessExtensive.ExecuteDataTable(Db, Command("INSERT INTO t_rows VALUES (@p0, @p1)", 1, "rolled back"), trans);
                    DataRow row = DataAccessExtensive.ExecuteSingleData(Db, Command("SELECT name FROM t_rows"), trans);
                    Assert.Equal("rolled back", BaseDataUtility.GetString(row, "name"));
                    trans.Rollback();
                }
                // After the rollback, a call with no transaction runs on a separate connection and
                // finds no rows; ExecuteSingleData returns null for the empty result.
                Assert.Empty(DataAccessExtensive.ExecuteDataTable(Db, Command("SELECT * FROM t_rows"), null).Rows);
                Assert.Null(DataAccessExtensive.ExecuteSingleData(Db, Command("SELECT * FROM t_rows"), null));
                using (DbTransaction trans = connection.BeginTransaction())
                {
                    DataAccessExtensive.ExecuteDataTable(Db, Command("INSERT INTO t_rows VALUES (@p0, @p1)", 2, "kept"), trans);
                    trans.Commit();
                }
            }
            DataRow committed = DataAccessExtensive.ExecuteSingleData(Db, Command("SELECT name FROM t_rows WHERE id = @p0", 2), null);
            Assert.Equal("kept", BaseDataUtility.GetString(committed, 0));
        }

        [Fact]
        public void EntitiesAreMappedFromReaderRowsWithAndWithoutATransaction()
        {
            NewTable("t_people", 1, "Ann", 2, "Bob");
            DbCommand select = Command("SELECT id, name FROM t_people ORDER BY id");
            Assert.Equal(new[] { "Ann", "Bob" }, DataAccessExtensive.ExecuteListEntity<Person>(Db, select, ReadPerson, null).ConvertAll(p => p.Name));
            // The connection opened for this call alone is closed again once the list has been
            // read.
            Assert.Equal(ConnectionState.Closed, select.Connection.State);
            Assert.Null(DataAccessExtensive.ExecuteSingleEntity<Person>(Db, Command("SELECT id, name FROM t_people WHERE id = @p0", 3), ReadPerson));
            using (DbConnection connection = Db.CreateConnection())
            {
                connection.Open();
                using (DbTransaction trans = connection.BeginTransaction())
                {
                    DataAccessExtensive.ExecuteDataTable(Db, Command("INSERT INTO t_people VALUES (@p0, @p1)", 3, "Cy"), trans);
                    // Inside the transaction the count is three: the two committed rows plus Cy.
                    // After the rollback only two remain.
                    Assert.Equal(3, DataAccessExtensive.ExecuteListEntity<Person>(Db, Command("SELECT id, name FROM t_people"), ReadPerson, trans).Count);
                    Person person = DataAccessExtensive.ExecuteSingleEntity<Person>(Db, Command("SELECT id, name FROM t_people WHERE id = @p0", 3), ReadPerson, trans);
                    Assert.Equal("Cy", person.Name);
                    trans.Rollback();
                }
            }
            Assert.Equal(2, DataAccessExtensive.ExecuteListEntity<Person>(Db, Command("SELECT id, name FROM t_people"), ReadPerson, null).Count);
        }

        [Fact]
        public void WorkInOneTransactionScopeSharesOneConnectionAndRollsBackUncompleted()
        {
            NewTable("t_scope");
            // Complete is never called, so the scope rolls back when disposed; the empty-table
            // check after it relies on that.
            using (new TransactionScope())
            {
                DbCommand first = Command("SELECT CONNECTION_ID() AS id, '' AS name");
                DbCommand second = Command("SELECT CONNECTION_ID() AS id, '' AS name");
                DataRow row = DataAccessExtensive.ExecuteSingleData(Db, first, null);
                Person person = DataAccessExtensive.ExecuteSingleEntity<Person>(Db, second, ReadPerson);
                // Both commands report the same CONNECTION_ID and hold the same open connection,
                // so calls inside the scope share one connection instead of opening their own.
                Assert.Equal(BaseDataUtility.GetDataByDataRow(row, "id", 0), person.Id);
                Assert.Same(first.Connection, second.Connection);
                Assert.Equal(ConnectionState.Open, second.Connection.State);
                DataAccessExtensive.ExecuteDataTable(Db, Command("INSERT INTO t_scope VALUES (@p0, @p1)", 1, "a"), null);
                Assert.Single(DataAccessExtensive.ExecuteDataTable(Db, Command("SELECT * FROM t_scope"), null).Rows);
            }
            Assert.Empty(DataAccessExtensive.ExecuteDataTable(Db, Command("SELECT * FROM t_scope"), null).Rows);
        }

        [Fact]
        public void ParameterCacheKeysOneCommandTextPerDatabase()
        {
            ParameterCache cache = new ParameterCache();
            // A second Database with another connection string. It is never opened and serves only
            // as part of the cache key.
            Database other = new Database(new ConnectionStringSettings("Other", "Server=localhost;Database=other", "MySqlConnector"));
            DbCommand command = Command("SELECT @p0", 1);
            cache.SetParameters(command, Db);
            // AlreadyCached is private, so the test reaches it by reflection; it must be an
            // instance method taking the command and the Database.
            MethodInfo alreadyCached = typeof(ParameterCache).GetMethod("AlreadyCached", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True((bool)alreadyCached.Invoke(cache, new object[] { command, Db }));
            Assert.False((bool)alreadyCached.Invoke(cache, new object[] { command, other }));
            // The check is true only for the same command text on the same Database; another
            // Database or another text counts as not cached.
            Assert.False((bool)alreadyCached.Invoke(cache, new object[] { Command("SELECT 2"), Db }));
        }
    }
}
