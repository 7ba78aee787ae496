/*
 * Keeps one row per file path with the latest change type and time, and answers whether a path, or
 * anything below a folder, changed after a given time. The single instance passes each call to the
 * NBSQLiteHelper singleton, which owns the database file and its one connection. Each method
 * traces and swallows exceptions, so a failed lookup reads as 'not changed'.
 */
using System;
using System.Diagnostics;
using System.Data;

namespace NBFSChangeRecord
{
    public class FSChangeRecord
    {
        #region Constructors

        private FSChangeRecord()
        {
        }

        #endregion Constructors

        #region Properties

        public static FSChangeRecord Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion Properties

        #region Public Methods

        public string GetDataBaseFolderPath()
        {
            return NBSQLiteHelper.Instance.DBFolderPath;
        }

        public void Close()
        {
            NBSQLiteHelper.Instance.Close();
        }

        /// <summary>
        /// Delete then Insert acts as insert-or-replace, so repeated calls for one path leave a
        /// single row with the newest values.
        /// </summary>
        public void AddEntry(string filePath, int eChangeType, DateTime timeStamp)
        {
            try
            {
                // insert or update
                NBSQLiteHelper.Instance.Delete(filePath);
                NBSQLiteHelper.Instance.Insert(filePath, eChangeType, timeStamp);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// No separator is added to folderPath here, and an empty or null one removes every row at
        /// or before timeStamp.
        /// </summary>
        public void RemoveEntries(string folderPath, DateTime timeStamp)
        {
            try
            {
                NBSQLiteHelper.Instance.DeleteAllSubRecords(folderPath, timeStamp);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        public void RemoveEntry(string filePath)
        {
            try
            {
                NBSQLiteHelper.Instance.Delete(filePath);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

		public bool IsAnyFileChanged(string folderPath, DateTime timeStamp)
		{
            bool bIsChanged = false;

            try
            {
                // Check folder
                if (IsFileChanged(folderPath, timeStamp) == true)
                {
                    return true;
                }

                // Forcing exactly one trailing backslash keeps the prefix match to children: C:\A
                // and C:\A\ both become C:\A\, which matches C:\A\b.txt but not C:\AB\c.txt.
                string path = folderPath.TrimEnd('\\');
                path += "\\";

                // Check sub folders and files
                System.Data.DataTable dbDataTable = NBSQLiteHelper.Instance.QueryAllSubRecords(path, timeStamp);

                bIsChanged = dbDataTable != null && dbDataTable.Rows.Count > 0;
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex);
            }

            return bIsChanged;
		}

		/// <summary>
		/// True only when this exact path has a row timed strictly after timeStamp.
		/// </summary>
		public bool IsFileChanged(string filePath, DateTime timeStamp)
		{
            bool bIsChanged = false;

            try
            {
                System.Data.DataTable dbDataTable = NBSQLiteHelper.Instance.Query(filePath, timeStamp);

                bIsChanged = dbDataTable != null && dbDataTable.Rows.Count > 0;
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex);
            }

            return bIsChanged;
		}

        #endregion Public Methods

        #region Fields

        private static readonly FSChangeRecord instance = new FSChangeRecord();

        #endregion Fields
    }
}
