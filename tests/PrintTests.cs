/*
 * Checks the printing path with an application object built in the test and handed to
 * Lppx2Manager: a batch job prints one label for each ticked row, and SwitchPrinter finds a
 * printer entry by its name.
 */
using System;
using System.Data;
using System.IO;
using Xunit;

namespace DaldaNix.Tests
{
	/// <summary>
	/// The stand-in application is handed in with SetApplication. Under Mono each job ends in the
	/// ArgumentException of Marshal.ReleaseComObject after its work is done.
	/// </summary>
	public class PrintTests
	{
		[Fact]
		public void StartPrintsOneLabelPerTickedRowWithItsValues()
		{
			LabelManager2.Application application = new LabelManager2.Application();
			// CODE and name are filled from the Code and Name columns regardless of case, while
			// the BoolForPrint variable keeps its "-" even though the table has that column.
			application.Documents.Add("price.lab").Variables = new object[,] { { "CODE", "" }, { "name", "" }, { "BoolForPrint", "-" } };
			Lppx2Manager manager = new Lppx2Manager();
			manager.SetApplication(application);
			DataTable table = new DataTable();
			table.Columns.Add("Code");
			table.Columns.Add("Name");
			table.Columns.Add("BoolForPrint", typeof(bool));
			table.Rows.Add("A1", "Apple", true);
			table.Rows.Add("B2", "Bread", false);
			table.Rows.Add("C3", "Cheese", true);
			NotUsedBatchPrint batchPrint = new NotUsedBatchPrint();
			batchPrint.SetLppx2Manager(manager);
			batchPrint.SetPrintJob(table);

			// Labels are written to standard output, so it is captured here and restored in
			// finally, because Start throws.
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				Assert.Throws<ArgumentException>(() => batchPrint.Start());
			}
			finally
			{
				Console.SetOut(console);
			}
			// Only A1 and C3 are ticked, so exactly two lines come out.
			Assert.Equal("CODE=A1, name=Apple, BoolForPrint=-" + Environment.NewLine + "CODE=C3, name=Cheese, BoolForPrint=-" + Environment.NewLine, output.ToString());
		}

		[Fact]
		public void SwitchPrinterSplitsTheEntryAtItsLastCommaAndKeepsTheCurrentPrinter()
		{
			LabelManager2.Application application = new LabelManager2.Application();
			LabelManager2.Printer printer = application.Documents.Add("").Printer;
			application.PrinterSystem().Entries.Add("Office,LPT2");
			// This name holds a comma itself: the entry is split at its last comma into "Zebra,
			// ZT410" and "->LPT1", whose arrow marks direct access and is left out of the port.
			application.PrinterSystem().Entries.Add("Zebra, ZT410,->LPT1");
			Lppx2Manager manager = new Lppx2Manager();
			manager.SetApplication(application);

			Assert.Throws<ArgumentException>(() => manager.SwitchPrinter("Zebra, ZT410"));
			Assert.Equal(("Zebra, ZT410", "LPT1", true), (printer.Name, printer.Port, printer.DirectAccess));

			// With the port cleared, a second switch to the printer already set leaves it empty,
			// so SwitchTo is not called again.
			printer.Port = "";
			Assert.Throws<ArgumentException>(() => manager.SwitchPrinter("Zebra, ZT410"));
			Assert.Equal("", printer.Port);
		}
	}
}
