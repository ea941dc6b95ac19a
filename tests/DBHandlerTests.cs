using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dravenex.Database;
using Xunit;

namespace DaldaNix.Tests
{
	/// <summary>
	/// The saved filters and the product settings are one file each for the machine, so every test
	/// that makes a DBHandler or touches the settings runs in this collection.
	/// </summary>
	[CollectionDefinition("Files")]
	public class FilesCollection
	{
	}

	[Collection("Files")]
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
			// Apple (1.5) and Bread (2.0) pass; Cheese (4.25) does not.
			handler.QueryString = "Price < 3";
			Assert.Equal(2, handler.DataTable.Rows.Count);

			TestDatabase.Execute(connectionString, "INSERT INTO Labels VALUES (@p0, @p1, @p2)", "D4", "Dates", 1.0);
			// The handler still holds the rows it read, so the insert is not yet seen.
			Assert.Equal(2, handler.DataTable.Rows.Count);
			// Appending ";" changes the connection string but not the file, which makes the
			// handler read again: Apple, Bread and Dates.
			handler.DataBase.ConnectionString += ";";
			Assert.Equal(3, handler.DataTable.Rows.Count);

			handler.QueryString = "";
			Assert.Equal(4, handler.DataTable.Rows.Count);

			// A broken filter gives an empty table rather than null or an exception.
			handler.QueryString = "Price <";
			Assert.Equal(0, handler.DataTable.Rows.Count);
		}
	
		private static string[] Names(DBHandler handler)
		{
			return handler.Queries.Select(row => (string)row["QueryName"]).ToArray();
		}

		[Fact]
		public void SavedFiltersAreKeptForTheirConnectionAndTablePickedAndDeleted()
		{
			string connectionString = TestDatabase.Create();
			DBHandler handler = Open(connectionString, "Labels");
			handler.QueryName = "Cheap";
			handler.QueryString = "Price < 3";
			handler.SaveQuery();
			handler.QueryName = "Apple";
			handler.QueryString = "Name = 'Apple'";
			handler.SaveQuery();

			DBHandler restarted = Open(connectionString, "Labels");
			// The names come back in the order saved.
			Assert.Equal(new[] { "Cheap", "Apple" }, Names(restarted));
			Assert.Empty(Names(Open(connectionString, "Stock")));
			Assert.Empty(Names(Open(TestDatabase.Create(), "Labels")));

			restarted.QueryName = "Cheap";
			Assert.Equal(2, restarted.DataTable.Rows.Count);

			restarted.DeleteQuery(restarted.DataBase.Name, "Labels", "Cheap");
			Assert.Equal(new[] { "Apple" }, Names(restarted));
			Assert.Equal(new[] { "Apple" }, Names(Open(connectionString, "Labels")));
			// The archive is one file for the machine, so what the test saved is removed.
			restarted.DeleteQuery(restarted.DataBase.Name, "Labels", "Apple");
		}

		[Fact]
		public void AnArchiveWhoseDataFileIsMissingIsMadeAgain()
		{
			string archive = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dravenex", "DMan", "QueryStringArchive.xml");
			// Making a handler first leaves an archive to keep and restore.
			new DBHandler();
			string kept = File.ReadAllText(archive);
			File.Delete(archive);
			try
			{
				// An error message that the handler shows is closed, so that the test fails rather than waits.
				Timer timer = new Timer();
				timer.Tick += (sender, e) => Application.OpenForms[0].Close();
				timer.Start();
				DBHandler handler = Open(TestDatabase.Create(), "Labels");
				timer.Dispose();
				Assert.True(File.Exists(archive));
				Assert.Empty(Names(handler));
			}
			finally
			{
				File.WriteAllText(archive, kept);
			}
		}

		[Fact]
		public void EmptyNamesAndFiltersAreNotArchivedAndAnUnknownNameGivesTheDefaultFilter()
		{
			DBHandler handler = Open(TestDatabase.Create(), "Labels");
			handler.QueryString = "Price < 3";
			handler.SaveQuery();
			handler.QueryName = "Empty";
			handler.QueryString = "";
			handler.SaveQuery();
			Assert.Empty(Names(handler));

			handler.Table.DefaultFilter = "Price > 3";
			handler.QueryName = "Unknown";
			// Only Cheese, at 4.25, is over 3.
			Assert.Equal(1, handler.DataTable.Rows.Count);
		}

		[Fact]
		public void QuotesInTheConnectionTableAndFilterNames()
		{
			DBHandler handler = new DBHandler();
			handler.DataBase = new DataBase("Data Source=" + Path.Combine(Path.GetTempPath(), "o'neil" + Guid.NewGuid().ToString("N") + ".db"));
			handler.Table = new Table(handler.DataBase, "Bob's");
			handler.QueryName = "Bob's cheap";
			handler.QueryString = "Price < 3";
			handler.SaveQuery();
			Assert.Equal(new[] { "Bobs cheap" }, Names(handler));

			handler.QueryName = "";
			handler.QueryName = "Bob's cheap";
			// Looked up with its quote, the name still finds the filter stored as "Bobs cheap".
			Assert.Equal("Price < 3", handler.QueryString);
			handler.DeleteQuery(handler.DataBase.Name, handler.TableName, "Bob's cheap");
			Assert.Empty(Names(handler));
		}

		[Fact]
		public void TableChangedAndQueryChangedFireBeforeTheValueChanges()
		{
			DBHandler handler = Open(TestDatabase.Create(), "Labels");
			Table labels = handler.Table;
			handler.QueryString = "Price < 3";
			string seen = null;
			handler.TableChanged += (sender, e) => seen = handler.TableName;
			handler.Table = handler.DataBase.Tables.Find(table => table.Name == "Stock");
			Assert.Equal("Labels", seen);

			handler.QueryChanged += (sender, e) => seen = handler.QueryName;
			handler.QueryName = "First";
			handler.QueryName = "Second";
			Assert.Equal("First", seen);

			// A table picked again shows all its rows, not the filter it had before.
			handler.Table = labels;
			// Three rows, where the old filter "Price < 3" would give two.
			Assert.Equal(3, handler.DataTable.Rows.Count);
		}
	}
}
