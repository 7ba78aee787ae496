using System;

namespace NBFSChangeRecord
{
    /// <summary>
    /// Helper class for retrieving a SQLite valid connection strings. 
    /// Class utilized for shortcut to set Password on connection string
    /// </summary>
    internal static class SQLiteConnectionString
    {
        /// <summary>
        /// Returns a valid connection string for the database
        /// </summary>
        /// <param name="databaseFilePath"></param>
        /// <returns></returns>
        public static string GetConnectionString(string databaseFilePath)
        {
            // No password, so the connection string is just "Data Source=" plus the path.
            return SQLiteConnectionString.GetConnectionString(databaseFilePath, null);
        }

        /// <summary>
        /// Returns a valid connection string for the database
        /// </summary>
        /// <param name="path"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string GetConnectionString(string path, string password)
        {
            // An empty password is treated like null and omitted; the path and password are
            // appended without any quoting.
            if (String.IsNullOrEmpty(password))
                return "Data Source=" + path;
            else
                return "Data Source=" + path + ";Password=" + password;
        }
    }
}
