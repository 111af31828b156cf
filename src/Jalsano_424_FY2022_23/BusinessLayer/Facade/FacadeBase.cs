using System;
using System.Configuration;
using System.Data;
using Jalsano.Framework;
using Npgsql;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Runs the facades' SQL on the TDS database (connection string "TDS").
    /// The values are the parameters @p0, @p1, ...; null and Common.DefaultDate are stored as NULL.
    /// </summary>
    public abstract class FacadeBase
    {
        protected static DataTable GetTable(string sql, params object[] values)
        {
            // Each call opens and closes its own connection, so no transaction spans two calls.
            using (NpgsqlConnection connection = Open())
            using (NpgsqlDataReader reader = Command(connection, sql, values).ExecuteReader())
            {
                DataTable table = new DataTable();
                // Load reads every row before the reader and connection are disposed, so the table
                // stays usable afterwards.
                table.Load(reader);
                return table;
            }
        }

        /// <summary>Runs the statement; the number of rows it affected.</summary>
        protected static int Execute(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = Open())
                return Command(connection, sql, values).ExecuteNonQuery();
        }

        /// <summary>The date of the column, or Common.DefaultDate where it is NULL.</summary>
        protected static DateTime ToDate(object value)
        {
            // DBNull is not a DateTime, so `as` gives null and the default date is returned.
            return value as DateTime? ?? Common.DefaultDate;
        }

        private static NpgsqlConnection Open()
        {
            // A missing "TDS" entry gives a null from the indexer, and reading ConnectionString
            // then throws NullReferenceException.
            NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["TDS"].ConnectionString);
            connection.Open();
            return connection;
        }

        private static NpgsqlCommand Command(NpgsqlConnection connection, string sql, object[] values)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("p" + i, values[i] == null || Common.DefaultDate.Equals(values[i]) ? DBNull.Value : values[i]);
            return command;
        }
    }
}
