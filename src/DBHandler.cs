using System;
using System.Data;
using System.IO;
using System.Collections;
using Dravenex.DbUI;

namespace DaldaNix
{
	/// <summary>
	/// Summary description for DbHandler.
	/// </summary>
	public class DBHandler 
	{
		private Dravenex.Database.DataBase m_DataBase;
		private Dravenex.Database.Table m_Table;

		private DataSet			dsQueries;
		private DataTable		dtQueries;
		private string			folder = "";

		private	string m_QueryName = "";
		private	string querystring = "";
		private	DataTable dtData = new DataTable();
		
		public event EventTableChange TableChanged;
		public event EventQueryChange QueryChanged;
		private TableSvgCollection TableSvgCollection= null;
		


		protected virtual void OnTableChanged(EventArgs e)
		{
			if (TableChanged != null)
				TableChanged(this, e);
  
		}

		protected virtual void OnQueryChanged(EventArgs e)
		{
			if (QueryChanged != null)
				QueryChanged(this, e);
		}

		/// <summary>
		/// Saved filters are shared by all users on the machine, under the common application data
		/// folder.
		/// </summary>
		public DBHandler()
		{
			TableSvgCollection = new TableSvgCollection();

			// Read the queries from the archive file
			folder = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Dravenex\\DMan\\" ;
			if(!Directory.Exists(folder)) Directory.CreateDirectory(folder);
			ReadQueries();
		}

		public Dravenex.Database.DataBase DataBase
		{
			get
			{
				return m_DataBase;
			}
			set
			{
				m_DataBase = value;
				if (m_DataBase  != null)
				{
					m_DataBase.ShowViews = true;
				}
			}
		}

		public	Dravenex.Database.Table Table
		{
			get
			{
				return m_Table;
			}
			set
			{
				// The event fires before m_Table is replaced, so handlers still see the old table.
				// Changing the table clears the selected filter name and text.
				// The new table's filter goes back to its DefaultFilter.
				if( value != m_Table )
				{
					OnTableChanged(EventArgs.Empty);

					m_Table = value;
					m_QueryName	 = "";
					QueryString = "";
				}
			}
		}
        

		public string TableName
		{
			get
			{
				if(m_Table == null) return "";
				return m_Table.Name;
			}
		}

		public string QueryName
		{
			get
			{
				return m_QueryName;
			}
			set
			{	
				// As with Table, handlers run before m_QueryName changes. The query string is
				// re-resolved below even when the name is unchanged.
				if(m_QueryName != value)
				{
					OnQueryChanged(EventArgs.Empty);
				}
				m_QueryName = value;
				if (m_QueryName == null || m_QueryName == "" )
				{
					QueryString = "";
				}
				else
				{
					// An unknown name makes FindQueryString return null, and the QueryString
					// setter then falls back to the table's DefaultFilter.
					QueryString = FindQueryString(m_DataBase.Name, TableName, m_QueryName);
				}
			}
		}

		public string QueryString
		{
			get
			{
				return querystring;
			}
			set
			{
				querystring =  value;
				if (m_Table != null)
				{
					// A null or empty string restores the table's DefaultFilter rather than
					// clearing the filter.
					if ( querystring != null && querystring != string.Empty)
					{
						m_Table.Filter = querystring;
					}
					else m_Table.Filter = m_Table.DefaultFilter;
				}
			}
		}

		public System.Data.DataTable DataTable
		{
			get
			{
				
				// One cached TableSvg per table records the filter and connection string last
				// loaded. The table's data set is cleared only when either has changed since then.
				dtData = new DataTable();
				TableSvg t = TableSvgCollection[m_Table];
				if (t == null || m_Table.Filter != t.Filter || m_Table.Database.ConnectionString != t.DbConnectionString) 
				{
					m_Table.ClearDataSet();
					if ( t == null)
					{
						t = new TableSvg();
						t.Table = m_Table; 
						TableSvgCollection.Add(t);
					}
                    
					t.Filter = m_Table.Filter; 
					t.DbConnectionString = m_Table.Database.ConnectionString;

				}
				DataSet dsData = m_Table.CreateDataSet();
				// The result is an empty new DataTable when CreateDataSet returns null.
				if (dsData != null) dtData = dsData.Tables[TableName];

				return dtData;
			}
		}

		public DataRow[] Queries
		{
			get
			{
				// Select the queries
				string strFilter = "ConName = '#ConName#' AND TableName = '#TableName#'";

				// Replace quote to allow schema or table name containing quote
				strFilter = strFilter.Replace("#ConName#", this.DataBase.Name.Replace("'","&quote"));
				// Quotes are stored as "&quote" by AddQuery, so the same substitution is needed to
				// match stored rows.
				strFilter = strFilter.Replace("#TableName#", this.TableName.Replace("'","&quote"));
				// Select the rows
				return dtQueries.Select(strFilter);
			}
		}

		public void SaveQuery()
		{
			// An empty filter is never archived.
			if (querystring != null  && querystring.Length > 0)
			{
				AddQuery(m_DataBase.Name, TableName, m_QueryName,querystring);
			}
		}

		private void WriteQueries()
		{
			// The whole archive is rewritten on every add or delete.
			FileInfo fi = new FileInfo(folder + "\\QueryStringArchive.xml");
			dtQueries.DataSet.WriteXml(fi.FullName);	
		}

		private void ReadQueries()
		{
			dsQueries = new DataSet();
			try{
								
				FileInfo fi = new FileInfo(folder + "\\QueryStringArchive.xsd");
				// The XML is only read when the schema file exists. If the schema is missing, fi
				// still refers to the absent .xsd, so a new empty table and schema are created and
				// any existing .xml is overwritten. A schema whose .xml is missing is made again.
				if (fi.Exists) 
				{
					dsQueries.ReadXmlSchema(fi.FullName);
					fi = new FileInfo(folder + "\\QueryStringArchive.xml") ;
				}
				if(fi.Exists)
				{
					dsQueries.ReadXml(fi.FullName);
					dtQueries = dsQueries.Tables["QueryStringArchive"];
				}
				else
				{
					dsQueries = new DataSet();
					dtQueries = dsQueries.Tables.Add("QueryStringArchive");
					DataColumn col;


					col = new DataColumn();
					col.DataType = System.Type.GetType("System.String");
					col.ColumnName = "ConName";
					dtQueries.Columns.Add(col);
					col = new DataColumn();
					col.DataType = System.Type.GetType("System.String");
					col.ColumnName = "TableName";
					dtQueries.Columns.Add(col);
					col = new DataColumn();
					col.DataType = System.Type.GetType("System.String");
					col.ColumnName = "QueryName";
					dtQueries.Columns.Add(col);
					col = new DataColumn();
					col.DataType = System.Type.GetType("System.String");
					col.ColumnName = "QueryString";
					dtQueries.Columns.Add(col);

					fi = new FileInfo(folder + "\\QueryStringArchive.xsd") ;
					dtQueries.DataSet.WriteXmlSchema(fi.FullName);	
					WriteQueries();

				}
			}

			catch(Exception e)
			{
				// After a failure the archive starts empty, and a later add or delete writes it over
				// the file.
				System.Windows.Forms.MessageBox.Show(e.Message);
				if (dtQueries == null)
				{
					dtQueries = new DataSet().Tables.Add("QueryStringArchive");
					dtQueries.Columns.Add("ConName");
					dtQueries.Columns.Add("TableName");
					dtQueries.Columns.Add("QueryName");
					dtQueries.Columns.Add("QueryString");
				}
			}
		}

		public void AddQuery(string ConName, string TableName, string QueryName, string queryString )
		{
			// QueryName is Mandatory
			if ( QueryName == null || QueryName == string.Empty)
			{
				return ;
			}

			// queryString is Mandatory
			if (queryString == null)
			{
				return ;
			}

			// Find if the query already exist
			DataRow dr = FindQuery( ConName,  TableName,  QueryName);

			// A new row stores the name with quotes removed and also makes it the current
			// m_QueryName. An existing row only has its QueryString replaced.
			if ( dr == null)
			{

				// Remove quote to allow queries with quote
				m_QueryName = QueryName.Replace("'","");
				// Create new row
				dr = dtQueries.NewRow();
				// Fill the new row
				dr["ConName"]		= ConName.Replace("'","&quote");
				dr["TableName"]		= TableName.Replace("'","&quote");
				dr["QueryName"]		= m_QueryName;
				dr["QueryString"]	= queryString;

				dtQueries.Rows.Add(dr);
			}
			else
			{
				// Replace the query for the row;
				dr.BeginEdit();
				dr["QueryString"] = queryString;
				dr.EndEdit();
			}
			WriteQueries();

		}


		public void DeleteQuery(string ConName, string TableName, string QueryName)
		{
			// Search the row
			DataRow	dr = FindQuery( ConName,  TableName,  QueryName);

			// Delete the query if found
			if (dr != null)
			{
				// Delete only marks the row, but WriteXml writes current rows, so the deleted
				// query disappears from the file.
				dr.Delete();
				WriteQueries();
			}
		}

		// Find the query
		private DataRow FindQuery(string ConName, string TableName, string QueryName)
		{
			// Search for query
			string strFilter = "ConName = '#ConName#' AND TableName = '#TableName#' AND QueryName = '#QueryName#'";

			// Replace quote to allow schema or table name containing quote
			strFilter = strFilter.Replace("#ConName#", ConName.Replace("'","&quote"));
			strFilter = strFilter.Replace("#TableName#", TableName.Replace("'","&quote"));
			// Remove quote to allow queries with quote
			strFilter = strFilter.Replace("#QueryName#", QueryName.Replace("'",""));

			DataRow[] drQueries = dtQueries.Select(strFilter);
			// If duplicates exist, the first match wins.
			if ( drQueries.GetLength(0) > 0)
			{
				return drQueries[0];
			}
			return null;
		}

		public string FindQueryString(string ConName, string TableName, string QueryName)
		{
			// Init the return
			string Query = null;
			// Find the query
			DataRow	dr = FindQuery( ConName,  TableName,  QueryName);

			// return the query if found
			if (dr != null && dr["QueryString"]!= DBNull.Value) 
			{
				Query = (string) dr["QueryString"];
			}

			return Query;
		}
	}
	#region TableSvgCollection

	public class TableSvg
	{
		public Dravenex.Database.Table Table;
		public string Filter;
		public string DbConnectionString;
	}
	public class TableSvgCollection:System.Collections.CollectionBase
	{
		// Return the TableSvg by Table
		public TableSvg this[Dravenex.Database.Table Table]
		{
			
			get
			{
				for (int c = 0;c<this.List.Count;c++)
				{
					Object objSvg = this.List[c];
					if (objSvg is TableSvg)
					{
						if (((TableSvg)objSvg).Table == Table)
						{
							return ((TableSvg)objSvg);
						}
					}

				}
				return null;
			}
		}
		public int Add(TableSvg value)
		{
			return this.List.Add(value);
		}
	}
		#endregion
}
