/*
 * Writes one log message to a database table named Log and/or appends it to a text file, filtered
 * by a process-wide minimum level. The connection type comes from the connection string: OleDb for
 * Access files and SqlClient otherwise, and the INSERT text follows that choice. Any exception in
 * either write is caught and shown in a message box instead of being thrown.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;

namespace PribeNex
{
    public class DBLogging
    {
        private readonly string connectionString;
        private readonly string logFilePath;

        public DBLogging(string connectionString, string logFilePath)
        {
            this.connectionString = connectionString;
            this.logFilePath = logFilePath;
        }

        public void Log(string message, LogLevel level, bool writeToDatabase = true, bool writeToFile = true)
        {
            try
            {
                // With both targets switched off, the message is shown in a dialog instead. This
                // happens before the level filter, so it applies at any level.
                if (!writeToDatabase && !writeToFile)
                {
                    MessageBox.Show(message, DateTime.Now.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                //wenn Level unter MinimumLogLevel liegt, soll nichts geloggt werden
                if (level < LogLevelExtensions.MinimumLogLevel)
                {
                    return;
                }
                

                if (writeToDatabase)
                {
                    using (IDbConnection connection = CreateConnection())
                    {
                        using (IDbCommand command = connection.CreateCommand())
                        {
                            command.CommandType = CommandType.Text;
                            // OleDb binds ? placeholders by position, so the three parameters
                            // below must be added in message, level, timestamp order; the
                            // parameter names only matter for SqlClient.
                            if (connection.GetType() == typeof(OleDbConnection))
                            {
                                command.CommandText = "INSERT INTO Log ([LogMessage], [LogLevel], [LogTimestamp]) VALUES (?, ?, ?)";
                            }
                            else if (connection.GetType() == typeof(SqlConnection))
                            {
                                command.CommandText = "INSERT INTO Log ([LogMessage], [LogLevel], [LogTimestamp]) VALUES (@message, @level, @timestamp)";
                            }

                            IDbDataParameter messageParameter = command.CreateParameter();
                            messageParameter.ParameterName = "@message";
                            messageParameter.Value = message;
                            command.Parameters.Add(messageParameter);

                            IDbDataParameter levelParameter = command.CreateParameter();
                            levelParameter.ParameterName = "@level";
                            levelParameter.Value = level;
                            command.Parameters.Add(levelParameter);

                            IDbDataParameter timestampParameter = command.CreateParameter();
                            timestampParameter.ParameterName = "@timestamp";
                            timestampParameter.DbType = DbType.DateTime;
                            timestampParameter.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            command.Parameters.Add(timestampParameter);

                            // The connection is opened only after the command is fully built, and
                            // the using block disposes it even if ExecuteNonQuery throws.
                            connection.Open();
                            command.ExecuteNonQuery();
                            connection.Close();
                        }
                    }
                }

                // When both targets are on, this runs only after a successful database write,
                // because a database exception jumps straight to the catch below and skips the
                // file.
                if (writeToFile)
                {
                    using (StreamWriter sw = File.AppendText(logFilePath))
                    {
                        sw.WriteLine($"{DateTime.Now} [{level}] {message}");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Fehler beim Protokollieren aufgetreten: {ex.Message}. {message} [{level}]");
            }
        }

        private IDbConnection CreateConnection()
        {
            IDbConnection connection;
            // The match ignores case, so a string such as Data Source=C:\x\Log.ACCDB selects
            // OleDb; anything without .mdb or .accdb goes to SQL Server.
            if (connectionString.ToLower().Contains(".mdb") || connectionString.ToLower().Contains(".accdb"))
            {
                connection = new OleDbConnection(connectionString);
            }
            else
            {
                connection = new SqlConnection(connectionString);
            }

            return connection;
        }
    }

    public static class LogLevelExtensions
    {

        /// <summary>
        /// Static, so one threshold applies to every DBLogging instance; Log drops messages whose
        /// level is below it.
        /// </summary>
        public static LogLevel MinimumLogLevel { get; set; }
    }

}
