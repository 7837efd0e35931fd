using System;
using System.Data.Common;

namespace NETCommon.DataAccess
{
    /// <summary>
    /// Represents reader of DbCommand results.
    /// </summary>
    public class DbReader : IDisposable
    {
        /// <summary>
        /// Wraps a DbDataReader. The getters look up the column by name on every call.
        /// </summary>
        private DbDataReader dbr;

        /// <summary>
        /// Constructs instance of DbReader.
        /// </summary>
        /// <param name="dbr">Data Reader instance.</param>
        public DbReader(DbDataReader dbr)
        {
            this.dbr = dbr;
        }

        /// <summary>
        /// Gets string representation of cell.
        /// </summary>
        /// <param name="columnName">Column name.</param>
        /// <param name="defaultValue">Defalut value.</param>
        /// <returns>String representation.</returns>
        public string GetString(string columnName, string defaultValue)
        {
            // An unknown column name throws from GetOrdinal instead of returning the default.
            if (dbr.IsDBNull(dbr.GetOrdinal(columnName)))
                return defaultValue;
            else
                return dbr.GetString(dbr.GetOrdinal(columnName));
        }

        /// <summary>
        /// Gets Integer representation of cell.
        /// </summary>
        /// <param name="columnName">Column name.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Integer value.</returns>
        public int GetInt32(string columnName, int defaultValue)
        {
            if (dbr.IsDBNull(dbr.GetOrdinal(columnName)))
                return defaultValue;
            else
                return Convert.ToInt32(dbr.GetValue(dbr.GetOrdinal(columnName)));
        }

        /// <summary>
        /// Gets datetime value.
        /// </summary>
        /// <param name="columnName">Column name.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>DateTime value.</returns>
        public DateTime GetDateTime(string columnName, DateTime defaultValue)
        {
            if (dbr.IsDBNull(dbr.GetOrdinal(columnName)))
                return defaultValue;
            else
                return dbr.GetDateTime(dbr.GetOrdinal(columnName));
        }

        /// <summary>
        /// Reads the next row of the result.
        /// </summary>
        /// <returns>Returns true if a row was read, false if there are no more rows.</returns>
        public bool Read()
        {
            return dbr.Read();
        }

        /// <summary>
        /// Reads next result set (used in multiple results)
        /// </summary>
        /// <returns>Returns true if there is a next result set, false otherwise.</returns>
        public bool NextResult()
        {
            return dbr.NextResult();
        }

        /// <summary>
        /// Free all resources allocated by reader.
        /// </summary>
        public void Close()
        {
            dbr.Close();
        }

        /// <summary>
        /// Gets underlying DbDataReader.
        /// </summary>
        public DbDataReader Reader
        {
            get { return dbr; }
        }

        /// <summary>
        /// Gets if column value is NULL.
        /// </summary>
        /// <param name="columnName">Column name.</param>
        /// <returns>True if null.</returns>
        public bool IsDBNull(string columnName)
        {
            return dbr.IsDBNull(dbr.GetOrdinal(columnName));
        }

        #region IDisposable Members

        /// <summary>
        /// Cleans up resources.
        /// </summary>
        public void Dispose()
        {
            // Disposing twice is harmless because the field is cleared after the first call.
            if (dbr != null)
            {
                try
                {
                    dbr.Close();
                }
                catch
                {
                }

                try
                {
                    dbr.Dispose();
                }
                catch
                {
                }

                dbr = null;
            }
        }

        #endregion
    }
}
