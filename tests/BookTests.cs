/*
 * Drives TExcel through its COM interface, checking how it adds, opens, activates, saves and
 * closes workbooks, how it names, selects and deletes sheets, how it reads and writes ranges, and
 * which events it raises when watched cells change. Tests cast to TExcel to reach its events and
 * use Host.Excel to inspect the Excel application directly, and each one closes TExcel at the end.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace WELROFEN.Excel.Tests {

	/// <summary>Start and close, workbooks, files, sheets, data and its events.</summary>
	public class BookTests {

		[Fact]
		public void StartsAndCloses() {
			ITExcel xl = new TExcel();
			Assert.NotEqual(-1, xl.Handle);
			xl.Close();
			Assert.Equal(-1, xl.Handle);
		}

		[Fact]
		public void AddsAndActivatesWorkbooks() {
			ITExcel xl = Host.Start(3);
			xl.AddBook(1);
			Assert.Equal(new[] { "Book1", "Book2" }, xl.BookNames);
			Assert.Equal("Book2", xl.BookName);
			Assert.Single(xl.SheetNames);
			// Matching goes by the book's name, so a path whose last part is Book1 finds the
			// unsaved Book1.
			xl.ActivateWorkbook("/somewhere/Book1");
			Assert.Equal("Book1", xl.BookName);
			Assert.Equal(3, xl.SheetNames.Length);
			// Activating through Excel rather than TExcel checks that BookName follows Excel's own
			// WorkbookActivate event.
			Host.Excel(xl).Workbooks["Book2"].Activate();
			Assert.Equal("Book2", xl.BookName);
			xl.ActivateCurrentWorkbook();
			Assert.Equal("Book2", Host.Excel(xl).ActiveWorkbook.Name);
			xl.WorkbookVisible = false;
			Assert.False(xl.WorkbookVisible);
			xl.Close();
		}

		[Fact]
		public void OpensEachFileOfAList() {
			string a = Host.Csv("a.csv", "1,2", "3,4"), b = Host.Csv("b.csv", "x,y,z");
			ITExcel xl = new TExcel();
			xl.Open(a + "," + b, false);
			Assert.Equal(new[] { "a.csv", "b.csv" }, xl.BookNames);
			// The later file ends up active, so the empty sheet name reads b's cells.
			Assert.Equal(new object[] { "x", "y", "z" }, Host.Cells(xl.GetSheet("")));
			xl.ActivateWorkbook(a);
			Assert.Equal(new object[] { 1.0, 2.0, 3.0, 4.0 }, Host.Cells(xl.GetSheet("a")));
			xl.Close();
		}

		[Fact]
		public void SavesTheOpenedFile() {
			string file = Host.Csv("data.csv", "1,2");
			ITExcel xl = new TExcel();
			xl.Open(file, false);
			xl.Select("A2");
			xl.Value = "new";
			xl.Save();
			// The second line keeps its comma because the saved sheet spans the two columns of the
			// first row, and the empty B2 writes as nothing.
			Assert.Equal(new[] { "1,2", "new," }, File.ReadAllLines(file));
			xl.Close();
		}

		[Fact]
		public void SavesAsAnotherFileAndFormat() {
			string file = Host.Csv("data.csv", "1,2"), copy = Path.ChangeExtension(file, ".copy.csv");
			ITExcel xl = new TExcel();
			xl.Open(file, false);
			xl.SaveAs(copy, "csv", "");
			Assert.Equal(new[] { "1,2" }, File.ReadAllLines(copy));
			Assert.Equal("data.copy.csv", xl.BookName);
			// Although 6 is xlCSV in the enum, the book ends up as xlOpenXMLWorkbook, and
			// DisplayAlerts is true again afterwards.
			xl.SaveAsInq(Path.ChangeExtension(file, ".xlsx"), 6, "", false, "", false);
			Assert.Equal(Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook, Host.Excel(xl).ActiveWorkbook.FileFormat);
			Assert.True(Host.Excel(xl).DisplayAlerts);
			xl.Close();
		}

		[Fact]
		public void SaveAsWithABlankNameSavesToTheOpenedFile() {
			string file = Host.Csv("data.csv", "1,2");
			ITExcel xl = new TExcel();
			xl.Open(file, true);
			xl.AddBook(1);
			xl.Select("A1");
			xl.Value = 9;
			xl.SaveAs(" ", "", "");
			Assert.Equal(new[] { "9" }, File.ReadAllLines(file));
			xl.Close();
		}

		[Fact]
		public void SaveFailsOnAReadOnlyFile() {
			string file = Host.Csv("data.csv", "1,2");
			ITExcel xl = new TExcel();
			xl.Open(file, true);
			Assert.Throws<IOException>(() => xl.Save());
			Assert.Equal(new[] { "1,2" }, File.ReadAllLines(file));
			xl.Close();
		}

		[Fact]
		public void NamesSelectsAndDeletesSheets() {
			ITExcel xl = Host.Start(3);
			int activated = 0;
			((TExcel)xl).SheetActivated += () => activated++;
			xl.Sheet = 2;
			Assert.Equal("Sheet2", xl.Sheet);
			xl.SheetName = new string('x', 40);
			Assert.Equal(30, xl.SheetName.Length);
			xl.SelectSheet("Sheet3");
			// Only SelectSheet is counted here, because setting Sheet to 2 raised no
			// SheetActivated.
			Assert.Equal(1, activated);
			Assert.Equal("Sheet3", Host.Excel(xl).ActiveSheet.Name);
			xl.ActivateWorksheet("Sheet1");
			Assert.Equal(2, activated);
			Assert.Equal("Sheet1", xl.Sheet);
			xl.DeleteSheet("Sheet3");
			Assert.Equal(new[] { "Sheet1", new string('x', 30) }, xl.SheetNames);
			xl.Close();
		}

		[Fact]
		public void ReadsRangesAndSheets() {
			ITExcel xl = new TExcel();
			xl.Open(Host.Csv("a.csv", "1,2,3", "4,5,6"), false);
			// UsedRange answers an absolute address string, not a range object.
			Assert.Equal("$A$1:$C$2", xl.UsedRange);
			Assert.Equal(new object[] { 2.0, 3.0, 5.0, 6.0 }, Host.Cells(xl.GetRange("a", "B1:C2")));
			// A sheet number and an int[] address work as well, and a single cell comes back as a
			// bare value rather than a matrix.
			Assert.Equal(6.0, xl.GetRange(1, new[] { 2, 3, 2, 3 }));
			Assert.Equal(new object[] { 1.0, 2.0, 3.0, 4.0, 5.0, 6.0 }, Host.Cells(xl.GetSheets().Single()));
			// Setting Range chooses B2 as the cells that FontBold then formats.
			xl.Range = "B2";
			xl.FontBold = true;
			Assert.True(Host.Excel(xl).ActiveSheet.Range["B2"].Font.Bold);
			xl.Close();
		}

		[Fact]
		public void ReadingASheetOfAnotherTypeIsADomainError() {
			ITExcel xl = Host.Start(1);
			Assert.StartsWith("DOMAIN ERROR", Assert.Throws<Exception>(() => xl.GetSheet(1.5)).Message);
			Assert.StartsWith("DOMAIN ERROR", Assert.Throws<Exception>(() => xl.GetRange(1, 1.5)).Message);
			xl.Close();
		}

		[Fact]
		public void WritesAndReadsTheSelection() {
			ITExcel xl = Host.Start(1);
			Assert.Null(xl.Value);
			xl.Select("B2:C2");
			// Ints are stored as doubles, so 5 reads back as 5.0.
			xl.Value = new object[,] { { 5, "five" } };
			Assert.Equal(new object[] { 5.0, "five" }, Host.Cells(xl.Value));
			xl.ActiveCell = "C2";
			Assert.Equal("five", xl.Value);
			xl.Close();
		}

		[Fact]
		public void WatchesTheMatrixDataRange() {
			ITExcel xl = Host.Start(1);
			TExcel events = (TExcel)xl;
			object data = null, cell = null;
			bool sheet = false;
			events.DataChanged += d => data = d;
			events.CellDataChanged += d => cell = d;
			events.SheetDataChanged += () => sheet = true;
			xl.MatrixDataRange = "A1:B1";
			xl.Select("B1");
			Assert.False(Host.Dismissing(() => xl.Value = 7));
			// Writing B1 inside the watched range A1:B1 hands DataChanged the whole range, with
			// the empty A1 as null, and CellDataChanged gets that very same object.
			Assert.Equal(new object[] { null, 7.0 }, Host.Cells(data));
			Assert.Same(data, cell);
			Assert.True(sheet);
			xl.Close();
		}
	}
}
