using System;
using System.Drawing;
using System.Windows.Forms;

namespace DaldaNix
{
	/// <summary>
	/// The main form: connects to a database and shows the rows of the picked table.
	/// </summary>
	public class formDManNet : Form
	{
		private DBHandler m_DBHandler = new DBHandler();

		internal TextBox m_textConnection = new TextBox();
		internal Button m_buttonConnect = new Button();
		internal ListBox m_listTables = new ListBox();
		internal DataGridView m_gridData = new DataGridView();

		public formDManNet()
		{
			Text = "DMan";
			Size = new Size(800, 500);

			Panel panelTop = new Panel();
			panelTop.Dock = DockStyle.Top;
			panelTop.Height = 60;
			m_textConnection.SetBounds(5, 5, 400, 20);
			m_textConnection.Text = "Data Source=labels.db";
			m_buttonConnect.SetBounds(410, 4, 80, 23);
			m_buttonConnect.Text = "Connect";
			m_buttonConnect.Click += new EventHandler(buttonConnect_Click);
			panelTop.Controls.AddRange(new Control[] { m_textConnection, m_buttonConnect });

			m_listTables.Dock = DockStyle.Left;
			m_listTables.SelectedIndexChanged += new EventHandler(listTables_SelectedIndexChanged);
			m_gridData.Dock = DockStyle.Fill;
			Controls.AddRange(new Control[] { m_gridData, m_listTables, panelTop });
		}

		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new formDManNet());
		}

		private void buttonConnect_Click(object sender, EventArgs e)
		{
			m_DBHandler.DataBase = new Dravenex.Database.DataBase(m_textConnection.Text);
			m_listTables.Items.Clear();
			m_listTables.Items.AddRange(m_DBHandler.DataBase.Tables.ToArray());
		}

		private void listTables_SelectedIndexChanged(object sender, EventArgs e)
		{
			m_DBHandler.Table = (Dravenex.Database.Table)m_listTables.SelectedItem;
			ShowData();
		}

		private void ShowData()
		{
			m_gridData.DataSource = m_DBHandler.Table != null ? m_DBHandler.DataTable : null;
		}
	}
}
