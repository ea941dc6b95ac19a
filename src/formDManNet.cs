/*
 * Builds the main window: a top panel with the connection, filter, saved-filter and print
 * controls, a table list docked left and a data grid filling the rest. Connect opens the database
 * and fills the list with its tables. Picking a table hands it to m_DBHandler, whose filter text
 * and saved names then fill the filter box and combo. Apply, Save, Delete and a combo choice each
 * write into m_DBHandler first and then call ShowQueries and ShowData to refresh. The product
 * settings read at start-up decide which control groups are usable, and Print passes the grid's
 * DataTable, with its ticked BoolForPrint rows, to a batch print job.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace DaldaNix
{
	/// <summary>
	/// The main form: connects to a database and shows the rows of the picked table, narrowed by a
	/// filter that can be saved under a name, and prints the ticked rows as labels.
	/// </summary>
	public class formDManNet : Form
	{
		/// <summary>
		/// Shared state for every handler: the connected database, the picked table and the current
		/// filter name and text, which ShowQueries and ShowData read back.
		/// </summary>
		private DBHandler m_DBHandler = new DBHandler();
		/// <summary>
		/// Print checks through it that the label application is available and may switch its
		/// printer, and OnFormClosed quits the application.
		/// </summary>
		private Lppx2Manager m_Lppx2Manager = new Lppx2Manager();
		private FormPrintSettings m_PrintSettings = new FormPrintSettings();
		/// <summary>
		/// Set in the constructor, never left null; its flags enable control groups and decide in
		/// ShowData which columns can be edited.
		/// </summary>
		private ProductSettings m_ProductSettings;

		/// <summary>
		/// These controls are internal, and the tests drive the form through them by setting text
		/// and calling PerformClick.
		/// </summary>
		internal TextBox m_textConnection = new TextBox();
		internal Button m_buttonConnect = new Button();
		internal ListBox m_listTables = new ListBox();
		internal DataGridView m_gridData = new DataGridView();
		internal TextBox m_textFilter = new TextBox();
		internal Button m_buttonApply = new Button();
		internal ComboBox m_comboQueries = new ComboBox();
		internal Button m_buttonSave = new Button();
		internal Button m_buttonDelete = new Button();
		internal TextBox m_textPrinter = new TextBox();
		internal Button m_buttonPrint = new Button();

		public formDManNet()
		{
			Text = "DMan";
			Size = new Size(800, 500);

			// The 60-pixel panel holds two rows: connection and printer near y=5, filter and saved
			// filters near y=33.
			Panel panelTop = new Panel();
			panelTop.Dock = DockStyle.Top;
			panelTop.Height = 60;
			m_textConnection.SetBounds(5, 5, 400, 20);
			m_textConnection.Text = "Data Source=labels.db";
			m_buttonConnect.SetBounds(410, 4, 80, 23);
			m_buttonConnect.Text = "Connect";
			m_buttonConnect.Click += new EventHandler(buttonConnect_Click);
			m_textFilter.SetBounds(5, 33, 400, 20);
			m_buttonApply.SetBounds(410, 32, 80, 23);
			m_buttonApply.Text = "Apply";
			m_buttonApply.Click += new EventHandler(buttonApply_Click);
			m_comboQueries.SetBounds(500, 33, 120, 20);
			m_comboQueries.SelectedIndexChanged += new EventHandler(comboQueries_SelectedIndexChanged);
			m_buttonSave.SetBounds(625, 32, 70, 23);
			m_buttonSave.Text = "Save";
			m_buttonSave.Click += new EventHandler(buttonSave_Click);
			m_buttonDelete.SetBounds(700, 32, 70, 23);
			m_buttonDelete.Text = "Delete";
			m_buttonDelete.Click += new EventHandler(buttonDelete_Click);
			m_textPrinter.SetBounds(500, 5, 195, 20);
			m_buttonPrint.SetBounds(700, 4, 70, 23);
			m_buttonPrint.Text = "Print";
			m_buttonPrint.Click += new EventHandler(buttonPrint_Click);
			panelTop.Controls.AddRange(new Control[] { m_textConnection, m_buttonConnect, m_textFilter, m_buttonApply, m_comboQueries, m_buttonSave, m_buttonDelete, m_textPrinter, m_buttonPrint });

			m_listTables.Dock = DockStyle.Left;
			m_listTables.SelectedIndexChanged += new EventHandler(listTables_SelectedIndexChanged);
			m_gridData.Dock = DockStyle.Fill;
			// Docking is laid out from the last control in the collection to the first, so
			// panelTop takes the top, the list takes the left of what remains and the grid, added
			// first, fills the rest.
			Controls.AddRange(new Control[] { m_gridData, m_listTables, panelTop });

			// The settings file is written with every part enabled when it is missing.
			m_ProductSettings = ProductSettingsSerializer.Load();
			// Load also gives null for a damaged file, as SettingsTests shows, so such a file is
			// overwritten with the defaults too.
			if (m_ProductSettings == null)
			{
				m_ProductSettings = new ProductSettings();
				ProductSettingsSerializer.Save(m_ProductSettings);
			}
			// Chained assignments give every control in a group the same flag; AllowDbEdit
			// disables no control but stops adding and deleting rows, and ShowData makes the data
			// columns read-only.
			m_textConnection.Enabled = m_buttonConnect.Enabled = m_ProductSettings.AllowDbConnection;
			m_listTables.Enabled = m_ProductSettings.AllowDbStructure;
			m_gridData.AllowUserToAddRows = m_gridData.AllowUserToDeleteRows = m_ProductSettings.AllowDbEdit;
			m_textFilter.Enabled = m_buttonApply.Enabled = m_comboQueries.Enabled = m_buttonSave.Enabled = m_buttonDelete.Enabled = m_ProductSettings.AllowDbQuery;
			m_textPrinter.Enabled = m_buttonPrint.Enabled = m_ProductSettings.AllowDbPrint;

			// GetFont gives null when the size is 0, and then the grid keeps its own font.
			Font font = new PreferencesSettings().Font.GetFont();
			if (font != null) m_gridData.Font = font;
		}

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new formDManNet());
		}

		/// <summary>
		/// Each click makes a new DataBase from the box's text; the list holds Table objects, shown
		/// by their names through ToString and cast back when one is picked.
		/// </summary>
		private void buttonConnect_Click(object sender, EventArgs e)
		{
			m_DBHandler.DataBase = new Dravenex.Database.DataBase(m_textConnection.Text);
			m_listTables.Items.Clear();
			m_listTables.Items.AddRange(m_DBHandler.DataBase.Tables.ToArray());
		}

		/// <summary>
		/// The handler gets the table before the filter box is filled, because the filter text
		/// shown is the one it holds for that table; a null selection is handed on as null.
		/// </summary>
		private void listTables_SelectedIndexChanged(object sender, EventArgs e)
		{
			m_DBHandler.Table = (Dravenex.Database.Table)m_listTables.SelectedItem;
			m_textFilter.Text = m_DBHandler.QueryString;
			ShowQueries();
			ShowData();
		}

		/// <summary>
		/// Only the filter text changes here; the saved name stays as it was.
		/// </summary>
		private void buttonApply_Click(object sender, EventArgs e)
		{
			m_DBHandler.QueryString = m_textFilter.Text;
			ShowData();
		}

		private void comboQueries_SelectedIndexChanged(object sender, EventArgs e)
		{
			// -1 means no selection, and it is ignored.
			if (m_comboQueries.SelectedIndex < 0) return;
			m_DBHandler.QueryName = (string)m_comboQueries.SelectedItem;
			m_textFilter.Text = m_DBHandler.QueryString;
			ShowData();
		}

		private void buttonSave_Click(object sender, EventArgs e)
		{
			// The name comes from the combo's typed text rather than its selection, so typing a
			// new name saves a new filter.
			if (m_DBHandler.Table == null) return;
			// A name that exists has its filter replaced.
			m_DBHandler.QueryName = m_comboQueries.Text;
			m_DBHandler.QueryString = m_textFilter.Text;
			m_DBHandler.SaveQuery();
			ShowQueries();
			ShowData();
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			// The database name is the connection string's Data Source, so saved filters are kept
			// per file and table.
			if (m_DBHandler.Table == null) return;
			m_DBHandler.DeleteQuery(m_DBHandler.DataBase.Name, m_DBHandler.TableName, m_comboQueries.Text);
			m_DBHandler.QueryName = "";
			m_textFilter.Text = "";
			m_comboQueries.Text = "";
			ShowQueries();
			ShowData();
		}

		/// <summary>
		/// Lists the names of the filters saved for the current connection and table.
		/// </summary>
		private void ShowQueries()
		{
			// Clearing first means a null table leaves the list empty; each row of Queries gives
			// one name from its QueryName column.
			m_comboQueries.Items.Clear();
			if (m_DBHandler.Table == null) return;
			foreach (DataRow row in m_DBHandler.Queries)
			{
				m_comboQueries.Items.Add(row["QueryName"]);
			}
		}

		/// <summary>
		/// Shows the current table with the column "BoolForPrint", where rows are ticked for printing.
		/// </summary>
		private void ShowData()
		{
			// With no table, DataSource becomes null and the grid is emptied.
			DataTable table = m_DBHandler.Table != null ? m_DBHandler.DataTable : null;
			// The Contains check keeps the column from being added twice when the same DataTable
			// comes back; the false default leaves new rows unticked.
			if (table != null && !table.Columns.Contains("BoolForPrint"))
			{
				DataColumn column = new DataColumn("BoolForPrint", typeof(bool));
				column.DefaultValue = false;
				table.Columns.Add(column);
			}
			m_gridData.DataSource = table;
			// Without AllowDbEdit only the print column can be changed.
			foreach (DataGridViewColumn gridColumn in m_gridData.Columns)
			{
				// Example: with AllowDbEdit false, Name is read-only and BoolForPrint stays
				// editable; with it true, every column is editable.
				gridColumn.ReadOnly = !m_ProductSettings.AllowDbEdit && gridColumn.Name != "BoolForPrint";
			}
		}

		private void buttonPrint_Click(object sender, EventArgs e)
		{
			// EndEdit commits a checkbox still being edited, so a tick made just before Print
			// reaches the DataTable.
			m_gridData.EndEdit();
			// Without the label design application its load-failure message has been shown.
			if (m_Lppx2Manager.GetApplication() == null) return;
			m_PrintSettings.PrinterName = m_textPrinter.Text;
			// An empty printer box leaves the current printer in place.
			if (m_PrintSettings.PrinterName != "")
			{
				m_Lppx2Manager.SwitchPrinter(m_PrintSettings.PrinterName);
			}
			// PrintTests shows the job printing one label for each row whose BoolForPrint is true.
			NotUsedBatchPrint batchPrint = new NotUsedBatchPrint();
			batchPrint.SetLppx2Manager(m_Lppx2Manager);
			batchPrint.SetPrintJob((DataTable)m_gridData.DataSource);
			batchPrint.Start();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// The label application is quit before the base class finishes closing.
			m_Lppx2Manager.QuitLppx2();
			base.OnFormClosed(e);
		}
	}
}
