/*
 * Runs parameterized SQL against SQLite and maps each result row onto a new object. Execute goes
 * through Query with object as the row type, so a statement that returns no rows just yields an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Mono.Data.Sqlite;

namespace EvreTix.Components
{
    // SQL on web.config's EvreTix database, args as @p0, @p1 ...; Query reads each column into T's property of that name.
    public static class DBHelper
    {
        public static void Execute(string sql, params object[] args)
        {
            Query<object>(sql, args);
        }

        public static List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            List<T> list = new List<T>();
            // Each call opens and disposes its own connection.
            using (SqliteConnection conn = new SqliteConnection(ConfigurationManager.ConnectionStrings["EvreTix"].ConnectionString))
            {
                conn.Open();
                SqliteCommand cmd = new SqliteCommand(sql, conn);
                for (int i = 0; i < args.Length; i++)
                {
                    // Binding is positional: args[0] becomes @p0 and args[1] becomes @p1.
                    cmd.Parameters.AddWithValue("@p" + i, args[i]);
                }
                SqliteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    T item = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // GetProperty matches case-sensitively by default, so each selected column
                        // needs a public property with exactly that name.
                        var prop = typeof(T).GetProperty(reader.GetName(i));
                        // NULL columns are skipped, leaving the property at its default.
                        if (!reader.IsDBNull(i))
                        {
                            // ChangeType converts values such as SQLite's Int64 to an int
                            // property.
                            prop.SetValue(item, Convert.ChangeType(reader.GetValue(i), prop.PropertyType), null);
                        }
                    }
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
