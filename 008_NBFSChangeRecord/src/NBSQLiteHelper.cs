/*
 * Owns the SQLite file of change records and builds the SQL text for its single table of path,
 * change type and modification time. On first use the singleton constructor resolves the Cache
 * folder under the common application data folder, creates the folder and file if missing, opens
 * the connection and creates the table, so later calls assume an open connection. Paths are
 * matched exactly with = or by prefix with LIKE, and times are written and compared as 'yyyy-MM-dd
 * HH:mm:ss' text in the invariant culture. The insert, query, update and delete methods trace and
 * swallow their own exceptions.
 */
using System.Diagnostics;
using System;
using System.Data;

namespace NBFSChangeRecord
{
    internal class NBSQLiteHelper
    {
        #region Constants

        /// <summary>
        /// SQLiteDatabase uses the same name as its own default file name.
        /// </summary>
        private const string defaultDbFileName = "NBSqLite_New.db";

        // File types
        private const string PathSeparator = @"\";
        private const string CompanyPath = @"Ellemex\Ellemex 15";
        private const string ApplicationName = "Ellemex TalriZa";
        private const string CacheFolder = "Cache";

        // Table Name
        private const string TableName = "NBFSChangeLog";

        // Column Names
        private const string DBFilePath = "filePath";
        private const string DBChangeType = "changeType";
        private const string DBModifiedTime = "modifiedTime";

        #endregion Constants

        #region Data Members

        private string _dbFolderPath;

        // The DB folder will be <CommonApplicationData>\<CompanyPath>\<ProductName>\Cache
        public string DBFolderPath
        {
            get
            {
                return _dbFolderPath;
            }
        }

        /// <summary>
        /// The constructor always overwrites this with the full file path inside the cache folder
        /// before opening.
        /// </summary>
        private string _NBSqliteDBName = defaultDbFileName;
        private SQLiteDatabase _SQLiteDB;

        #endregion Data Members

        #region Constructors

        /// <summary>
        /// Runs once, from the static instance field, and catches nothing: if creating the folder,
        /// the file or the connection throws, use of Instance gets a TypeInitializationException
        /// and the type stays unusable.
        /// </summary>
        private NBSQLiteHelper() 
        {
            // Values from the application settings win; a null or empty setting falls back to the
            // constant.
            string companyPath = NBFSChangeRecord.Properties.NBFSChangeRecord.Default.CompanyPath;
            if (string.IsNullOrEmpty(companyPath))
            {
                companyPath = CompanyPath;
            }

            string productName = NBFSChangeRecord.Properties.NBFSChangeRecord.Default.ProductName;
            if (string.IsNullOrEmpty(productName))
            {
                productName = ApplicationName;
            }

            // The DB path will be <CommonApplicationData>\<CompanyPath>\<ProductName>\Cache\NBSqLite_New.db
            _dbFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + PathSeparator + companyPath + PathSeparator + productName;
            _dbFolderPath += @"\";
            _dbFolderPath += CacheFolder;

            if (!System.IO.Directory.Exists(_dbFolderPath))
            {
                System.IO.Directory.CreateDirectory(_dbFolderPath);
            }

            _NBSqliteDBName = _dbFolderPath + PathSeparator + defaultDbFileName;

            _SQLiteDB = new SQLiteDatabase(_NBSqliteDBName);

            // Create the database file if necessary
            _SQLiteDB.CreateDataBase();

            // Order matters: the file must exist before Open, and CreateTable runs its check and
            // its statement through the open connection.
            _SQLiteDB.Open();

            // Create the Table
            CreateTable();
        }

        #endregion Constructors

        #region Close

        /// <summary>
        /// Open is only called from the constructor, so once closed the connection stays closed for
        /// this instance's lifetime.
        /// </summary>
        public void Close()
        {
            if (_SQLiteDB != null)
            {
                _SQLiteDB.Close();
            }
        }

        #endregion Close

        #region Singleton

        private static readonly NBSQLiteHelper instance = new NBSQLiteHelper();

        public static NBSQLiteHelper Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion Singleton

        #region DB Interface for table creation

        /// <summary>
        /// Existing tables and rows are kept across restarts; varchar(260) is only a declared type,
        /// and SQLite does not enforce the length.
        /// </summary>
        private void CreateTable()
        {
            try
            {
                string sqlCreateTable;

                if (!_SQLiteDB.IsTableExists(TableName))
                {
                    sqlCreateTable = string.Format("CREATE TABLE IF NOT EXISTS {0}({1} varchar(260), {2} INTEGER, {3} DATETIME);", TableName, DBFilePath, DBChangeType, DBModifiedTime);
                    Trace.WriteLine(sqlCreateTable);
                    _SQLiteDB.CreateTable(sqlCreateTable);
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        #endregion DB Interface for table creation

        #region DB Interface for Inserting Data

        /// <summary>
        /// Every value travels as text and is quoted by SQLiteDatabase.Insert; the column's INTEGER
        /// affinity stores the change type back as a number. A failed insert is traced inside
        /// SQLiteDatabase, and its bool result is not passed on.
        /// </summary>
        public void Insert(string strFilePath, int nChangeType, DateTime dtModifiedTime)
        {
            System.Collections.Generic.Dictionary<string, string> data = new System.Collections.Generic.Dictionary<string, string>();
            data.Add(DBFilePath, strFilePath);
            data.Add(DBChangeType, nChangeType.ToString());
            // Fractions of a second are dropped, and the fixed-width format makes text order equal
            // time order. DateTime.Kind is not converted, so writes and checks must use the same
            // clock basis.
            data.Add(DBModifiedTime, dtModifiedTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));

            try
            {
                _SQLiteDB.Insert(TableName, data);
            }
            catch(System.Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        #endregion DB Interface for Inserting Data

		#region DB Interface for Querying Data

		// Query all sub records changed after the given time
		public System.Data.DataTable QueryAllSubRecords(string folderPath, DateTime dateTime)
        {
            // The LIKE pattern is folderPath followed by %, matching every path that starts with
            // that text; the caller's trailing backslash is what limits it to children.
            // dateTime('...') yields the same text format as stored rows, so > compares them in
            // time order.
            System.Data.DataTable dbDataTable = null;

            try
            {
                // Check sub folders and files
                string sqlString = string.Format("select * from {0} where {1} like '{2}%' and {3} > dateTime('{4}');", TableName, DBFilePath, SQLiteDatabase.EscapeLiteral(folderPath), DBModifiedTime, dateTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));

                dbDataTable = _SQLiteDB.Query(sqlString);
			}
			catch (System.Exception ex)
			{
                Trace.WriteLine(ex);
			}

            return dbDataTable;
        }


        // Query all sub records
        public System.Data.DataTable QueryAllSubRecords(string folderPath)
        {
            // Same prefix match as above, without the time filter.
            System.Data.DataTable dbDataTable = null;

            try
            {
                // Check sub folders and files
                string sqlString = string.Format("select * from {0} where {1} like '{2}%';", TableName, DBFilePath, SQLiteDatabase.EscapeLiteral(folderPath));

                dbDataTable = _SQLiteDB.Query(sqlString);
			}
			catch (System.Exception ex)
			{
                Trace.WriteLine(ex);
			}

            return dbDataTable;
        }

        // Returns the datatable of all records
        public System.Data.DataTable Query()
        {
            // SQLiteDatabase.Query already catches failures and returns an empty table, so a
            // failed lookup here usually shows as zero rows rather than null.
            System.Data.DataTable dbDataTable = null;

            try
            {
                string sqlString = string.Format("select * from {0};", TableName);

                dbDataTable = _SQLiteDB.Query(sqlString);
			}
			catch (System.Exception ex)
			{
                Trace.WriteLine(ex);
			}

            return dbDataTable;
        }

        // Returns the datatable of the records of the given file
        public System.Data.DataTable Query(string filePath)
        {
            System.Data.DataTable dbDataTable = null;

            try
            {
                // = compares the whole stored text exactly, so the same file written with
                // different case or separators is a different record.
                string sqlString = string.Format("select * from {0} WHERE {1} = '{2}';", TableName, DBFilePath, SQLiteDatabase.EscapeLiteral(filePath));

                dbDataTable = _SQLiteDB.Query(sqlString);
			}
			catch (System.Exception ex)
			{
                Trace.WriteLine(ex);
			}

            return dbDataTable;
        }

        // Returns the datatable of the records of the given file changed after the given time
        public System.Data.DataTable Query(string filePath, DateTime dateTime)
        {
            System.Data.DataTable dbDataTable = null;

            try
            {
                // Strict >: a change stamped in the same second as dateTime, once both are cut to
                // seconds, is not reported.
                string sqlString = string.Format("select * from {0} WHERE {1} = '{2}' and {3} > dateTime('{4}');", TableName, DBFilePath, SQLiteDatabase.EscapeLiteral(filePath), DBModifiedTime, dateTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));

                dbDataTable = _SQLiteDB.Query(sqlString);
			}
			catch (System.Exception ex)
			{
                Trace.WriteLine(ex);
			}

            return dbDataTable;
        }

		#endregion DB Interface for Querying Data

		#region DB Interface for Deletion of Data base on the condition

        /// <summary>
        /// Removes every row for the exact path; AddEntry relies on this before Insert to keep one
        /// row per path.
        /// </summary>
        public void Delete(string filePath)
        {
            try
            {
                Delete(TableName, filePath);
            }
            catch (System.Exception ex)
            {			
                Trace.WriteLine(ex);
			}
		}

		#endregion DB Interface for Deletion of Data base on the condition

		#region DB Interface for Deletion of Data only for items before some time

		private void Delete(string tableName, string filePath)
		{
            // Quotes are doubled so the path stays inside the literal: it's.txt becomes
            // 'it''s.txt'.
            string condition = string.Format("{0} = '{1}'", DBFilePath, SQLiteDatabase.EscapeLiteral(filePath));

            _SQLiteDB.Delete(tableName, condition);
        }

        /// <summary>
        /// An empty or null folderPath drops the path test and deletes every row at or before
        /// dateTime. The &lt;= is the complement of the &gt; in the queries, so a cleanup at time T
        /// never removes a row that a query with the same prefix and T would return.
        /// </summary>
        public void DeleteAllSubRecords(string folderPath, DateTime dateTime)
        {
            try
            {
                // Check sub folders and files
                string sqlString = null;

                if (string.IsNullOrEmpty(folderPath))
                {
                    sqlString = string.Format("{0} <= dateTime('{1}')", DBModifiedTime, dateTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    sqlString = string.Format("{0} like '{1}%' and {2} <= dateTime('{3}')", DBFilePath, SQLiteDatabase.EscapeLiteral(folderPath), DBModifiedTime, dateTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                }

                _SQLiteDB.Delete(TableName, sqlString);
			}
			catch (System.Exception ex)
			{
                Trace.WriteLine(ex);
			}
		}

        #endregion DB Interface for Deletion of Data only for items before some time

        #region DB Interface for Updating

		/// <summary>
		/// Sets change type and time on rows whose path equals filePath, leaving the path itself
		/// unchanged; SQLiteDatabase.Update reports failure only through a bool that is not passed
		/// on.
		/// </summary>
		public void Update(string tableName, string filePath, int nChangeType, DateTime modifiedTime)
        {
            System.Collections.Generic.Dictionary<string, string> data = new System.Collections.Generic.Dictionary<string, string>();
            data.Add(DBChangeType, nChangeType.ToString());
            data.Add(DBModifiedTime, modifiedTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));

            try
            {
                _SQLiteDB.Update(tableName, data, string.Format("{0}.{1} = '{2}'", TableName, DBFilePath, SQLiteDatabase.EscapeLiteral(filePath)));
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex);
			}
        }

		#endregion DB Interface for Updating
    }
}
