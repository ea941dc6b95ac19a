/*
 * Obtains the label application's COM object on first use, through a helper object registered
 * under a ProgID, and hands it out for documents and printer switching. GetApplication,
 * GetActiveDocument and SwitchPrinter each call ConnectToLppx2. That method does nothing once an
 * application is held or after one failed attempt, so a failure lasts for the life of the
 * instance. Whether this instance launched the application decides whether QuitLppx2 closes it or
 * only shows it.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DaldaNix
{
	/// <summary>
	/// Connects to the label design application and drives it.
	/// </summary>
	public class Lppx2Manager
	{
		private LabelManager2.Application m_CsApp;
		/// <summary>
		/// True when this instance created the helper object rather than attaching to a running
		/// one. QuitLppx2 then closes documents and quits instead of just showing the window.
		/// </summary>
		private bool bDeleteCsApp;
		/// <summary>
		/// Set on any failure to reach the application. Once true, ConnectToLppx2 returns at once,
		/// so the error message appears only on the first failed attempt.
		/// </summary>
		private bool bUnableToLoad;
		private Type ISecure;
		private object SecureObject;

		public Lppx2Manager()
		{
		}

		~Lppx2Manager()
		{
		}

		private void ConnectToLppx2()
		{
			if (m_CsApp != null) return;
			if (bUnableToLoad) return;

			Dravenex.Windows.Forms.ResMgr resMgr = new Dravenex.Windows.Forms.ResMgr("DaldaNix.Resource", GetType().Assembly);

			// Attach to a running instance if any
			try
			{
				// GetActiveObject throws when no instance is registered as running. The catch
				// turns that into null, so the code below creates a new one.
				SecureObject = Marshal.GetActiveObject("Secure.Application");
			}
			catch
			{
				SecureObject = null;
			}

			try
			{
				ISecure = Type.GetTypeFromProgID("Secure.Application");
				if (SecureObject == null && ISecure != null)
				{
					SecureObject = Activator.CreateInstance(ISecure);
					bDeleteCsApp = true;
				}

				if (SecureObject != null)
				{
					// The Key property is read, then passed to GetApplication together with its
					// value ANDed with 0x55555555. Both calls use late binding, so any exception
					// lands in the catch below and marks the load as failed.
					int key = (int)ISecure.InvokeMember("Key", BindingFlags.GetProperty, null, SecureObject, null);
					int maskedKey = key & 0x55555555;
					m_CsApp = (LabelManager2.Application)ISecure.InvokeMember("GetApplication", BindingFlags.InvokeMethod, null, SecureObject, new object[] { key, maskedKey });
				}
				else
				{
					bUnableToLoad = true;
				}
			}
			catch
			{
				bUnableToLoad = true;
			}

			if (!bUnableToLoad)
			{
				if (m_CsApp != null && m_CsApp.IsEval)
				{
					MessageBox.Show(null, resMgr.GetString("DemoMode"), resMgr.GetString("Title"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}

				// Only a freshly started application opens a document: the most recent file when
				// Item(1) returns one, otherwise a new blank document. An instance that was
				// already running keeps what it has open.
				if (bDeleteCsApp && m_CsApp != null)
				{
					// Open the last used document, or a new one
					LabelManager2.RecentFile recentFile = m_CsApp.RecentFiles.Item(1);
					LabelManager2.Documents documents = m_CsApp.Documents;
					if (recentFile != null)
					{
						documents.Open(recentFile.Name, false);
					}
					else
					{
						documents.Add("");
					}
					Marshal.ReleaseComObject(documents);
					if (recentFile != null)
					{
						Marshal.ReleaseComObject(recentFile);
					}
				}
			}
			else
			{
				string message = resMgr.GetString("UnableToLoadCODESOFT");
				MessageBox.Show(null, message, resMgr.GetString("Title"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}

			// The helper object is released after a success and after a failure. m_CsApp stays
			// referenced until QuitLppx2 or ReleaseApplication.
			if (SecureObject != null)
			{
				Marshal.ReleaseComObject(SecureObject);
			}
		}

		public void QuitLppx2()
		{
			if (m_CsApp != null)
			{
				// bDeleteCsApp is cleared and m_CsApp is set to null, so calling QuitLppx2 again
				// afterwards does nothing.
				if (bDeleteCsApp)
				{
					bDeleteCsApp = false;
					LabelManager2.Documents documents = m_CsApp.Documents;
					documents.CloseAll(false);
					Marshal.ReleaseComObject(documents);
					((LabelManager2.IApplication)m_CsApp).Quit();
					Marshal.ReleaseComObject(m_CsApp);
					m_CsApp = null;
				}
				else
				{
					// An application this instance only attached to is left running and made
					// visible.
					m_CsApp.Visible = true;
				}
			}
		}

		public void ReleaseApplication()
		{
			if (m_CsApp != null)
			{
				Marshal.ReleaseComObject(m_CsApp);
				m_CsApp = null;
			}
		}

		public LabelManager2.Application GetApplication()
		{
			ConnectToLppx2();
			return m_CsApp;
		}

		/// <summary>
		/// Assigning a non-null application here makes ConnectToLppx2 return at once. bDeleteCsApp
		/// is not touched, so QuitLppx2 still follows whatever an earlier connect decided.
		/// </summary>
		public void SetApplication(LabelManager2.Application CsApp)
		{
			m_CsApp = CsApp;
		}

		public LabelManager2.Document GetActiveDocument()
		{
			ConnectToLppx2();
			return m_CsApp.ActiveDocument;
		}

		public bool IsUserAllowed()
		{
			bool allowed = true;
			return allowed;
		}

		/// <summary>
		/// Returns true when the active document already uses PrinterName or a matching entry was
		/// switched to. Returns false with a warning when no entry matches, and false with no
		/// message when there is no active document.
		/// </summary>
		public bool SwitchPrinter(string PrinterName)
		{
			bool found = false;
			ConnectToLppx2();
			LabelManager2.Document document = GetActiveDocument();
			if (document != null)
			{
				LabelManager2.PrinterSystem printerSystem = m_CsApp.PrinterSystem();
				LabelManager2.Strings printers = printerSystem.Printers(LabelManager2.enumKindOfPrinters.lppxAllPrinters);
				LabelManager2.Printer printer = document.Printer;
				string currentName = printer.Name;

				if (currentName != PrinterName)
				{
					short count = printers.Count;
					string entry = "";
					// The printer list is indexed from 1, so the loop runs from 1 to Count
					// inclusive.
					for (short index = 1; index <= count; index++)
					{
						if (found) break;

						// Entries are "printer name,port", a direct access port starts with "->"
						entry = printers.Item(index);
						// Splitting at the last comma keeps a printer name that contains commas
						// whole. Example: "Label A,->USB001" gives the name "Label A", the port
						// "USB001" and directAccess true.
						int separator = entry.LastIndexOf(',');
						if (separator != -1)
						{
							string name = entry.Substring(0, separator);
							if (name == PrinterName)
							{
								bool directAccess = false;
								string port = entry.Substring(separator + 1);
								if (port.StartsWith("->"))
								{
									port = port.Substring(2);
									directAccess = true;
								}
								printer.SwitchTo(PrinterName, port, directAccess);
								found = true;
							}
						}
					}

					if (!found)
					{
						Dravenex.Windows.Forms.ResMgr resMgr = new Dravenex.Windows.Forms.ResMgr("DaldaNix.Resource", GetType().Assembly);
						MessageBox.Show(null, resMgr.GetString("NoActivePrinter"), PrinterName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
				}
				else
				{
					found = true;
				}

				Marshal.ReleaseComObject(document);
				Marshal.ReleaseComObject(printer);
				Marshal.ReleaseComObject(printerSystem);
				Marshal.ReleaseComObject(printers);
			}
			return found;
		}
	}
}
