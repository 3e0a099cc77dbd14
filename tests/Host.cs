using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WELROFEN.Excel.Tests {

	using Interop = Microsoft.Office.Interop.Excel;

	/// <summary>
	/// What the tests share: a started TExcel as its COM client sees it, the stand-in Excel behind
	/// it for acting as the user, and CSV files to open.
	/// </summary>
	static class Host {

		public static ITExcel Start(int sheets) {
			ITExcel xl = new TExcel();
			xl.AddBook(sheets);
			return xl;
		}

		public static Interop.Application Excel(ITExcel xl) {
			return (Interop.Application)typeof(TExcel).GetField("excel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(xl);
		}

		public static string Csv(string name, params string[] lines) {
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllLines(path, lines);
			return path;
		}

		/// <summary>
		/// Runs an action that may show a MessageBox, closing it as the user would, and tells
		/// whether one was shown.
		/// </summary>
		public static bool Dismissing(Action action) {
			bool shown = false;
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) => { foreach(Form form in Application.OpenForms.Cast<Form>().ToArray()) { shown = true; form.Close(); } };
			timer.Start();
			try {
				action();
			} finally {
				timer.Dispose();
			}
			return shown;
		}

		public static object[] Cells(object values) {
			return ((Array)values).Cast<object>().ToArray();
		}
	}
}
