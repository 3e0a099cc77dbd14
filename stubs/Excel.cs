// Stand-in for Microsoft Excel and its interop assembly (Microsoft.Office.Interop.Excel), which
// can't be had or run here: an in-memory Excel with only the members WELROFEN.Excel calls. Macros
// stand in for the workbooks' VBA, standard output for the printer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel {

	public enum XlHAlign { xlHAlignGeneral = 1, xlHAlignLeft = -4131, xlHAlignCenter = -4108, xlHAlignRight = -4152,
		xlHAlignFill = 5, xlHAlignJustify = -4130, xlHAlignCenterAcrossSelection = 7 }
	public enum XlWindowState { xlMaximized = -4137, xlMinimized = -4140, xlNormal = -4143 }
	public enum XlFileFormat { xlCSV = 6, xlCSVMSDOS = 24, xlCSVWindows = 23, xlDIF = 9, xlExcel5 = 39, xlExcel8 = 56,
		xlExcel12 = 50, xlExcel9795 = 43, xlHtml = 44, xlOpenXMLWorkbook = 51, xlOpenXMLWorkbookMacroEnabled = 52,
		xlSYLK = 2, xlTemplate = 17, xlTextMSDOS = 21, xlTextWindows = 20, xlWorkbookNormal = -4143, xlXMLSpreadsheet = 46 }
	public enum XlPasteType { xlPasteAll = -4104, xlPasteFormulas = -4123, xlPasteValues = -4163, xlPasteFormats = -4122,
		xlPasteComments = -4144 }
	public enum XlPasteSpecialOperation { xlPasteSpecialOperationNone = -4142, xlPasteSpecialOperationAdd = 2,
		xlPasteSpecialOperationSubtract = 3, xlPasteSpecialOperationMultiply = 4, xlPasteSpecialOperationDivide = 5 }
	public enum XlApplicationInternational { xlListSeparator = 5 }

	public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);
	public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);
	public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);
	public delegate void AppEvents_SheetActivateEventHandler(object Sh);
	public delegate void AppEvents_SheetChangeEventHandler(object Sh, Range Target);

	public class Application {
		static int windows = 0;
		internal Range Clipboard;
		internal bool Ribbon = true;

		public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
		public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
		public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
		public event AppEvents_SheetActivateEventHandler SheetActivate;
		public event AppEvents_SheetChangeEventHandler SheetChange;

		public Application() {
			Workbooks = new Workbooks(this);
			Hwnd = 0x10000 + ++windows;
			CommandBars = new Dictionary<string, CommandBar> { { "Ribbon", new CommandBar(this) } };
		}

		public Workbooks Workbooks { get; }
		public Workbook ActiveWorkbook { get; private set; }
		public Worksheet ActiveSheet { get { return ActiveWorkbook.ActiveSheet; } }
		public Window ActiveWindow { get { return ActiveWorkbook.Windows[1]; } }
		public Range Selection { get; internal set; }
		public Range Range { get { return ActiveSheet.Range; } }
		public int Hwnd { get; }
		public Dictionary<string, CommandBar> CommandBars { get; }
		/// <summary>The workbooks' VBA macros by name, each taking Run's arguments.</summary>
		public Dictionary<string, Func<object[], object>> Macros { get; } = new Dictionary<string, Func<object[], object>>();

		public string Caption { get; set; } = "Excel";
		public bool DisplayAlerts { get; set; } = true;
		public bool ScreenUpdating { get; set; } = true;
		public bool UserControl { get; set; }
		public bool Visible { get; set; }
		public bool EnableEvents { get; set; } = true;
		public int SheetsInNewWorkbook { get; set; } = 1;
		public XlWindowState WindowState { get; set; } = XlWindowState.xlNormal;
		public bool DisplayFormulaBar { get; set; } = true;
		public bool DisplayStatusBar { get; set; } = true;
		public bool DisplayScrollBars { get; set; } = true;
		public bool DisplayExcel4Menus { get; set; }
		public double Left { get; set; } = 30;
		public double Top { get; set; } = 15;
		public double Width { get; set; } = 720;
		public double Height { get; set; } = 450;

		public object ExecuteExcel4Macro(string String) {
			// Only SHOW.TOOLBAR for the ribbon is understood here, and it just flips the flag read
			// by CommandBarControl.Height; any other Excel 4 macro throws, unlike Excel, which
			// runs the whole XLM macro language.
			Match m = Regex.Match(String, @"^SHOW\.TOOLBAR\(""Ribbon"",(True|False)\)$", RegexOptions.IgnoreCase);
			if(!m.Success)
				throw new ArgumentException("Excel 4 macro not understood: " + String);
			Ribbon = m.Groups[1].Value.ToLower() == "true";
			return true;
		}

		public object Run(object Macro, params object[] Args) {
			Func<object[], object> macro;
			if(!Macros.TryGetValue((string)Macro, out macro))
				throw new ArgumentException("The macro '" + Macro + "' cannot be found.");
			return macro(Args);
		}

		public string get_International(XlApplicationInternational Index) {
			// Index is ignored, so every setting answers the current culture's list separator,
			// whereas Excel returns the setting that the index asks for.
			return CultureInfo.CurrentCulture.TextInfo.ListSeparator;
		}

		/// <summary>
		/// Quit here empties the book list at once, with no WorkbookBeforeClose event and no prompt
		/// to save, whereas Excel closes each book in turn and may ask about unsaved changes.
		/// </summary>
		public void Quit() {
			Workbooks.List.Clear();
			ActiveWorkbook = null;
			Selection = null;
		}

		internal void Activate(Workbook wb) {
			if(ActiveWorkbook == wb)
				return;
			ActiveWorkbook = wb;
			if(wb != null && WorkbookActivate != null)
				WorkbookActivate(wb);
		}

		internal void Opened(Workbook wb) {
			if(WorkbookOpen != null)
				WorkbookOpen(wb);
			Activate(wb);
		}

		internal bool Closing(Workbook wb) {
			bool cancel = false;
			if(WorkbookBeforeClose != null)
				WorkbookBeforeClose(wb, ref cancel);
			return cancel;
		}

		internal void SheetActivated(Worksheet sh) {
			if(SheetActivate != null)
				SheetActivate(sh);
		}

		internal void Changed(Worksheet sh, Range target) {
			if(SheetChange != null)
				SheetChange(sh, target);
		}
	}

	public class CommandBar {
		public CommandBar(Application app) {
			Controls = new Dictionary<int, CommandBarControl> { { 1, new CommandBarControl(app) } };
		}
		public Dictionary<int, CommandBarControl> Controls { get; }
	}

	public class CommandBarControl {
		readonly Application app;
		public CommandBarControl(Application app) { this.app = app; }
		/// <summary>The ribbon's height in points: its tabs and commands, or only its title row when hidden.</summary>
		public double Height { get { return app.Ribbon ? 143 : 25; } }
	}

	public class Window {
		readonly Workbook book;
		internal Window(Workbook book) { this.book = book; }
		public bool Visible { get; set; } = true;
		public void Activate() { book.Activate(); }
	}

	public class Workbooks {
		readonly Application app;
		internal readonly List<Workbook> List = new List<Workbook>();
		int added = 0;
		internal Workbooks(Application app) { this.app = app; }

		public int Count { get { return List.Count; } }
		public Workbook this[object index] {
			get { return index is int ? List[(int)index - 1] : List.First(b => b.Name.Equals((string)index, StringComparison.OrdinalIgnoreCase)); }
		}

		public Workbook Add() {
			Workbook wb = new Workbook(app, "Book" + ++added);
			for(int n = 1; n <= app.SheetsInNewWorkbook; n++)
				wb.Worksheets.Add("Sheet" + n);
			List.Add(wb);
			app.Activate(wb);
			return wb;
		}

		/// <summary>Reads a CSV file, a row a line and cells split on commas, into one sheet.</summary>
		public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null) {
			string path = Path.GetFullPath(Filename);
			Workbook wb = new Workbook(app, Path.GetFileName(path)) {
				FullName = path, ReadOnly = ReadOnly is bool && (bool)ReadOnly, FileFormat = XlFileFormat.xlCSV };
			Worksheet ws = wb.Worksheets.Add(Path.GetFileNameWithoutExtension(path));
			string[] lines = File.ReadAllLines(path);
			for(int r = 0; r < lines.Length; r++) {
				// A plain split on commas ignores quoting, so a quoted field holding a comma
				// becomes two cells, unlike Excel, which keeps such a field whole and also opens
				// formats other than CSV.
				string[] cells = lines[r].Split(',');
				for(int c = 0; c < cells.Length; c++) {
					double number;
					ws.Put(r + 1, c + 1, double.TryParse(cells[c], NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : (object)cells[c]);
				}
			}
			List.Add(wb);
			app.Opened(wb);
			return wb;
		}
	}

	public class Workbook {
		internal readonly Application App;
		internal readonly Names Names = new Names();

		internal Workbook(Application app, string name) {
			App = app;
			Name = FullName = name;
			Worksheets = new Sheets(this);
			Windows = new Dictionary<int, Window> { { 1, new Window(this) } };
		}

		public string Name { get; private set; }
		public string FullName { get; internal set; }
		public bool ReadOnly { get; internal set; }
		public XlFileFormat FileFormat { get; internal set; } = XlFileFormat.xlOpenXMLWorkbook;
		public Sheets Worksheets { get; }
		public Worksheet ActiveSheet { get; internal set; }
		public Dictionary<int, Window> Windows { get; }

		public void Activate() { App.Activate(this); }

		/// <summary>Writes the active sheet as CSV whatever the format; the book then takes that name.</summary>
		public void SaveAs(object Filename, object FileFormat, object Password = null, object WriteResPassword = null,
				object ReadOnlyRecommended = null, object CreateBackup = null) {
			// Password, WriteResPassword, ReadOnlyRecommended and CreateBackup are ignored and an
			// existing file is replaced silently, while Excel applies each of them and, with
			// DisplayAlerts on, asks before replacing a file.
			File.WriteAllLines((string)Filename, ActiveSheet.Lines(","));
			FullName = Path.GetFullPath((string)Filename);
			Name = Path.GetFileName(FullName);
			this.FileFormat = (XlFileFormat)FileFormat;
			ReadOnly = false;
		}

		public void Save() {
			if(ReadOnly)
				throw new IOException("'" + Name + "' is read-only. To save a copy, use another name.");
			File.WriteAllLines(FullName, ActiveSheet.Lines(","));
		}

		/// <summary>As the user's closing the book: WorkbookBeforeClose may cancel it.</summary>
		public void Close() {
			if(App.Closing(this) || !App.Workbooks.List.Remove(this) || App.ActiveWorkbook != this)
				return;
			App.Activate(null);
			if(App.Workbooks.Count > 0)
				App.Activate(App.Workbooks.List.Last());
		}
	}

	public class Sheets {
		readonly Workbook book;
		internal readonly List<Worksheet> List = new List<Worksheet>();
		internal Sheets(Workbook book) { this.book = book; }

		public int Count { get { return List.Count; } }
		public Worksheet this[object index] {
			get { return index is int ? List[(int)index - 1] : List.First(s => s.Name.Equals((string)index, StringComparison.OrdinalIgnoreCase)); }
		}

		internal Worksheet Add(string name) {
			Worksheet ws = new Worksheet(book, name);
			List.Add(ws);
			if(book.ActiveSheet == null)
				book.ActiveSheet = ws;
			return ws;
		}
	}

	/// <summary>Defined names; each then works as an address.</summary>
	public class Names : Dictionary<string, Range> {
		internal Names() : base(StringComparer.OrdinalIgnoreCase) {}
		public new void Add(string Name, Range RefersTo) { this[Name] = RefersTo; }
	}

	public class Worksheet {
		internal const int MaxRows = 1048576, MaxColumns = 16384;
		static readonly Regex a1 = new Regex(@"^\$?([A-Z]{0,3})\$?(\d*)(:\$?([A-Z]{0,3})\$?(\d*))?$", RegexOptions.IgnoreCase);
		internal readonly Workbook Book;
		internal readonly Dictionary<(int, int), object> Values = new Dictionary<(int, int), object>();
		internal readonly Dictionary<(int, int, string), object> Formats = new Dictionary<(int, int, string), object>();
		internal readonly Dictionary<int, double> ColumnWidths = new Dictionary<int, double>(), RowHeights = new Dictionary<int, double>();
		internal readonly HashSet<int> HiddenColumns = new HashSet<int>();

		internal Worksheet(Workbook book, string name) {
			Book = book;
			Name = name;
		}

		public string Name { get; set; }
		public Names Names { get { return Book.Names; } }
		/// <summary>The whole sheet, indexed by address.</summary>
		public Range Range { get { return new Range(this, 1, 1, MaxRows, MaxColumns); } }

		public Range UsedRange {
			get {
				if(Values.Count == 0)
					return new Range(this, 1, 1, 1, 1);
				return new Range(this, Values.Keys.Min(k => k.Item1), Values.Keys.Min(k => k.Item2),
					Values.Keys.Max(k => k.Item1), Values.Keys.Max(k => k.Item2));
			}
		}

		public void Select() { Activate(); }

		public void Activate() {
			Book.Activate();
			if(Book.ActiveSheet == this)
				return;
			Book.ActiveSheet = this;
			Book.App.SheetActivated(this);
		}

		public void Delete() {
			Book.Worksheets.List.Remove(this);
			if(Book.ActiveSheet == this)
				Book.Worksheets.List[0].Activate();
		}

		/// <summary>Pastes the clipboard at the selection's top-left cell.</summary>
		public void Paste() {
			Range at = Book.App.Selection;
			new Range(this, at.Row, at.Column, at.Row, at.Column).PasteSpecial();
		}

		/// <summary>The printer: the used cells go to standard output, a line a row.</summary>
		public void PrintOutEx() {
			foreach(string line in Lines("\t"))
				Console.WriteLine(line);
		}

		internal IEnumerable<string> Lines(string separator) {
			Range used = UsedRange;
			for(int r = used.Row; r <= used.LastRow; r++)
				yield return string.Join(separator, Enumerable.Range(used.Column, used.Columns.Count)
					.Select(c => Convert.ToString(Get(r, c), CultureInfo.InvariantCulture)));
		}

		internal object Get(int row, int column) {
			object value;
			Values.TryGetValue((row, column), out value);
			return value;
		}

		/// <summary>Numbers are kept as double, as Excel does; an empty string or null empties the cell.</summary>
		internal void Put(int row, int column, object value) {
			TypeCode type = Convert.GetTypeCode(value);
			if(type >= TypeCode.SByte && type <= TypeCode.Decimal)
				value = Convert.ToDouble(value);
			if(value == null || "".Equals(value))
				Values.Remove((row, column));
			else
				Values[(row, column)] = value;
		}

		/// <summary>"A1", "B2:D5", "$A$1:$B$2", whole columns "C:C", whole rows "3:3", or a defined name.</summary>
		internal Range Find(string address) {
			Range named;
			if(Names.TryGetValue(address, out named))
				return named;
			Match m = a1.Match(address.Trim());
			bool pair = m.Groups[3].Success;
			string c1 = m.Groups[1].Value, r1 = m.Groups[2].Value;
			string c2 = pair ? m.Groups[4].Value : c1, r2 = pair ? m.Groups[5].Value : r1;
			if(!m.Success || (c1 == "") != (c2 == "") || (r1 == "") != (r2 == "") || (!pair && (c1 == "" || r1 == "")) || (c1 == "" && r1 == ""))
				throw new ArgumentException("'" + address + "' is not a range address.");
			int top = r1 == "" ? 1 : int.Parse(r1), bottom = r2 == "" ? MaxRows : int.Parse(r2);
			int left = c1 == "" ? 1 : ColumnNumber(c1), right = c2 == "" ? MaxColumns : ColumnNumber(c2);
			return new Range(this, Math.Min(top, bottom), Math.Min(left, right), Math.Max(top, bottom), Math.Max(left, right));
		}

		static int ColumnNumber(string letters) {
			int number = 0;
			foreach(char ch in letters.ToUpper())
				number = number * 26 + ch - 'A' + 1;
			return number;
		}

		internal static string ColumnLetters(int number) {
			string letters = "";
			for(; number > 0; number = (number - 1) / 26)
				letters = (char)('A' + (number - 1) % 26) + letters;
			return letters;
		}
	}

	public class Range {
		static readonly string[] formatNames = { "Color", "ColorIndex", "Bold", "Italic", "FontName", "Size",
			"LineStyle", "Weight", "NumberFormat", "HorizontalAlignment" };
		internal readonly Worksheet Sheet;
		internal readonly int LastRow, LastColumn;
		readonly char counts; // 'r' for Rows, 'c' for Columns, else cells

		internal Range(Worksheet sheet, int row, int column, int lastRow, int lastColumn, char counts = ' ') {
			Sheet = sheet;
			Row = row;
			Column = column;
			LastRow = lastRow;
			LastColumn = lastColumn;
			this.counts = counts;
		}

		/// <summary>An address within the range's sheet.</summary>
		public Range this[object address] { get { return Sheet.Find((string)address); } }
		public int Row { get; }
		public int Column { get; }
		public Range Rows { get { return new Range(Sheet, Row, Column, LastRow, LastColumn, 'r'); } }
		public Range Columns { get { return new Range(Sheet, Row, Column, LastRow, LastColumn, 'c'); } }
		public int Count {
			get {
				int rows = LastRow - Row + 1, columns = LastColumn - Column + 1;
				return counts == 'r' ? rows : counts == 'c' ? columns : rows * columns;
			}
		}
		public string Address {
			get {
				string first = "$" + Worksheet.ColumnLetters(Column) + "$" + Row;
				return Row == LastRow && Column == LastColumn ? first : first + ":$" + Worksheet.ColumnLetters(LastColumn) + "$" + LastRow;
			}
		}

		/// <summary>One cell reads as its value, more as a 1-based object[,]. A 2-D array is written
		/// from the top-left cell, anything else into every cell.</summary>
		public object Value2 {
			get {
				if(Row == LastRow && Column == LastColumn)
					return Sheet.Get(Row, Column);
				object[,] values = (object[,])Array.CreateInstance(typeof(object), new[] { LastRow - Row + 1, LastColumn - Column + 1 }, new[] { 1, 1 });
				Each((r, c) => values[r - Row + 1, c - Column + 1] = Sheet.Get(r, c));
				return values;
			}
			set {
				Array array = value as Array;
				// The whole array is written from the top-left cell whatever the range's size,
				// whereas Excel fills only the range, drops extra array items and shows #N/A where
				// the array is too small.
				if(array != null && array.Rank == 2) {
					for(int r = 0; r < array.GetLength(0); r++)
						for(int c = 0; c < array.GetLength(1); c++)
							Sheet.Put(Row + r, Column + c, array.GetValue(r + array.GetLowerBound(0), c + array.GetLowerBound(1)));
				} else
					Each((r, c) => Sheet.Put(r, c, value));
				// SheetChange is raised even when EnableEvents is false, a property this stub
				// never reads; Excel raises no events while it is false.
				Sheet.Book.App.Changed(Sheet, this);
			}
		}

		public Interior Interior { get { return new Interior(this); } }
		public Font Font { get { return new Font(this); } }
		public Borders Borders { get { return new Borders(this); } }
		public string NumberFormat { get { return (string)Get("NumberFormat", "General"); } set { Set("NumberFormat", value); } }
		public int HorizontalAlignment { get { return (int)Get("HorizontalAlignment", (int)XlHAlign.xlHAlignGeneral); } set { Set("HorizontalAlignment", value); } }

		public double ColumnWidth {
			get { double width; return Sheet.ColumnWidths.TryGetValue(Column, out width) ? width : 8.43; }
			set { for(int c = Column; c <= LastColumn; c++) Sheet.ColumnWidths[c] = value; }
		}

		public double RowHeight {
			get { double height; return Sheet.RowHeights.TryGetValue(Row, out height) ? height : 15; }
			set { for(int r = Row; r <= LastRow; r++) Sheet.RowHeights[r] = value; }
		}

		/// <summary>Hides or shows the range's columns.</summary>
		public bool Hidden {
			get { return Sheet.HiddenColumns.Contains(Column); }
			// Only columns are tracked here, whereas Excel's Hidden also hides whole rows and
			// fails on a range that is neither whole rows nor whole columns.
			set {
				for(int c = Column; c <= LastColumn; c++)
					if(value)
						Sheet.HiddenColumns.Add(c);
					else
						Sheet.HiddenColumns.Remove(c);
			}
		}

		public void Select() {
			Sheet.Activate();
			Sheet.Book.App.Selection = this;
		}

		public void Copy() { Sheet.Book.App.Clipboard = this; }

		/// <summary>Pastes the clipboard from this range's top-left cell.</summary>
		public object PasteSpecial(XlPasteType Paste = XlPasteType.xlPasteAll,
				XlPasteSpecialOperation Operation = XlPasteSpecialOperation.xlPasteSpecialOperationNone,
				object SkipBlanks = null, object Transpose = null) {
			Range source = Sheet.Book.App.Clipboard;
			bool values = Paste != XlPasteType.xlPasteFormats && Paste != XlPasteType.xlPasteComments;
			bool formats = Paste == XlPasteType.xlPasteAll || Paste == XlPasteType.xlPasteFormats;
			bool transpose = Transpose is bool && (bool)Transpose;
			var copiedValues = new Dictionary<(int, int), object>(source.Sheet.Values);
			var copiedFormats = new Dictionary<(int, int, string), object>(source.Sheet.Formats);
			source.Each((r, c) => {
				int row = Row + (transpose ? c - source.Column : r - source.Row);
				int column = Column + (transpose ? r - source.Row : c - source.Column);
				object value;
				if(!copiedValues.TryGetValue((r, c), out value) && SkipBlanks is bool && (bool)SkipBlanks)
					return;
				if(values)
					Sheet.Put(row, column, Operate(Sheet.Get(row, column), value, Operation));
				if(formats)
					foreach(string name in formatNames) {
						object format;
						if(copiedFormats.TryGetValue((r, c, name), out format))
							Sheet.Formats[(row, column, name)] = format;
						else
							Sheet.Formats.Remove((row, column, name));
					}
			});
			return true;
		}

		static object Operate(object target, object value, XlPasteSpecialOperation operation) {
			if(operation == XlPasteSpecialOperation.xlPasteSpecialOperationNone || !(target == null || target is double) || !(value == null || value is double))
				return value;
			double a = target == null ? 0 : (double)target, b = value == null ? 0 : (double)value;
			switch(operation) {
				case XlPasteSpecialOperation.xlPasteSpecialOperationAdd:
					return a + b;
				case XlPasteSpecialOperation.xlPasteSpecialOperationSubtract:
					return a - b;
				case XlPasteSpecialOperation.xlPasteSpecialOperationMultiply:
					return a * b;
				default:
					// Dividing by a zero or empty cell gives infinity or NaN here, where Excel
					// writes a #DIV/0! error.
					return a / b;
			}
		}

		internal void Each(Action<int, int> action) {
			for(int r = Row; r <= LastRow; r++)
				for(int c = Column; c <= LastColumn; c++)
					action(r, c);
		}

		/// <summary>A format reads from the top-left cell, a new cell having Excel's default.</summary>
		internal object Get(string name, object initial) {
			object value;
			return Sheet.Formats.TryGetValue((Row, Column, name), out value) ? value : initial;
		}

		internal void Set(string name, object value) {
			Each((r, c) => Sheet.Formats[(r, c, name)] = value);
		}
	}

	public class Interior {
		readonly Range range;
		internal Interior(Range range) { this.range = range; }
		public object Color { get { return range.Get("Color", 16777215.0); } set { range.Set("Color", value); } }
		public int ColorIndex { get { return (int)range.Get("ColorIndex", -4142); } set { range.Set("ColorIndex", value); } }
	}

	public class Font {
		readonly Range range;
		internal Font(Range range) { this.range = range; }
		public bool Bold { get { return (bool)range.Get("Bold", false); } set { range.Set("Bold", value); } }
		public bool Italic { get { return (bool)range.Get("Italic", false); } set { range.Set("Italic", value); } }
		public string Name { get { return (string)range.Get("FontName", "Calibri"); } set { range.Set("FontName", value); } }
		public double Size { get { return (double)range.Get("Size", 11.0); } set { range.Set("Size", value); } }
	}

	public class Borders {
		readonly Range range;
		internal Borders(Range range) { this.range = range; }
		public int LineStyle { get { return (int)range.Get("LineStyle", -4142); } set { range.Set("LineStyle", value); } }
		public int Weight { get { return (int)range.Get("Weight", 2); } set { range.Set("Weight", value); } }
	}
}
