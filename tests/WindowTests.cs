/*
 * Drives TExcel's application-level members: caption and flags, window state, position and style
 * bits, bar and ribbon visibility, and macro calls. It also covers what happens when workbooks are
 * closed in Excel directly rather than through TExcel. Results are checked through ITExcel,
 * through the application Host.Excel reads from the instance, and through TExcel.GetWindowLongPtr
 * on the window handle.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

namespace WELROFEN.Excel.Tests {

	/// <summary>The application, its window, macros and the user's closing.</summary>
	public class WindowTests {

		[Fact]
		public void SetsTheApplication() {
			ITExcel xl = Host.Start(1);
			xl.Caption = "  Prices ";
			// The caption setter trims surrounding spaces.
			Assert.Equal("Prices", xl.Caption);
			xl.DisplayAlerts = false;
			xl.ScreenUpdating = false;
			xl.UserControl = true;
			Assert.False(Host.Excel(xl).DisplayAlerts || Host.Excel(xl).ScreenUpdating);
			Assert.True(xl.UserControl);
			// The list separator follows the current culture.
			Assert.Equal(CultureInfo.CurrentCulture.TextInfo.ListSeparator, xl.ListSeparator);
			Assert.Matches(@"^\d+\.\d\d$", xl.Version);
			xl.Close();
		}

		[Fact]
		public void ShowsAndPlacesTheWindow() {
			ITExcel xl = Host.Start(1);
			IntPtr window = (IntPtr)xl.Handle;
			xl.Visible = true;
			Assert.True(Host.Excel(xl).Visible);
			xl.TopMost = true;
			// TopMost sets and clears bit 8 of the value read at index -20.
			Assert.Equal(8, (long)TExcel.GetWindowLongPtr(window, -20) & 8);
			xl.TopMost = false;
			Assert.Equal(0, (long)TExcel.GetWindowLongPtr(window, -20) & 8);
			xl.WindowState = 2;
			Assert.Equal(2, xl.WindowState);
			xl.Minimize();
			// WindowState reads 0 after Minimize, 1 after Restore and 2 after WindowMaximize.
			Assert.Equal(0, xl.WindowState);
			xl.Restore();
			Assert.Equal(1, xl.WindowState);
			xl.WindowMaximize();
			Assert.Equal(2, xl.WindowState);
			xl.Activate();
			Host.Excel(xl).Left = 300;
			Host.Excel(xl).Top = 30;
			Assert.Equal(new[] { 40, 400 }, ((int[])xl.Where).Take(2));
			long style = (long)TExcel.GetWindowLongPtr(window, -16);
			Assert.Equal(0x30000, style & 0x30000);
			xl.RemoveBarButtons(xl.Handle);
			// RemoveBarButtons clears the 0x30000 bits, which are checked as set first, and leaves
			// every other style bit as it was.
			Assert.Equal(style & ~0x30000, (long)TExcel.GetWindowLongPtr(window, -16));
			xl.Close();
		}

		[Fact]
		public void ShowsAndHidesBarsAndTheRibbon() {
			ITExcel xl = Host.Start(1);
			// VisibleObjects takes ints or bools and reads back as bools.
			xl.VisibleObjects = new[] { 0, 1, 0, 0 };
			Assert.Equal(new[] { false, true, false, false }, xl.VisibleObjects);
			xl.VisibleObjects = new[] { true, false, true, true };
			Assert.Equal(new[] { true, false, true, true }, xl.VisibleObjects);
			Assert.Equal(true, xl.ExecuteExcel4("SHOW.TOOLBAR(\"Ribbon\",False)"));
			// Hiding the ribbon through an Excel 4 macro shows up in the fourth element.
			Assert.False(((bool[])xl.VisibleObjects)[3]);
			xl.Close();
		}

		[Fact]
		public void RunsMacros() {
			ITExcel xl = Host.Start(1);
			object[] given = null;
			Host.Excel(xl).Macros["Total"] = args => given = args;
			xl.Run("Total");
			// A name alone, or in a one-element array, calls the macro with no arguments.
			Assert.Empty(given);
			xl.Run(new[] { "Total" });
			Assert.Empty(given);
			xl.Run(new object[] { "Total", 1, "two" });
			Assert.Equal(new object[] { 1, "two" }, given);
			xl.Run(Enumerable.Range(0, 13).Select(n => n == 0 ? "Total" : n.ToString()).ToArray());
			// Elements after the first are passed as arguments, up to twelve.
			Assert.Equal(12, given.Length);
			// Fourteen elements mean thirteen arguments, one more than allowed, and throw; an
			// unknown name throws ArgumentException.
			Assert.Contains("12 macro arguments", Assert.Throws<Exception>(() => xl.Run(new object[14])).Message);
			Assert.Throws<ArgumentException>(() => xl.Run("Missing"));
			xl.Close();
		}

		[Fact]
		public void ClosingTheLastWorkbookClosesExcel() {
			ITExcel xl = Host.Start(1);
			xl.AddBook(1);
			// Closing a workbook in Excel itself updates BookNames and BookName.
			Host.Excel(xl).Workbooks["Book2"].Close();
			Assert.Equal(new[] { "Book1" }, xl.BookNames);
			Assert.Equal("Book1", xl.BookName);
			Host.Excel(xl).Workbooks[1].Close();
			// Once the last workbook closes, Excel closes and Handle reads -1, so this test does
			// not call Close.
			Assert.Equal(-1, xl.Handle);
		}
	}
}
