/*
 * Wraps one SQLite connection to one database file and turns table names, column-value
 * dictionaries and condition text into SQL statements. Callers create the file with
 * CreateDataBase, then Open, and only then query or write; Close drops the connection, and a new
 * Open replaces any existing one. Every public instance method locks on the object, so calls from
 * several threads run one at a time on the shared connection. Values go in as quoted literals
 * escaped by EscapeLiteral, while table names, column names and condition text are inserted as
 * given. SQL failures in the query and write methods come back as an empty table, false or 0
 * rather than an exception.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data;

namespace NBFSChangeRecord
{
    internal class SQLiteDatabase
    {
         #region Data_Members
        /// <summary>
        /// Used by the private parameterless constructor and as the starting file name.
        /// </summary>
        private const string defaultDbFileName = "NBSqLite_New.db";
        private string _dbConnnectionString;
        /// <summary>
        /// Null until Open and again after Close; all SQL runs through this one connection.
        /// </summary>
        private SQLiteConnection _sqLiteConnection;
        private string _databaseFileName = defaultDbFileName;
        #endregion

        #region Constructors
        private SQLiteDatabase()
        {
            _dbConnnectionString = SQLiteConnectionString.GetConnectionString(defaultDbFileName);
        }

        /// <summary>
        /// Only stores the path and builds the connection string; the file is not touched until
        /// CreateDataBase or Open.
        /// </summary>
        public SQLiteDatabase(string databaseFileName)
        {
            _databaseFileName = databaseFileName;
            _dbConnnectionString = SQLiteConnectionString.GetConnectionString(databaseFileName);
        }
        #endregion

        #region Public_Methods
        /// <summary>
        /// Escapes a value for use inside a single-quoted SQL string literal
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string EscapeLiteral(string value)
        {
            // Doubling each single quote keeps the value inside its quoted literal: it's becomes
            // it''s. Null stays null, which string.Format then renders as empty text, giving ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Create the database file
        /// </summary>
        public void CreateDataBase()
        {
            // Creates an empty file only when none exists, so existing data is kept; errors are
            // traced, not thrown.
            lock (this)
            {
                try
                {
                    if (!File.Exists(_databaseFileName))
                    {
                        SQLiteConnection.CreateFile(_databaseFileName);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// Open Datatbase
        /// </summary>
        public void Open()
        {
            lock (this)
            {
                // A second Open closes the current connection and replaces it.
                if (_sqLiteConnection != null)
                {
                    _sqLiteConnection.Close();
                    _sqLiteConnection = null;
                }

                _sqLiteConnection = new SQLiteConnection(_dbConnnectionString);
                // Not inside a try, so a failure to open reaches the caller.
                _sqLiteConnection.Open();

                Trace.WriteLine("SQLiteDatabase Open:" + _dbConnnectionString);
            }
        }

        /// <summary>
        /// Close connection to the database
        /// </summary>
        public void Close()
        {
            lock (this)
            {
                // A second Close finds null and only writes the trace line.
                if (_sqLiteConnection != null)
                {
                    _sqLiteConnection.Close();
                    _sqLiteConnection = null;
                }

                Trace.WriteLine("SQLiteDatabase Closed");
            }
        }

        /// <summary>
        /// Check if a table exists in the datatbase
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns>a bool value</returns>
        public bool IsTableExists(string tableName)
        {
            bool bIsExists = false;
            lock (this)
            {
                try
                {
                    string strSql = string.Empty;
                    // Looks the name up in SQLite's catalog table; any returned row means a table
                    // of that name exists, and any failure gives false.
                    strSql = string.Format("select name from SQLITE_MASTER where name='{0}' and type='table'", EscapeLiteral(tableName));

                    SQLiteCommand sqLiteCommand = new SQLiteCommand(_sqLiteConnection);
                    sqLiteCommand.CommandText = strSql;

                    SQLiteDataReader SQLiteDataReader = sqLiteCommand.ExecuteReader();
                    bIsExists = SQLiteDataReader.HasRows;
                    SQLiteDataReader.Close();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
            }

            return bIsExists;
        }

        /// <summary>
        /// Creates a table in the given database
        /// </summary>
        /// <param name="sqlString">the create table statement</param>
        /// <returns></returns>
        public bool CreateTable(string sqlString)
        {
            bool bReturn = false;

            lock (this)
            {
                try
                {
                    // Runs any statement text, not only CREATE TABLE; true means it ran without an
                    // exception.
                    SQLiteCommand sqLiteCommand = new SQLiteCommand(sqlString, _sqLiteConnection);
                    sqLiteCommand.ExecuteNonQuery();
                    bReturn = true;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Returns SQLite's affected-row count, or 0 on failure, so 0 cannot tell 'nothing matched'
        /// from an error.
        /// </summary>
        public int ExecuteNonQuery(string sqlString)
        {
            int total = 0;

            lock (this)
            {
                SQLiteCommand sqLiteCommand = null;
                try
                {
                    sqLiteCommand = new SQLiteCommand(_sqLiteConnection);
                    sqLiteCommand.CommandText = sqlString;
                    
                    total = sqLiteCommand.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }

                if (sqLiteCommand != null)
                {
                    sqLiteCommand.Dispose();
                }
            }

            return total;
        }

        /// <summary>
        /// Lets SQL errors escape so Insert, Update, Delete and ClearTable can turn them into
        /// false. It takes no lock itself; each caller already holds the instance lock.
        /// </summary>
        private int ExecuteOrThrow(string sqlString)
        {
            using (SQLiteCommand sqLiteCommand = new SQLiteCommand(sqlString, _sqLiteConnection))
            {
                return sqLiteCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Query
        /// </summary>
        /// <param name="sqlString"></param>
        /// <returns></returns>
        public DataTable Query(string sqlString)
        {
            // Created before the try, so a failure still returns an empty table, never null; only
            // the exception message is traced.
            DataTable dataTable = new DataTable();

            lock (this)
            {
                SQLiteCommand sqLiteCommand = null;
                try
                {
                    sqLiteCommand = new SQLiteCommand(_sqLiteConnection);
                    sqLiteCommand.CommandText = sqlString;

                    SQLiteDataReader SQLiteDataReader = sqLiteCommand.ExecuteReader();
                    // Load builds the columns from the reader's result schema, so they follow the
                    // select list.
                    dataTable.Load(SQLiteDataReader);
                    SQLiteDataReader.Close();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }

                if (sqLiteCommand != null)
                {
                    sqLiteCommand.Dispose();
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Insert a item into the given database
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="data"></param>
        public bool Insert(string tableName, Dictionary<string, string> data)
        {
            string sqlColumns = "";
            string sqlValues = "";
            bool bReturn = true;

            lock (this)
            {
                foreach (KeyValuePair<string, string> keyValue in data)
                {
                    sqlColumns += string.Format(" {0},", keyValue.Key.ToString());

                    // Every value is quoted, numbers included; SQLite's column affinity decides
                    // the stored type.
                    sqlValues += string.Format(" '{0}',", EscapeLiteral(keyValue.Value));
                }

                // Each list ends in a comma that is cut here: keys filePath and changeType with
                // values C:\f and 3 give insert into T( filePath, changeType) values( 'C:\f',
                // '3');. An empty dictionary gives Substring a length of -1, which throws
                // ArgumentOutOfRangeException outside the try.
                sqlColumns = sqlColumns.Substring(0, sqlColumns.Length - 1);
                sqlValues = sqlValues.Substring(0, sqlValues.Length - 1);
                try
                {
                    this.ExecuteOrThrow(string.Format("insert into {0}({1}) values({2});", tableName, sqlColumns, sqlValues));
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                    bReturn = false;
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="data"></param>
        /// <param name="sqlCondition"></param>
        /// <returns></returns>
        public bool Update(string tableName, Dictionary<string, string> data, string sqlCondition)
        {
            string sqlSets = "";
            bool bReturn = true;

            lock (this)
            {
                // With no data the set clause is empty and the statement fails.
                if (data.Count >= 1)
                {
                    foreach (KeyValuePair<string, string> keyValue in data)
                    {
                        // Keys go in unquoted as column names; each value becomes a quoted,
                        // escaped literal.
                        sqlSets += string.Format(" {0} = '{1}',", keyValue.Key.ToString(), EscapeLiteral(keyValue.Value.ToString()));
                    }
                    sqlSets = sqlSets.Substring(0, sqlSets.Length - 1);
                }
                try
                {
                    this.ExecuteOrThrow(string.Format("update {0} set {1} where {2};", tableName, sqlSets, sqlCondition));
                }
                catch
                {
                    // Unlike Insert and Delete, nothing is traced here; false is the only sign of
                    // failure.
                    bReturn = false;
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Delete items from the given database on certain condition
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="sqlCondition"></param>
        public bool Delete(string tableName, string sqlCondition)
        {
            // sqlCondition is pasted in as the whole where clause, so callers escape any literals
            // in it, as NBSQLiteHelper does. An empty condition leaves 'where ;', which fails and
            // returns false instead of deleting every row; ClearTable does that.
            bool bReturn = true;
            string sqlString; 

            lock (this)
            {           
                try
                {
                    sqlString = string.Format("delete from {0} where {1};", tableName, sqlCondition);

                    this.ExecuteOrThrow(sqlString);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                    bReturn = false;
                }
            }

            return bReturn;
        }

		/// <summary>
		/// Deletes every row but keeps the table definition; errors give false without a trace.
		/// </summary>
		public bool ClearTable(string tableName)
		{
            lock (this)
            {           
                try
                {
                    this.ExecuteOrThrow(string.Format("delete from {0};", tableName));
                    return true;
                }
                catch 
                {
                    return false;
                }
            }
		}
        #endregion
    }
}
