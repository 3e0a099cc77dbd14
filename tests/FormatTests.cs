/*
 * Exercises TExcel through its ITExcel interface against a fresh workbook or an opened CSV. Each
 * test sets formats, sizes, clipboard contents, names or printing through the selection or an
 * explicit range. It then reads the result back, either through the same interface or through the
 * Excel application that Host.Excel pulls from the instance. Every test closes its instance at the
 * end.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace WELROFEN.Excel.Tests {

	/// <summary>Cell formats, columns and rows, the clipboard, names and printing.</summary>
	public class FormatTests {

		[Fact]
		public void FormatsTheSelectedCells() {
			ITExcel xl = Host.Start(1);
			xl.Select("B2:C3");
			// A fresh cell's back color reads as white, given as three components.
			Assert.Equal(new[] { 255, 255, 255 }, xl.BackColor);
			xl.BackColorIndex = 6;
			xl.BackColor = new[] { 10, 20, 30 };
			xl.BorderLineStyle = 1;
			xl.BorderWeight = -4138;
			xl.FontBold = true;
			xl.FontItalic = true;
			xl.FontName = "Arial";
			xl.FontSize = 14;
			// Format and NumberFormat read and write the same setting: 0.00 set here is read back
			// through NumberFormat, and @ set later is read back through Format.
			xl.Format = "0.00";
			// The alignment name is matched ignoring case and surrounding spaces, and reads back
			// in lower case; A1, outside the selection, stays general.
			xl.HorizontalAlignment = " Center";
			xl.Select("A1");
			Assert.Equal("general", xl.HorizontalAlignment);
			xl.Select("C3");
			Assert.Equal(6, xl.BackColorIndex);
			Assert.Equal(new[] { 10, 20, 30 }, xl.BackColor);
			// Excel stores the color with the first component lowest: 10 + 20*256 + 30*65536 =
			// 1971210.
			Assert.Equal(1971210, Host.Excel(xl).Range["C3"].Interior.Color);
			Assert.Equal(1, xl.BorderLineStyle);
			Assert.Equal(-4138, xl.BorderWeight);
			Assert.True(xl.FontBold && xl.FontItalic);
			Assert.Equal("Arial", xl.FontName);
			Assert.Equal(14, xl.FontSize);
			Assert.Equal("0.00", xl.NumberFormat);
			Assert.Equal("center", xl.HorizontalAlignment);
			xl.NumberFormat = "@";
			xl.BackGroundColor = Color.Red;
			// A name the setter does not recognize leaves the cell reading general, not the
			// earlier center.
			xl.HorizontalAlignment = "sideways";
			xl.Select("C3");
			Assert.Equal("@", xl.Format);
			Assert.Equal(Color.Red.ToArgb(), xl.BackGroundColor.ToArgb());
			Assert.Equal("general", xl.HorizontalAlignment);
			xl.Close();
		}

		[Fact]
		public void SizesAndHidesColumnsAndRows() {
			ITExcel xl = Host.Start(2);
			xl.SetColWidths("Sheet2", new[] { 2, 3 }, new[] { 20, 30 });
			Assert.Equal(new[] { 20, 30 }, xl.GetColWidths("Sheet2", new[] { 2, 3 }));
			// Column 2 of the first sheet was never sized and keeps its default width of 8.
			Assert.Equal(new[] { 8 }, xl.GetColWidths(1, 2));
			xl.SetRowHeights("Sheet2", new[] { 3, 4 }, new[] { 40, 50 });
			xl.SetRowHeights(2, 6, 22);
			var sheet = Host.Excel(xl).Workbooks[1].Worksheets[2];
			// Row 5 was not set and keeps the default 15; row 6 got 22 from the overload that
			// takes a sheet index.
			Assert.Equal(new[] { 40.0, 50.0, 15.0, 22.0 }, new[] { 3, 4, 5, 6 }.Select(r => sheet.Range[r + ":" + r].RowHeight));
			// Sizing must leave screen updating on.
			Assert.True(Host.Excel(xl).ScreenUpdating);
			xl.Range = "C:D";
			xl.Hide();
			Assert.True(sheet.Range["D1"].Hidden);
			xl.Unhide();
			Assert.False(sheet.Range["C1"].Hidden);
			xl.Close();
		}

		[Fact]
		public void ColumnWidthsOfAColumnGivenAsTextAreEmpty() {
			ITExcel xl = Host.Start(1);
			int[] widths = null;
			// A column given as a letter yields an empty array; Dismissing closes any message box
			// so the call cannot block the test.
			Host.Dismissing(() => widths = xl.GetColWidths(1, "C"));
			Assert.Empty(widths);
			xl.Close();
		}

		[Fact]
		public void CopiesAndPastes() {
			ITExcel xl = Host.Start(1);
			xl.Select("A1:B1");
			xl.Value = new object[,] { { 1, 2 } };
			xl.FontBold = true;
			xl.Copy();
			xl.Select("A3");
			xl.Paste();
			// Paste carries both the values and the bold to A3:B3.
			Assert.Equal(new object[] { 1.0, 2.0 }, Host.Cells(xl.GetRange("", "A3:B3")));
			Assert.True(xl.FontBold);
			xl.Select("D1:F1");
			xl.Value = new object[,] { { 10, 20, 30 } };
			xl.Range = "A1:C1";
			xl.Copy();
			xl.Range = "D1";
			// With these arguments the copied values are added to D1:F1: 10+1=11, 20+2=22, and the
			// empty C1 leaves 30. The bold of the source is not carried.
			xl.PasteSpecial(3, 2, true, false);
			Assert.Equal(new object[] { 11.0, 22.0, 30.0 }, Host.Cells(xl.GetRange("", "D1:F1")));
			Assert.False(xl.FontBold);
			xl.Range = "A1:C1";
			xl.Copy();
			xl.Range = "H1";
			// The last argument turns the copied row into a column, so 1 and 2 land in H1 and H2,
			// along with their bold.
			xl.PasteSpecial(1, 1, false, true);
			Assert.Equal(new object[] { 1.0, 2.0 }, Host.Cells(xl.GetRange("", "H1:H2")));
			Assert.True(xl.FontBold);
			xl.Close();
		}

		[Fact]
		public void NamesARange() {
			ITExcel xl = new TExcel();
			// The opened CSV's sheet is named after the file, which is why the lookup below uses
			// a.
			xl.Open(Host.Csv("a.csv", "1,2", "3,4"), false);
			xl.AddNamedRange("Second", "B1:B2");
			Assert.Equal(new object[] { 2.0, 4.0 }, Host.Cells(xl.GetRange("a", "Second")));
			xl.Close();
		}

		[Fact]
		public void PrintsTheActiveSheet() {
			ITExcel xl = new TExcel();
			xl.Open(Host.Csv("a.csv", "1,2", "x,"), false);
			TextWriter console = Console.Out;
			StringWriter printer = new StringWriter();
			Console.SetOut(printer);
			try {
				// Print writes to Console.Out, so the writer is redirected and then restored in
				// finally even if Print throws.
				xl.Print();
			} finally {
				Console.SetOut(console);
			}
			// Each row becomes its cells joined by tabs; the empty cell becomes empty text, and
			// every row ends with a newline.
			Assert.Equal("1\t2" + Environment.NewLine + "x\t" + Environment.NewLine, printer.ToString());
			xl.Close();
		}
	}
}
