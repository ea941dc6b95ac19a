// Stand-in for the automation types of the label design application (LabelManager2). It is not the
// application: its state is in memory, whoever plays the host sets the printer entries and a
// document's variables, and PrintDocument writes each label as a line on standard output.
using System;
using System.Collections.Generic;

namespace LabelManager2
{
	public enum enumKindOfPrinters
	{
		lppxAllPrinters
	}

	public enum enumDataSource
	{
		lppxAllVariables
	}

	public interface IApplication
	{
		void Quit();
	}

	public class Application : IApplication
	{
		public Documents Documents = new Documents();
		public RecentFiles RecentFiles = new RecentFiles();
		private PrinterSystem m_PrinterSystem = new PrinterSystem();
		public bool Visible;

		/// <summary>
		/// An evaluation copy, unless a test sets it otherwise.
		/// </summary>
		public bool IsEval = true;

		public Document ActiveDocument
		{
			get
			{
				return Documents.ActiveDocument;
			}
		}

		public PrinterSystem PrinterSystem()
		{
			return m_PrinterSystem;
		}

		public void Quit()
		{
			Documents.CloseAll(false);
		}
	}

	public class Documents
	{
		public Document ActiveDocument;

		public Document Open(string FileName, bool ReadOnly)
		{
			return Add(FileName);
		}

		public Document Add(string FileName)
		{
			ActiveDocument = new Document();
			return ActiveDocument;
		}

		public void CloseAll(bool Save)
		{
			ActiveDocument = null;
		}
	}

	public class RecentFile
	{
		public string Name;
	}

	public class RecentFiles
	{
		public List<RecentFile> Files = new List<RecentFile>();

		/// <summary>
		/// Counted from 1; null when there is no such file.
		/// </summary>
		public RecentFile Item(int Index)
		{
			return Index <= Files.Count ? Files[Index - 1] : null;
		}
	}

	public class Document
	{
		public Printer Printer = new Printer();

		/// <summary>
		/// One row a variable: index 0 holds the name and index 1 the value.
		/// </summary>
		public object[,] Variables = new object[0, 2];

		public object ReadVariables(enumDataSource Source)
		{
			return Variables.Clone();
		}

		public void WriteVariables(object Values)
		{
			Variables = (object[,])((object[,])Values).Clone();
		}

		public int PrintDocument(int Quantity)
		{
			for (int copy = 0; copy < Quantity; copy++)
			{
				string line = "";
				for (int index = 0; index < Variables.GetLength(0); index++)
				{
					line += (index > 0 ? ", " : "") + Variables[index, 0] + "=" + Variables[index, 1];
				}
				Console.WriteLine(line);
			}
			return 0;
		}
	}

	public class Printer
	{
		public string Name = "";
		public string Port = "";
		public bool DirectAccess;

		public void SwitchTo(string PrinterName, string PortName, bool DirectAccess)
		{
			Name = PrinterName;
			Port = PortName;
			this.DirectAccess = DirectAccess;
		}
	}

	public class PrinterSystem
	{
		/// <summary>
		/// Entries are "printer name,port"; a port that starts with "->" is direct access.
		/// </summary>
		public List<string> Entries = new List<string>();

		public Strings Printers(enumKindOfPrinters Kind)
		{
			return new Strings(Entries);
		}
	}

	public class Strings
	{
		private List<string> m_Items;

		public Strings(List<string> Items)
		{
			m_Items = Items;
		}

		public short Count
		{
			get
			{
				return (short)m_Items.Count;
			}
		}

		/// <summary>
		/// Counted from 1.
		/// </summary>
		public string Item(short Index)
		{
			return m_Items[Index - 1];
		}
	}
}
