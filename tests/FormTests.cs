/*
 * Drives the main form through its internal controls against a fresh SQLite file, and checks that
 * a missing product settings file is written with defaults and that an edited one is obeyed.
 */
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace DaldaNix.Tests
{
	/// <summary>
	/// Shares an xUnit collection with SettingsTests, so the two never run in parallel while both
	/// write the same settings file.
	/// </summary>
	[Collection("Files")]
	public class FormTests
	{
		[Fact]
		public void ConnectAndPickATableShowsItsRows()
		{
			using (formDManNet form = new formDManNet())
			{
				form.Show();
				form.m_textConnection.Text = TestDatabase.Create();
				form.m_buttonConnect.PerformClick();
				// The names come sorted and include the view Cheap, so index 1 is Labels.
				Assert.Equal(new[] { "Cheap", "Labels", "Stock" }, form.m_listTables.Items.Cast<object>().Select(item => item.ToString()));

				form.m_listTables.SelectedIndex = 1;
				Assert.Equal(3, ((DataTable)form.m_gridData.DataSource).Rows.Count);
				Assert.Equal("Apple", form.m_gridData.Rows[0].Cells["Name"].Value);
				Assert.Equal(false, form.m_gridData.Rows[0].Cells["BoolForPrint"].Value);
			}
		}
	
		[Fact]
		public void StartsWithTheProductSettingsOrWritesThem()
		{
			// With the file gone, the first form writes defaults with printing on; the second
			// reads the edited file, so only Print is disabled.
			File.Delete(ProductSettings.FileName);
			try
			{
				using (formDManNet form = new formDManNet())
				{
					Assert.True(form.m_buttonPrint.Enabled);
				}
				ProductSettings settings = ProductSettingsSerializer.Load();
				settings.AllowDbPrint = false;
				ProductSettingsSerializer.Save(settings);
				using (formDManNet form = new formDManNet())
				{
					Assert.False(form.m_buttonPrint.Enabled);
					Assert.True(form.m_buttonConnect.Enabled);
				}
			}
			finally
			{
				File.Delete(ProductSettings.FileName);
			}
		}
	}
}
