using System;

namespace PribeNex
{
    /// <summary>
    /// SQL-Format für VARCHAR, DATETIME, BIT
    /// </summary>
    public static class ToSQLFormat
    {
        /// <summary>
        /// Konvertiert einen nicht Null-Zeichenwert in einen SQL-Zeichenketten-Wert.
        /// </summary>
        /// <param name="value">Zeichenkettenwert, der konvertiert werden soll.</param>
        /// <returns>SQL-Zeichenketten-Wert.</returns>
        public static string ToSqlStringFormat(this string value)
        {
            // Inside an SQL literal a single quote is escaped by doubling it, so it's becomes
            // 'it''s'. null becomes the unquoted keyword NULL.
            return value != null ? $"'{value.Replace("'", "''")}'" : "NULL";
        }

        /// <summary>
        /// Konvertiert einen DateTime-Wert in einen SQL-DateTime-Wert.
        /// </summary>
        /// <param name="value">DateTime-Wert, der konvertiert werden soll.</param>
        /// <returns>Ein datetime-Literal im SQL92-Stil.</returns>
        /// <remarks>Siehe: http://msdn.microsoft.com/en-us/library/ms180878.aspx.</remarks>
        public static string ToSqlStringFormat(this DateTime value)
        {
            // Produces the ODBC escape form {ts '...'} with a 24-hour clock. Fractions of a second
            // are dropped.
            return ToSqlStringFormat(value, "ts", "yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Konvertiert einen DateTime-Wert in einen SQL-DateTime-Wert und formatiert diesen anhand der angegebenen Formatparameter.
        /// </summary>
        /// <param name="value">DateTime-Wert, der konvertiert werden soll.</param>
        /// <param name="formatType">Typ des Datum und der Zeit.</param>
        ///     <param name="format">Eine Zeichenfolge, die Formatparameter angibt.</param>
        /// <returns>Ein datetime-Literal im SQL92-Stil.</returns>
        /// <remarks>Siehe: http://msdn.microsoft.com/en-us/library/ms180878.aspx.</remarks>
        public static string ToSqlStringFormat(this DateTime value, string formatType, string format)
        {
            if (formatType == "ts" || formatType == "d" || formatType == "t")
            {
                // The format must fit the escape type, for example "yyyy-MM-dd" for d.
                return "{" + formatType + " '" + value.ToString(format) + "'}";
            }

            // Any other formatType, including null, ends up here.
            throw new ArgumentOutOfRangeException("formatType", formatType, "Value must be \"ts\", \"d\" or \"t\".");
        }

        /// <summary>
        /// Konvertiert einen nicht Null-Booleschen Wert in einen SQL-Wert.
        /// </summary>
        /// <param name="value">Boolescher-Wert, der konvertiert werden soll.</param>
        /// <returns>Ein bit-Literal im SQL92-Stil.</returns>
        public static string ToSqlStringFormat(this bool value)
        {
            // Defaults to the bit literals 1 for true and 0 for false.
            return ToSqlStringFormat(value, "1", "0");
        }

        /// <summary>
        /// Konvertiert einen Booleschen Wert in einen SQL-Wert.
        /// </summary>
        /// <param name="value">Boolescher-Wert, der konvertiert werden soll.</param>
        /// <param name="trueString">Zeichenketten-Wert, der verwendet wird, wenn der boolesche Wert "true" ist.</param>
        ///      <param name="falseString">Zeichenketten-Wert, der verwendet wird, wenn der boolesche Wert "false" ist.</param>
        /// <returns>Ein bit-Literal im SQL92-Stil.</returns>
        public static string ToSqlStringFormat(this bool value, string trueString, string falseString)
        {
            return value ? trueString : falseString;
        }

        /// <summary>
        /// Konvertiert einen nullbaren Booleschen Wert in einen SQL-Wert.
        /// </summary>
        /// <param name="value">Null-Boolescher-Wert, der konvertiert werden soll.</param>
        /// <returns>Ein bit-Literal im SQL92-Stil.</returns>
        public static string ToSqlStringFormat(this bool? value)
        {
            // Hands off to the overload with true and false strings, which checks for null again.
            return value != null ? ToSqlStringFormat(value, "1", "0") : "NULL";
        }

        /// <summary>
        /// Konvertiert einen Booleschen Wert in einen SQL-Wert.
        /// </summary>
        /// <param name="value">Null-Boolescher-Wert, der konvertiert werden soll.</param>
        /// <param name="trueString">Zeichenketten-Wert, der verwendet wird, wenn der boolesche Wert "true" ist.</param>
        ///  <param name="falseString">Zeichenketten-Wert, der verwendet wird, wenn der boolesche Wert "false" ist.</param>
        /// <returns>Ein bit-Literal im SQL92-Stil.</returns>
        public static string ToSqlStringFormat(this bool? value, string trueString, string falseString)
        {
            // value == true is false for both false and null, which is why null has to be handled
            // first.
            return value != null ? (value == true ? trueString : falseString) : "NULL";
        }

        /// <summary>
        /// Konvertiert einen nicht Null-Ganzzahlwert in einen SQL-ganze-Zahl-Wert.
        /// </summary>
        /// <param name="value">Ganzzahlwert, der konvertiert werden soll.</param>
        /// <returns>SQL-ganze-Zahl-Wert.</returns>
        public static string ToSqlStringFormat(this int value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Konvertiert einen nullbaren Ganzzahlwert in einen SQL-ganze-Zahl-Wert.
        /// </summary>
        /// <param name="value">Null-Ganzzahlwert, der konvertiert werden soll.</param>
        /// <returns>SQL-ganze-Zahl-Wert.</returns>
        public static string ToSqlStringFormat(this int? value)
        {
            return value != null ? value.ToString() : "NULL";
        }

        /// <summary>
        /// Konvertiert einen nicht Null-Gleitkommawert in einen SQL-Gleitkommawert.
        /// </summary>
        /// <param name="value">Gleitkommawert, der konvertiert werden soll.</param>
        /// <returns>SQL-Gleitkommawert.</returns>
        public static string ToSqlStringFormat(this float value)
        {
            // ToString uses the current culture. With a decimal comma, 1,5 becomes 1.5. The
            // default format has no group separators, so the only comma is the decimal one.
            return value.ToString().Replace(",", ".");
        }

        /// <summary>
        /// Konvertiert einen nullbaren Gleitkommawert in einen SQL-Gleitkommawert.
        /// </summary>
        /// <param name="value">Null-Gleitkommawert, der konvertiert werden soll.</param>
        /// <returns>SQL-Gleitkommawert.</returns>
        public static string ToSqlStringFormat(this float? value)
        {
            // Same conversion as for float, and null becomes NULL.
            return value != null ? value.ToString().Replace(",", ".") : "NULL";
        }

        /// <summary>
        /// Konvertiert einen nicht Null-Double-Wert in einen SQL-Double-Wert.
        /// </summary>
        /// <param name="value">Doppelwert, der konvertiert werden soll.</param>
        /// <returns>SQL-Double-Wert.</returns>
        public static string ToSqlStringFormat(this double value)
        {
            // Same comma-to-point conversion as for float.
            return value.ToString().Replace(",", ".");
        }

        /// <summary>
        /// Konvertiert einen nullbaren Double-Wert in einen SQL-Double-Wert.
        /// </summary>
        /// <param name="value">Null-Doppelwert, der konvertiert werden soll.</param>
        /// <returns>SQL-Double-Wert.</returns>
        public static string ToSqlStringFormat(this double? value)
        {
            // Same as for double, and null becomes NULL.
            return value != null ? value.ToString().Replace(",", ".") : "NULL";
        }

        /// <summary>
        /// Konvertiert einen nicht Null-Dezimalwert in einen SQL-Dezimal-Wert.
        /// </summary>
        /// <param name="value">Dezimalwert, der konvertiert werden soll.</param>
        /// <returns>SQL-Dezimal-Wert.</returns>
        public static string ToSqlStringFormat(this decimal value)
        {
            // Same comma-to-point conversion as for float.
            return value.ToString().Replace(",", ".");
        }

        /// <summary>
        /// Konvertiert einen Null-Dezimalwert in einen SQL-Dezimal-Wert.
        /// </summary>
        /// <param name="value">Null-Dezimalwert, der konvertiert werden soll.</param>
        /// <returns>SQL-Dezimal-Wert.</returns>
        public static string ToSqlStringFormat(this decimal? value)
        {
            // Same as for decimal, and null becomes NULL.
            return value != null ? value.ToString().Replace(",", ".") : "NULL";
        }
    }
}
