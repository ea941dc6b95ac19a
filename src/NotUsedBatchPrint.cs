/*
 * Prints one copy of the active label document for each job-table row whose BoolForPrint column is
 * true. Each of the row's other column values is copied into the label variable with the same
 * name, compared case-insensitively. SetLppx2Manager and SetPrintJob must be called before Start,
 * and the manager supplies both the application and the document.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;

namespace DaldaNix
{
	/// <summary>
	/// Prints one label per selected row of a print job table.
	/// </summary>
	public class NotUsedBatchPrint
	{
		private DataTable m_dtPrintJob;
		private Lppx2Manager m_Lppx2Manager;
		private LabelManager2.Application CsApp;
		private string PrintColumnName = "BoolForPrint";

		public NotUsedBatchPrint()
		{
			m_dtPrintJob = null;
		}

		~NotUsedBatchPrint()
		{
		}

		public void SetLppx2Manager(Lppx2Manager Lppx2Manager)
		{
			m_Lppx2Manager = Lppx2Manager;
		}

		public void SetPrintJob(DataTable dtPrintJob)
		{
			m_dtPrintJob = dtPrintJob;
		}

		public bool Start()
		{
			CsApp = m_Lppx2Manager.GetApplication();
			if (CsApp == null || m_dtPrintJob == null)
			{
				return false;
			}

			LabelManager2.Document document = m_Lppx2Manager.GetActiveDocument();
			if (document == null)
			{
				return false;
			}

			try
			{
				// The returned two-dimensional array holds each variable's name at [index, 0] and
				// its value at [index, 1].
				Array variables = (Array)document.ReadVariables(LabelManager2.enumDataSource.lppxAllVariables);
				if (variables == null)
				{
					return false;
				}

				int variableCount = variables.GetLength(0);

				foreach (DataRow row in m_dtPrintJob.Rows)
				{
					// The cast throws when the cell is DBNull or the column is absent, ending the
					// run after the rows already printed.
					if (!(bool)row[PrintColumnName]) continue;

					foreach (DataColumn column in m_dtPrintJob.Columns)
					{
						if (column.ColumnName == PrintColumnName)
						{
							continue;
						}

						for (int index = 0; index < variableCount; index++)
						{
							string variableName = (string)variables.GetValue(index, 0);
							if (variableName.ToUpper() == column.ColumnName.ToUpper())
							{
								string value = row[column.ColumnName].ToString();
								variables.SetValue(value, index, 1);
							}
						}
					}

					// The same array is written for every row. Variables with no matching column
					// keep the values read at the start.
					document.WriteVariables(variables);
					document.PrintDocument(1);
				}
			}
			finally
			{
				// The document is released even when printing throws or the variable array is
				// null.
				Marshal.ReleaseComObject(document);
			}
			return true;
		}

		public bool Stop()
		{
			return true;
		}
	}
}
