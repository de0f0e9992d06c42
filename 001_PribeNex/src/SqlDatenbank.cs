using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;

namespace PribeNex
{
    /// <summary>
    /// Eine Klasse zur Interaktion mit einer SQL-Datenbank
    /// </summary>
    public class SqlDatenbank
    {
        /// <summary>
        /// Every method opens and disposes its own connection from this string. No connection stays
        /// open between calls.
        /// </summary>
        private readonly string connectionString;

        /// <summary>
        /// Erzeugt eine neue Instanz der SqlDatenbank-Klasse.
        /// </summary>
        /// <param name="connectionString">Der Connection-String zur Datenbank.</param>
        public SqlDatenbank(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Fügt einen Datensatz in eine Tabelle ein.
        /// </summary>
        /// <param name="table">Der Tabellenname.</param>
        /// <param name="values">Die Werte, die eingefügt werden sollen.</param>
        /// <returns>Die Anzahl der betroffenen Zeilen.</returns>
        public int Insert(string table, Dictionary<string, object> values)
        {
            int rowAffected = 0;
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandType = CommandType.Text;
                    // Each key serves both as a column name and as a parameter name, so it must be
                    // valid for both. Only the values go in as parameters.
                    string fields = string.Join(", ", values.Keys);
                    string paramsText = string.Join(", ", values.Keys.Select(key => "@" + key));
                    // Example: table T with {Name:"A", Age:3} gives "INSERT INTO T (Name, Age)
                    // VALUES (@Name, @Age)". An empty dictionary gives "() VALUES ()", which the
                    // server rejects.
                    cmd.CommandText = $"INSERT INTO {table} ({fields}) VALUES ({paramsText})";
                    foreach (var item in values)
                    {
                        // AddWithValue derives the SQL type from the CLR type of the value. A NULL
                        // must be passed as DBNull.Value, because a null value counts as a
                        // parameter that was not supplied.
                        cmd.Parameters.AddWithValue("@" + item.Key, item.Value);
                    }
                    conn.Open();
                    // If the statement throws, the using block still disposes and closes the
                    // connection.
                    rowAffected = cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }
            return rowAffected;
        }

        /// <summary>
        /// Holt Datensätze aus einer Tabelle.
        /// </summary>
        /// <param name="table">Der Tabellenname.</param>
        /// <param name="columns">Die Spalten, die zurückgegeben werden sollen.</param>
        /// <param name="whereClause">Die WHERE-Klausel, die verwendet werden soll.</param>
        /// <returns>Alle übereinstimmenden Datensätze.</returns>
        public IEnumerable<Dictionary<string, object>> Select(string table, string[] columns, string whereClause)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandType = CommandType.Text;
                    // A null or empty whereClause selects all rows. Otherwise the text is appended
                    // unchanged.
                    if (string.IsNullOrEmpty(whereClause))
                    {
                        // string.Join throws ArgumentNullException when columns is null.
                        cmd.CommandText = "SELECT " + string.Join(",", columns) + " FROM " + table;
                    }
                    else
                    {
                        cmd.CommandText = "SELECT " + string.Join(",", columns) + " FROM " + table + " WHERE " + whereClause;
                    }
                    conn.Open();
                    // All rows are read into the list before returning, so the result stays usable
                    // after the connection is closed.
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var row = new Dictionary<string, object>();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                // NULL cells come back as DBNull.Value, not null. With duplicate
                                // column names, for example from a join, only the last value is
                                // kept.
                                row[reader.GetName(i)] = reader.GetValue(i);
                            }
                            rows.Add(row);
                        }
                    }
                    conn.Close();
                }
            }
            return rows;
        }

        /// <summary>
        /// Führt eine angegebene SQL-Abfrage aus.
        /// </summary>
        /// <param name="sqlStatement">Die auszuführende SQL-Abfrage.</param>
        /// <returns>Die Ergebnisse der Abfrage.</returns>
        public IEnumerable<Dictionary<string, object>> ExecuteQuery(string sqlStatement)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandType = CommandType.Text;
                    // The statement runs unchanged and without parameters. A statement that
                    // returns no rows gives an empty list.
                    cmd.CommandText = sqlStatement;
                    conn.Open();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var row = new Dictionary<string, object>();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                row[reader.GetName(i)] = reader.GetValue(i);
                            }
                            rows.Add(row);
                        }
                    }
                    conn.Close();
                }
            }
            return rows;
        }

        /// <summary>
        /// Erstellt eine SQL-Abfrage auf der Grundlage der angegebenen Parameter.
        /// </summary>
        /// <param name="tableName">Der Name der Tabelle, aus der Daten abgerufen werden sollen.</param>
        /// <param name="columnNames">Eine Liste der Spaltennamen oder eine leere Liste, um alle Spalten zurückzugeben.</param>
        /// <param name="isDistinct">Gibt an, ob nur eindeutige Zeilen zurückgegeben werden sollen.</param>
        /// <param name="whereClause">Die WHERE-Klausel zur Filterung der Zeilen.</param>
        /// <param name="joinClauses">Eine Liste von JOIN-Anweisungen für komplexe Abfragen.</param>
        /// <param name="topRows">Die Anzahl der zurückzugebenden Zeilen.</param>
        /// <param name="groupByColumns">Eine Liste von Spaltennamen, nach denen gruppiert werden soll.</param>
        /// <param name="havingClause">Die HAVING-Klausel nach Gruppierung.</param>
        /// <param name="orderByColumns">Eine Liste von Spaltennamen und der jeweiligen Sortierreihenfolge.</param>
        /// <returns>Eine SQL-Abfrage als Zeichenfolge.</returns>
        public string BuildSqlQuery(string tableName, List<string> columnNames = null, bool isDistinct = false,
                            string whereClause = null, List<string> joinClauses = null, int? topRows = null,
                            List<string> groupByColumns = null, string havingClause = null, Dictionary<string, string> orderByColumns = null)
        {
            // Only the table name is checked. All other null or empty arguments just leave out
            // their clause.
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentException("Tabellenname darf nicht leer sein.");
            }

            // Wenn keine Spalten angegeben sind, alle Spalten auswählen
            string columns = "*";
            if (columnNames != null && columnNames.Any())
            {
                columns = string.Join(", ", columnNames);
            }

            // TOP-Klausel hinzufügen, falls angegeben
            string top = topRows.HasValue ? $"TOP {topRows.Value}" : "";

            // DISTINCT-Klausel hinzufügen, falls angegeben
            string distinct = isDistinct ? "DISTINCT" : "";

            // Example: T, [A, B], isDistinct true, topRows 5 gives "SELECT DISTINCT  TOP 5 A, B
            // FROM T". Unused parts leave extra spaces, which SQL ignores.
            string sqlQuery = $"SELECT {distinct} {top} {columns} FROM {tableName}";

            // JOINs hinzufügen, falls angegeben
            if (joinClauses != null && joinClauses.Any())
            {
                string joins = string.Join(" ", joinClauses);
                sqlQuery += $" {joins}";
            }

            // WHERE-Klausel hinzufügen, falls angegeben
            if (!string.IsNullOrEmpty(whereClause))
            {
                // The clauses are appended in the order SQL requires: JOIN, WHERE, GROUP BY,
                // HAVING, ORDER BY. Changing this order breaks the query.
                sqlQuery += $" WHERE {whereClause}";
            }

            // GROUP BY hinzufügen, falls angegeben
            if (groupByColumns != null && groupByColumns.Any())
            {
                string groupBy = string.Join(", ", groupByColumns);
                sqlQuery += $" GROUP BY {groupBy}";
            }

            // HAVING-Klausel hinzufügen, falls angegeben
            if (!string.IsNullOrEmpty(havingClause))
            {
                sqlQuery += $" HAVING {havingClause}";
            }

            // ORDER BY-Klausel hinzufügen, falls angegeben
            if (orderByColumns != null && orderByColumns.Any())
            {
                // Each pair becomes "key value", so {Name:"DESC", Id:"ASC"} gives "ORDER BY Name
                // DESC, Id ASC". Sort priority follows the enumeration order of the dictionary.
                string orderByClause = string.Join(", ", orderByColumns.Select(x => $"{x.Key} {x.Value}"));
                sqlQuery += $" ORDER BY {orderByClause}";
            }

            // The text is only built here, never executed.
            return sqlQuery;
        }

        /// <summary>
        /// Aktualisiert Datensätze in einer Tabelle.
        /// </summary>
        /// <param name="table">Der Tabellenname.</param>
        /// <param name="values">Die zu aktualisierenden Werte.</param>
        /// <param name="whereClause">Die WHERE-Klausel, die verwendet werden soll.</param>
        /// <returns>Die Anzahl der betroffenen Zeilen.</returns>
        public int Update(string table, Dictionary<string, object> values, string whereClause)
        {
            int rowAffected = 0;
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandType = CommandType.Text;
                    var setStrings = new List<string>();
                    foreach (var item in values)
                    {
                        string pname = "@" + item.Key;
                        cmd.Parameters.AddWithValue(pname, item.Value);
                        // Example: T, {Name:"A"}, "Id = 1" gives "UPDATE T SET Name = @Name WHERE
                        // Id = 1".
                        setStrings.Add(item.Key + " = " + pname);
                    }
                    // An empty whereClause leaves a bare WHERE, and the server rejects the
                    // statement instead of updating every row.
                    cmd.CommandText = "UPDATE " + table + " SET " + string.Join(", ", setStrings) + " WHERE " + whereClause;
                    conn.Open();
                    rowAffected = cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }
            return rowAffected;
        }

        /// <summary>
        /// Erstellt eine neue Einstellungentabelle.
        /// </summary>
        public void CreateSettingsTable()
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandType = CommandType.Text;
                    // There is no existence check, so a second call fails when Settings already
                    // exists.
                    cmd.CommandText = @"
            CREATE TABLE Settings (
                Id INT PRIMARY KEY IDENTITY(1,1),
                SettingKey NVARCHAR(50) NOT NULL,
                SettingValue NVARCHAR(MAX),
                SettingType NVARCHAR(50),
                IsUserSpecific BIT,
                IsSystemSetting BIT,
                Description NVARCHAR(MAX),
                LastModifiedBy NVARCHAR(50),
                LastModifiedDate DATETIME
            );";
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Führt eine angegebene gespeicherte Prozedur aus.
        /// </summary>
        /// <param name="procedureName">Der Name der gespeicherten Prozedur.</param>
        /// <param name="outputParameter">Der resultierende Ausgabeparameter der gespeicherten Prozedur (der erste nicht als Input übergebene Parameter; 0 ohne Wert).</param>
        /// <param name="parameters">Die erforderlichen Parameter für die gespeicherte Prozedur.</param>
        public void ExecuteProcedure(string procedureName, out long outputParameter, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = procedureName;
                    cmd.Parameters.Clear();
                    foreach (var param in parameters)
                    {
                        // A SqlParameter can belong to only one command's collection. Adding one
                        // that already belongs to another command throws ArgumentException.
                        cmd.Parameters.Add(param);
                    }
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    conn.Close();
                    // Read after execution, because output values are written back into the passed
                    // parameter objects. The first parameter that is not Input wins: Output,
                    // InputOutput or ReturnValue, whichever comes first.
                    var ausgabe = parameters.FirstOrDefault(p => p.Direction != ParameterDirection.Input);
                    // DBNull gives 0. If no such parameter exists, Convert.ToInt64(null) also
                    // gives 0. A non-numeric value throws.
                    outputParameter = ausgabe?.Value is DBNull ? 0 : Convert.ToInt64(ausgabe?.Value);
                }


            }
        }

        /// <summary>
        /// Löscht die Datensätze in einer Tabelle.
        /// </summary>
        /// <param name="table">Der Tabellenname.</param>
        /// <param name="whereClause">Die WHERE-Klausel, die verwendet werden soll.</param>
        /// <returns>Die Anzahl der gelöschten Zeilen.</returns>
        public int Delete(string table, string whereClause)
        {
            int rowAffected = 0;
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandType = CommandType.Text;
                    // As with Update, an empty whereClause leaves a bare WHERE, and the statement
                    // fails instead of deleting every row.
                    cmd.CommandText = "DELETE FROM " + table + " WHERE " + whereClause;
                    conn.Open();
                    rowAffected = cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }
            return rowAffected;
        }
    }
}
