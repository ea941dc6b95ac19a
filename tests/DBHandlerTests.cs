using Dravenex.Database;
using Xunit;

namespace DaldaNix.Tests
{
	/// <summary>
	/// The saved filters are one archive for the machine, so every test that makes a DBHandler runs
	/// in this collection.
	/// </summary>
	[CollectionDefinition("Archive")]
	public class ArchiveCollection
	{
	}

	[Collection("Archive")]
	public class DBHandlerTests
	{
		private static DBHandler Open(string connectionString, string tableName)
		{
			DBHandler handler = new DBHandler();
			handler.DataBase = new DataBase(connectionString);
			handler.Table = handler.DataBase.Tables.Find(table => table.Name == tableName);
			return handler;
		}

		[Fact]
		public void DataTableFollowsTheFilterAndIsReadAgainOnlyWhenItOrTheConnectionChanged()
		{
			string connectionString = TestDatabase.Create();
			DBHandler handler = Open(connectionString, "Labels");
			handler.QueryString = "Price < 3";
			Assert.Equal(2, handler.DataTable.Rows.Count);

			TestDatabase.Execute(connectionString, "INSERT INTO Labels VALUES (@p0, @p1, @p2)", "D4", "Dates", 1.0);
			Assert.Equal(2, handler.DataTable.Rows.Count);
			handler.DataBase.ConnectionString += ";";
			Assert.Equal(3, handler.DataTable.Rows.Count);

			handler.QueryString = "";
			Assert.Equal(4, handler.DataTable.Rows.Count);

			handler.QueryString = "Price <";
			Assert.Equal(0, handler.DataTable.Rows.Count);
		}
	}
}
