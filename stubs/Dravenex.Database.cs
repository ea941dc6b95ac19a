// Stand-in for the maker's database library (Dravenex.Database): a small working replacement on
// SQLite that hands on to Mono.Data.Sqlite, with only the members that the program calls.
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace Dravenex.Database
{
	/// <summary>
	/// A SQLite database opened from a connection string such as "Data Source=labels.db".
	/// </summary>
	public class DataBase
	{
		public string ConnectionString;
		public bool ShowViews;

		public DataBase(string ConnectionString)
		{
			this.ConnectionString = ConnectionString;
		}

		public string Name
		{
			get
			{
				return new SqliteConnectionStringBuilder(ConnectionString).DataSource;
			}
		}

		/// <summary>
		/// The database's tables, and its views too when ShowViews is set.
		/// </summary>
		public List<Table> Tables
		{
			get
			{
				List<Table> tables = new List<Table>();
				using (SqliteConnection connection = new SqliteConnection(ConnectionString))
				{
					connection.Open();
					SqliteCommand command = new SqliteCommand("SELECT name FROM sqlite_master WHERE (type = 'table' OR type = @view) ORDER BY name", connection);
					command.Parameters.AddWithValue("@view", ShowViews ? "view" : "table");
					using (SqliteDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							tables.Add(new Table(this, reader.GetString(0)));
						}
					}
				}
				return tables;
			}
		}
	}

	public class Table
	{
		private DataSet m_DataSet;

		public DataBase Database;
		public string Name;
		public string Filter = "";
		public string DefaultFilter = "";

		public Table(DataBase Database, string Name)
		{
			this.Database = Database;
			this.Name = Name;
		}

		public override string ToString()
		{
			return Name;
		}

		public void ClearDataSet()
		{
			m_DataSet = null;
		}

		/// <summary>
		/// Reads the rows that pass the Filter into a DataTable named as the table, and keeps them
		/// until ClearDataSet. Returns null when the query fails.
		/// </summary>
		public DataSet CreateDataSet()
		{
			if (m_DataSet != null) return m_DataSet;
			string sql = "SELECT * FROM \"" + Name.Replace("\"", "\"\"") + "\"";
			if (Filter != null && Filter != "") sql += " WHERE " + Filter;
			try
			{
				DataSet dataSet = new DataSet();
				using (SqliteDataAdapter adapter = new SqliteDataAdapter(sql, Database.ConnectionString))
				{
					adapter.Fill(dataSet, Name);
				}
				m_DataSet = dataSet;
			}
			catch (Exception)
			{
			}
			return m_DataSet;
		}
	}
}
