using System;
using System.Data.Common;
using System.Data;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.IO;
using System.Collections.Generic;

namespace NETCommon.DataAccess
{
    /// <summary>
    /// Executes commands after connection to database is established.
    /// DbExecuteCommand is wrapper for DbConnection with base data access
    /// functionality.
    /// </summary>
    public class DbExecuteCommand : IDisposable
    {
        /// <summary>
        /// Does not own the connection. Dispose only ends the transaction.
        /// </summary>
        private DbConnection connection;
        private DbTransaction tran;

        /// <summary>
        /// Constructs instance of DbExecuteCommand.
        /// </summary>
        /// <param name="connection">Connection to database.</param>
        public DbExecuteCommand(DbConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Prepares command with defined text and against defined type.
        /// </summary>
        /// <param name="commandText">Command text.</param>
        /// <param name="commandType">Command type.</param>
        /// <param name="paramNames">Params names.</param>
        /// <param name="paramValues">Params values.</param>
        /// <returns>Command Object.</returns>
        public DbCommand PrepareCommand(string commandText,
            CommandType commandType, string[] paramNames, object[] paramValues)
        {
            DbCommand cmd = connection.CreateCommand();
            cmd.CommandText = commandText;
            cmd.CommandType = commandType;

            // If the name and value arrays differ in length, or either is null, all parameters are
            // silently ignored.
            if (paramNames != null && paramValues != null
                && paramNames.Length == paramValues.Length)
            {
                for (int i = 0; i < paramNames.Length; i++)
                {
                    DbParameter dp = null;

                    string paramName = paramNames[i];
                    // Oracle binds ':name' instead of '@name'. For example "@id" becomes ":parid"
                    // in the text, and the parameter is named "parid".
                    if (cmd is OracleCommand)
                    {
                        paramName = paramName.TrimStart('@');
                        paramName = ":par" + paramName;
                        // This is a plain text replace, so "@id" also changes inside "@id2". When
                        // one name is a prefix of another, the longer name should be listed first.
                        cmd.CommandText = cmd.CommandText.Replace(paramNames[i], paramName);
                        OracleParameter op = new OracleParameter(paramName.TrimStart(':'),
                             paramValues[i] == null ? DBNull.Value : paramValues[i]);

                        dp = op;
                    }
                    else
                    {
                        dp = cmd.CreateParameter();
                        dp.ParameterName = paramName;
                        dp.Value = paramValues[i] == null ? DBNull.Value : paramValues[i];
                    }

                    cmd.Parameters.Add(dp);
                }
            }

            // Every command made while a transaction is open joins it.
            if (tran != null)
                cmd.Transaction = tran;

            return cmd;
        }

        /// <summary>
        /// Executes query and returns reader with results.
        /// </summary>
        /// <param name="commandText">Command text.</param>
        /// <param name="commandType">Command type.</param>
        /// <param name="commandBehavior">Command behavior.</param>
        /// <param name="paramNames">Param names.</param>
        /// <param name="paramValues">Param values.</param>
        /// <returns>Reader.</returns>
        public DbReader ExecuteReader(string commandText,
            CommandType commandType, CommandBehavior commandBehavior,
            string[] paramNames, object[] paramValues)
        {
            DbCommand cmd = this.PrepareCommand(commandText, commandType,
                paramNames, paramValues);
            // The reader is wrapped but the DbCommand is not disposed here.
            return new DbReader(cmd.ExecuteReader(commandBehavior));
        }

        /// <summary>
        /// Executes query and return reader with results.
        /// </summary>
        /// <param name="commandText">Command text.</param>
        /// <returns>Reader.</returns>
        public DbReader ExecuteReader(string commandText)
        {
            return this.ExecuteReader(commandText, CommandType.Text, CommandBehavior.Default,
                null, null); 
        }

        /// <summary>
        /// Executes query and returns result.
        /// </summary>
        /// <param name="commandText">Command text.</param>
        /// <param name="paramNames">Array of names of sql parameters.</param>
        /// <param name="paramValues">Array of sql parameter values.</param>
        /// <returns>Reader.</returns>
        public DbReader ExecuteReader(string commandText, string[] paramNames, object[] paramValues)
        {
            return this.ExecuteReader(commandText, CommandType.Text, CommandBehavior.Default,
                paramNames, paramValues);
        }

        /// <summary>
        /// Executes query and returns result.
        /// </summary>
        /// <param name="commandText">Command text.</param>
        /// <param name="commandType">Command type.</param>
        /// <param name="paramNames">Array of parameter names.</param>
        /// <param name="paramValues">Array of parameter values.</param>
        /// <returns>Result</returns>
        public object ExecuteScalar(string commandText,
            CommandType commandType, string[] paramNames, object[] paramValues)
        {
            DbCommand cmd = this.PrepareCommand(commandText, commandType,
                paramNames, paramValues);

            return cmd.ExecuteScalar();
        }

        /// <summary>
        /// Executes query and returns result.
        /// </summary>
        /// <param name="commandText">Command text.</param>
        /// <param name="commandType">Command type.</param>
        /// <returns>Result.</returns>
        public object ExecuteScalar(string commandText,
            CommandType commandType)
        {
            return this.ExecuteScalar(commandText, commandType, null, null);
        }

        /// <summary>
        /// Executes query and returns result.
        /// </summary>
        /// <param name="commandText">Command text.</param>
        /// <returns>Result</returns>
        public object ExecuteScalar(string commandText)
        {
            return this.ExecuteScalar(commandText, CommandType.Text);
        }

        /// <summary>
        /// Excutes command and returns number of rows, affected by command.
        /// </summary>
        /// <param name="commandText">Command text.</param>
        /// <param name="commandType">Command type.</param>
        /// <param name="paramNames">Array of parameter names.</param>
        /// <param name="paramValues">Array of patameter values.</param>
        /// <returns>Number of rows affected.</returns>
        public int ExecuteNonQuery(string commandText,
            CommandType commandType,
            string[] paramNames, object[] paramValues)
        {
            DbCommand cmd = this.PrepareCommand(commandText,
                commandType, paramNames, paramValues);
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Excutes command and returns number of rows, affected by command.
        /// </summary>
        /// <param name="commandText">Command text.</param>
        /// <param name="paramNames">Array of parameter names.</param>
        /// <param name="paramValues">Array of patameter values.</param>
        /// <returns>Number of rows affected.</returns>
        public int ExecuteNonQuery(string commandText,
            string[] paramNames, object[] paramValues)
        {
            return this.ExecuteNonQuery(commandText, CommandType.Text, paramNames, paramValues);
        }

        /// <summary>
        /// Start new transaction.
        /// </summary>
        public void BeginTransaction()
        {
            // Only one transaction can be open at a time, and EndTransaction must be called before
            // starting another.
            if (tran != null)
                throw new InvalidOperationException();
            tran = connection.BeginTransaction();
        }

        /// <summary>
        /// Commits transaction.
        /// </summary>
        public void CommitTransaction()
        {
            if (tran == null)
                throw new InvalidOperationException();
            // Commit does not clear tran. EndTransaction is still needed before BeginTransaction
            // can be called again.
            tran.Commit();
        }

        /// <summary>
        /// Rollbacks transaction.
        /// </summary>
        public void RollbackTransaction()
        {
            if (tran == null)
                throw new InvalidOperationException();
            tran.Rollback();
        }

        /// <summary>
        /// Ends transaction.
        /// </summary>
        public void EndTransaction()
        {
            try
            {
                // Disposing a transaction that was not committed rolls it back, so Dispose without
                // Commit discards the work.
                if (tran != null)
                    tran.Dispose();
            }
            finally
            {
                tran = null;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Releases all resources occupied by DbExecuteCommand.
        /// </summary>
        public void Dispose()
        {
            this.EndTransaction();
        }

        /// <summary>
        /// Splits sql query by lines. Includes all lines between 'GO' statements.
        /// Used for testing tasks related with temp table types. In temp tables
        /// code lines must be separated by execute queries with go statement.
        /// </summary>
        /// <param name="batch">Sql query text, including GO as command delimiters.</param>
        public static string[] ParseBatch(string batch)
        {
            StringReader sr = new StringReader(batch);
            string result = "";
            string s = null;

            List<string> list = new List<string>();
                        
            while ((s = sr.ReadLine()) != null)
            {
                // Only a line that is exactly "go", in any case, splits the batch. A line with
                // spaces around GO stays inside the SQL.
                if (s.ToLower() == "go")
                {
                    // Consecutive GO lines do not produce empty batches.
                    if (result != "")
                        list.Add(result);
                    result = "";
                }
                else
                    result += s + "\r\n";
            }

            if (result != "")
                list.Add(result);

            return list.ToArray();
        }
        #endregion
    }
}
