/*
 * Integration tests that run SqlDatenbank and DBLogging against a Dienst built from a command
 * template with a {port} placeholder, connecting through that Dienst's port. They cover
 * dictionary-based Insert, Select, Update and Delete, a stored procedure read through an out
 * value, database errors surfacing as SqlException, SQL text assembly, and logging filtered by a
 * static minimum level.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using PribeNex;
using Xunit;

namespace Tests
{
    public class SqlTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so server.Port is already available
        /// when the connection string is built.
        /// </summary>
        private readonly Dienst server = new Dienst("stubs/sqlserver.py {port}");
        private readonly string verbindung;
        private readonly SqlDatenbank db;

        public SqlTests()
        {
            verbindung = $"Server=127.0.0.1,{server.Port};Database=test;User ID=sa;Password=geheim";
            db = new SqlDatenbank(verbindung);
        }

        /// <summary>
        /// xUnit creates one instance per test and disposes it afterwards, so each test gets its
        /// own Dienst, which is disposed when that test ends.
        /// </summary>
        public void Dispose() => server.Dispose();

        [Fact]
        public void Einstellungen_EinfuegenLesenAendernLoeschen()
        {
            db.CreateSettingsTable();
            var zeit = new DateTime(2026, 12, 14, 10, 30, 0);
            // The values exercise an embedded apostrophe, booleans, a DateTime and a
            // 5000-character string, and Insert reports one affected row.
            Assert.Equal(1, db.Insert("Settings", new Dictionary<string, object>
            {
                { "SettingKey", "Farbe" }, { "SettingValue", "O'Brien" }, { "IsUserSpecific", true },
                { "IsSystemSetting", false }, { "LastModifiedDate", zeit }, { "Description", new string('x', 5000) }
            }));
            // This row leaves most columns unset, so it only proves a partial column list is
            // accepted.
            Assert.Equal(1, db.Insert("Settings", new Dictionary<string, object> { { "SettingKey", "Sprache" }, { "IsSystemSetting", true } }));

            var alle = db.Select("Settings", new[] { "Id", "SettingKey" }, null).ToList();
            // Ids 1 and 2 in insertion order show that the table assigns Id itself.
            Assert.Equal(new object[] { 1, 2 }, alle.Select(z => z["Id"]));

            var farbe = db.Select("Settings", new[] { "*" }, "SettingKey = 'Farbe'").Single();
            Assert.Equal("O'Brien", farbe["SettingValue"]);
            Assert.Equal(true, farbe["IsUserSpecific"]);
            Assert.Equal(zeit, farbe["LastModifiedDate"]);
            Assert.Equal(5000, ((string)farbe["Description"]).Length);
            // SettingType was never written, so it comes back as DBNull.Value rather than null.
            Assert.Equal(DBNull.Value, farbe["SettingType"]);

            // Both rows match Id > 0, so the count is 2; the delete then removes only Sprache,
            // leaving Farbe with the updated value Blau.
            Assert.Equal(2, db.Update("Settings", new Dictionary<string, object> { { "SettingValue", "Blau" } }, "Id > 0"));
            Assert.Equal(1, db.Delete("Settings", "IsSystemSetting = 1"));
            var rest = db.ExecuteQuery("SELECT SettingKey, SettingValue FROM Settings").Single();
            Assert.Equal("Farbe", rest["SettingKey"]);
            Assert.Equal("Blau", rest["SettingValue"]);
        }

        [Fact]
        public void ExecuteProcedure_GibtNextTanZurueck()
        {
            db.ExecuteQuery("CREATE TABLE Tan (Wert BIGINT)");
            db.ExecuteQuery("INSERT INTO Tan (Wert) VALUES (41)");
            // The procedure adds @Schritt to the stored value, so 41 + 1 gives 42.
            db.ExecuteQuery("CREATE PROCEDURE NaechsteTan AS UPDATE Tan SET Wert = Wert + @Schritt; SELECT Wert AS NextTan FROM Tan");

            // The output parameter @NextTan matches the result column alias NextTan, and
            // ExecuteProcedure hands its value back through the out long.
            db.ExecuteProcedure("NaechsteTan", out long tan, new SqlParameter("@Schritt", 1),
                new SqlParameter("@NextTan", SqlDbType.BigInt) { Direction = ParameterDirection.Output });

            Assert.Equal(42, tan);

            // Jede Prozedur mit ihrem eigenen Ausgabeparameter
            db.ExecuteQuery("CREATE PROCEDURE ZaehleTan AS SELECT COUNT(*) AS Anzahl FROM Tan");
            // An Int output parameter is still read into a long, and the single Tan row gives a
            // count of 1.
            db.ExecuteProcedure("ZaehleTan", out long anzahl, new SqlParameter("@Anzahl", SqlDbType.Int) { Direction = ParameterDirection.Output });
            Assert.Equal(1, anzahl);
        }

        [Fact]
        public void AbgelehnteAnweisung_WirftSqlException()
        {
            // The table does not exist, so the server's error must reach the caller as
            // SqlException naming that table.
            var ex = Assert.Throws<SqlException>(() => db.Select("GibtEsNicht", new[] { "*" }, null));
            Assert.Contains("GibtEsNicht", ex.Message);
        }

        [Fact]
        public void BuildSqlQuery_SetztAlleKlauselnZusammen()
        {
            string sql = db.BuildSqlQuery("Kunden k", new List<string> { "k.Name", "COUNT(*)" }, true, "k.Aktiv = 1",
                new List<string> { "JOIN Auftraege a ON a.KundeId = k.Id" }, 10, new List<string> { "k.Name" }, "COUNT(*) > 2",
                new Dictionary<string, string> { { "k.Name", "ASC" } });

            Assert.Equal("SELECT DISTINCT TOP 10 k.Name, COUNT(*) FROM Kunden k JOIN Auftraege a ON a.KundeId = k.Id WHERE k.Aktiv = 1 " +
                         "GROUP BY k.Name HAVING COUNT(*) > 2 ORDER BY k.Name ASC", sql);
            // With only a table name, the empty DISTINCT and TOP slots still leave their
            // separating spaces, giving three spaces before the star.
            Assert.Equal("SELECT   * FROM T", db.BuildSqlQuery("T"));
            Assert.Throws<ArgumentException>(() => db.BuildSqlQuery(""));
        }

        [Fact]
        public void DBLogging_SchreibtZeileUndDateiAbMindeststufe()
        {
            // The Log table is created from the project's own script under Dienst.Wurzel.
            db.ExecuteQuery(File.ReadAllText(Path.Combine(Dienst.Wurzel, "001_PribeNex", "Log.sql")));
            string datei = Path.GetTempFileName();
            // MinimumLogLevel is static, so it is saved here and restored in finally to keep other
            // tests unaffected.
            var mindest = LogLevelExtensions.MinimumLogLevel;
            try
            {
                LogLevelExtensions.MinimumLogLevel = LogLevel.Info;
                var log = new DBLogging(verbindung, datei);
                log.Log("Platte fast voll", LogLevel.Warning);
                // Debug ranks below Info, so this message must produce neither a table row nor a
                // file line.
                log.Log("Nur zur Fehlersuche", LogLevel.Debug);

                var zeile = db.ExecuteQuery("SELECT LogMessage, LogLevel, LogTimestamp FROM Log").Single();
                Assert.Equal("Platte fast voll", zeile["LogMessage"]);
                // Warning is stored as the number 2.
                Assert.Equal(2, zeile["LogLevel"]);
                Assert.InRange((DateTime)zeile["LogTimestamp"], DateTime.Now.AddMinutes(-1), DateTime.Now);
                // Only the end of the file line is compared, because what precedes the level and
                // message is not fixed by this test.
                Assert.EndsWith(" [Warning] Platte fast voll", File.ReadAllLines(datei).Single());
            }
            finally
            {
                LogLevelExtensions.MinimumLogLevel = mindest;
                File.Delete(datei);
            }
        }
    }
}
