using System;
using System.IO;
using Mono.Data.Sqlite;

namespace DaldaNix.Tests
{
	/// <summary>
	/// Makes SQLite files for the tests.
	/// </summary>
	internal static class TestDatabase
	{
		/// <summary>
		/// A new file with the tables Labels (three rows, two under a price of 3) and Stock, and
		/// the view Cheap. Returns its connection string.
		/// </summary>
		public static string Create()
		{
			string connectionString = "Data Source=" + Path.Combine(Path.GetTempPath(), "labels" + Guid.NewGuid().ToString("N") + ".db");
			Execute(connectionString, "CREATE TABLE Labels (Code TEXT, Name TEXT, Price REAL)");
			Execute(connectionString, "CREATE TABLE Stock (Code TEXT, Quantity INTEGER)");
			Execute(connectionString, "CREATE VIEW Cheap AS SELECT * FROM Labels WHERE Price < 3");
			Execute(connectionString, "INSERT INTO Labels VALUES (@p0, @p1, @p2)", "A1", "Apple", 1.5);
			Execute(connectionString, "INSERT INTO Labels VALUES (@p0, @p1, @p2)", "B2", "Bread", 2.0);
			Execute(connectionString, "INSERT INTO Labels VALUES (@p0, @p1, @p2)", "C3", "Cheese", 4.25);
			return connectionString;
		}

		public static void Execute(string connectionString, string sql, params object[] values)
		{
			using (SqliteConnection connection = new SqliteConnection(connectionString))
			{
				connection.Open();
				SqliteCommand command = new SqliteCommand(sql, connection);
				for (int index = 0; index < values.Length; index++)
				{
					command.Parameters.AddWithValue("@p" + index, values[index]);
				}
				command.ExecuteNonQuery();
			}
		}
	}
}
