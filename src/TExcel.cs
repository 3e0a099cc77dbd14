/*
 * Wraps a running Excel instance, through Office interop and a few Win32 window calls, as a
 * COM-visible object. It caches the application, its workbook collection, the working workbook,
 * that workbook's sheets, a current sheet and a current range. Most formatting and value members
 * act on the cached range, so a caller first picks a sheet and a range (Sheet, Range, Select,
 * GetRange) and then reads or writes. Event handlers refresh the cached references when Excel
 * opens or activates a workbook or activates a sheet. When MatrixDataRange is set, a sheet change
 * re-reads that range and raises the change events. The Win32 calls reposition the Excel window,
 * change its z-order and edit its style bits.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace WELROFEN.Excel {

	using Excel = Microsoft.Office.Interop.Excel; 

	[Guid("A6AD5F80-AAB6-41C6-B582-5CB007739376"),
	ClassInterface(ClassInterfaceType.None),
	ProgId("WELROFEN.Excel.TExcel"),
	ComSourceInterfaces(typeof(ITExcelEvents))
	] 
	public partial class TExcel: ITExcel {

		/// <summary>
		/// Raised together from excel_SheetChange with the values of MatrixDataRange, in the order
		/// DataChanged, CellDataChanged, SheetDataChanged.
		/// </summary>
		public event DataChangedEvent DataChanged;
		public event CellDataChangedEvent CellDataChanged;
		public event SheetDataChangedEvent SheetDataChanged;
		/// <summary>
		/// Raised from excel_SheetActivate after the cached sheet has been refreshed.
		/// </summary>
		public event SheetActivatedEvent SheetActivated;

		/// <summary>
		/// The data argument carries the Value2 of the watched range: a single value for one cell,
		/// or a 2-D array for several cells.
		/// </summary>
		public delegate void DataChangedEvent(object data);
		public delegate void CellDataChangedEvent(object data);
		public delegate void SheetDataChangedEvent();
		public delegate void SheetActivatedEvent();

		/// <summary>
		/// Used by TopMost with SWP_NOMOVE|SWP_NOSIZE, so only the z-order changes and the position
		/// and size arguments are ignored.
		/// </summary>
		[DllImport("user32.dll")] 
		public static extern int SetWindowPos(System.IntPtr hwnd, 
			System.IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int wFlags);
		
		/// <summary>
		/// Used by the Where setter; takes x, y, width and height in screen pixels.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)] 
		public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
		
		/// <summary>
		/// Feeds ProcessId with the id of the process that owns the Excel window.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint pdwProcessId);
		/// <summary>
		/// Called by MinimizeWindow with SW_SHOWMINNOACTIVE, which minimizes a window without
		/// activating it.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
		private const int SW_SHOWMINNOACTIVE = 7;
		
		// windows basic style handling
		[DllImport("user32.dll", EntryPoint = "GetWindowLong")]
		static extern IntPtr GetWindowLongPtr32(IntPtr hWnd, int nIndex);

		/// <summary>
		/// The GetWindowLongPtr entry point exists only in 64-bit user32, so the wrappers below
		/// choose between the two imports.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
		static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
		private static extern Int32 SetWindowLong32(IntPtr hWnd, int nIndex, Int32 dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
		private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		/// <summary>
		/// An IntPtr size of 8 means a 64-bit process and uses GetWindowLongPtr; otherwise it uses
		/// the 32-bit GetWindowLong.
		/// </summary>
		public static IntPtr GetWindowLongPtr(IntPtr hWnd, int nIndex)
		{
			if (IntPtr.Size == 8)
				return GetWindowLongPtr64(hWnd, nIndex);
			return GetWindowLongPtr32(hWnd, nIndex);
		}
		public static IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
		{
			if (IntPtr.Size == 8)
				return SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
			// On 32-bit the new value is narrowed to Int32 and the old value is widened back into
			// an IntPtr.
			return new IntPtr(SetWindowLong32(hWnd, nIndex, dwNewLong.ToInt32()));
		}

		// The Win32 constants HWND_TOPMOST and HWND_NOTOPMOST:
        public IntPtr HWND_TOPMOST = new IntPtr(-1);
        /// <summary>
        /// These are the Win32 special handles passed as hWndInsertAfter: -1 places the window
        /// above all non-topmost windows and -2 moves it back among them.
        /// </summary>
        public IntPtr HWND_NOTOPMOST = new IntPtr(-2);

        // The Win32 constants SWP_NOSIZE and SWP_NOMOVE:
        public int SWP_NOSIZE = 0x0001;
        public int SWP_NOMOVE = 0x0002;
		// end extern functions declarations.

		// Windows styles
		private const int GWL_STYLE = -16;
		/// <summary>
		/// RemoveBarButtons clears the minimize and maximize bits from GWL_STYLE.
		/// </summary>
		private const uint WS_MINIMIZEBOX = 0x00020000;
		private const uint WS_MAXIMIZEBOX = 0x00010000;
		private const uint WS_SYSMENU = 0x00080000;


		/// <summary>
		/// Cached interop references shared by nearly every member. The workbook and sheet handlers
		/// overwrite them, and GetSheetObject, Range, Select and GetRange replace sheet and range
		/// as side effects.
		/// </summary>
		private Excel.Application excel = null;
		private Excel.Workbooks books = null;
		private Excel.Workbook book = null;
		private Excel.Sheets sheets = null;
		private Excel.Worksheet sheet = null;
		private Excel.Range range = null;

		/// <summary>
		/// Holds the last state requested through TopMost; the window's actual z-order is never
		/// read back.
		/// </summary>
		private bool topMost;

		/// <summary>
		/// The alphabet used as base-26 digits by GetColName and SSColName.
		/// </summary>
		private const string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		/// <summary>
		/// Full path of the last workbook Excel reported as opened; SaveAs and SaveAsInq use it
		/// when given a blank file name.
		/// </summary>
		string openedFile = null;

		/// <summary>
		/// Takes the last item of the 1-based Workbooks collection as the book just opened, and
		/// its file as the last opened file.
		/// </summary>
		void Excel_WorkbookOpen(Excel.Workbook Wb) {
			book = excel.Workbooks[excel.Workbooks.Count];
			openedFile = Wb.FullName;
		}

		public string ActiveCell {
			// Write-only. Selects an address on Excel's active sheet and leaves the cached range
			// unchanged.
			set { excel.Range[value].Select(); }
		}

		public int BackColorIndex {			
			// Reads and writes the palette colour index of the cached range, not of the selection.
			get { return (int)range.Interior.ColorIndex;  }
			set { range.Interior.ColorIndex = value;  }
		}

		/// <summary>
		/// Returns {R, G, B} taken from BackGroundColor. The setter needs at least three entries,
		/// each 0-255 as Color.FromArgb requires; for example, {255, 0, 0} paints the range red.
		/// </summary>
		public int[] BackColor {			
			get { 
				System.Drawing.Color xc = BackGroundColor;
				int[] tuple = {xc.R, xc.G, xc.B};
				return tuple;
			}
			set { 
				BackGroundColor = System.Drawing.Color.FromArgb(value[0], value[1], value[2]);  
			}
		}

		public System.Drawing.Color BackGroundColor {			
			// The OLE colour order is BGR, so pure red maps to 255 and pure blue maps to 16711680.
			get { return System.Drawing.ColorTranslator.FromOle(Convert.ToInt32(range.Interior.Color));  }
			set { range.Interior.Color = System.Drawing.ColorTranslator.ToOle(value);  }
		}

		public string BookName { 
			get { return book.Name; } 
		}

		/// <summary>
		/// The Workbooks collection is 1-based, hence books[1+i]. Names are listed in collection
		/// order.
		/// </summary>
		public string[] BookNames { 
			get { 
				string[] names = new string[books.Count]; 
				for(int i=0; i<books.Count; i++) names[i] = books[1+i].Name;
				return names; 
			} 
		}

		/// <summary>
		/// Applies to the whole Borders collection of the cached range, so every edge gets the same
		/// line style.
		/// </summary>
		public int BorderLineStyle {			
			get { return (int)range.Borders.LineStyle;  }
			set { range.Borders.LineStyle = value;  }
		}

		public int BorderWeight {	
			get { 
				return (int)range.Borders.Weight;
			}
			set { range.Borders.Weight = value;  }
		}

		public string Caption {
			get { return excel.Caption; }
			// The new caption is trimmed before it is applied.
			set { excel.Caption = value.Trim(); }
		}

		public bool DisplayAlerts { 
			get { return excel.DisplayAlerts ;} 
			set {  excel.DisplayAlerts = value; }
	
		}

		public bool FontBold {			
			get { 
				return (bool)range.Font.Bold; 
			}
			set { range.Font.Bold = value;  }
		}
		
		public bool FontItalic {			
			get { 
				return (bool)range.Font.Italic; 
			}
			set { range.Font.Italic = value;  }
		}

		public string FontName {		
			get { 
				return (string)range.Font.Name; 
			}
			set { range.Font.Name = value;  }
		}

		public int FontSize {
			
			get { 
				return (int)range.Font.Size; 
			}
			set { range.Font.Size = value; }
		}

		public string Format {
			get { return (string)range.NumberFormat; }
			set { range.NumberFormat = value; }
		}

		public int Handle {
			// Returns -1 before an application has been attached. Other members use this value as
			// the window handle.
			get { return (excel!=null) ? excel.Hwnd : -1;  }
		}

		public string HorizontalAlignment {
			
			get { 
				// Maps Excel's alignment constants to lowercase names. Any constant not listed
				// reads back as "general".
				switch((int)range.HorizontalAlignment) {
					case (int)Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight:
						return "right"; 
					case (int)Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft:
						return "left"; 
					case (int)Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignJustify:
						return "justify"; 
					case (int)Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter:
						return "center"; 
					case (int)Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignGeneral:
						return "general"; 
					case (int)Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignFill:
						return "fill"; 
					case (int)Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenterAcrossSelection:
						return "centeracross"; 
					default:
						return "general";
				}
			}
			set {
				int val = -1;
				// Matching trims the name and ignores case, so " Center " works. Unknown names set
				// general alignment.
				switch(value.Trim().ToLower()) {
					case "right":
						val = (int)Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
						break;
					case "left":
						val = (int)Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
						break;
					case "justify":
						val = (int)Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignJustify;
						break;
					case "center":
						val = (int)Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
						break;
					case "general":
						val = (int)Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignGeneral;
						break;
					case "fill":
						val = (int)Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignFill;
						break;
					case "centeracross":
						val = (int)Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenterAcrossSelection;
						break;
					default:
						val = (int)Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignGeneral;
						break;
				}
				range.HorizontalAlignment = val; 
			}
		}

		public string ListSeparator {
			get {
				// Returns the list separator from Excel's international settings, for example ","
				// or ";".
				return excel.get_International(Microsoft.Office.Interop.Excel.XlApplicationInternational.xlListSeparator);
			}
		}

		/// <summary>
		/// Address watched by excel_SheetChange. It must hold a string before sheet changes arrive,
		/// because the handler trims it; a blank value turns the watching off.
		/// </summary>
		public string MatrixDataRange { get; set; }

		/// <summary>
		/// Same as Format: both read and write the NumberFormat of the cached range.
		/// </summary>
		public string NumberFormat {
			get { return (string)range.NumberFormat; }
			set { range.NumberFormat = value; }
		}

		public object Range {
			// Write-only. Replaces the cached range that the formatting and copy members act on.
			set { range = GetRangeObject(value); }
		}

		public bool ScreenUpdating { 
			get { return excel.ScreenUpdating ;} 
			set {  excel.ScreenUpdating = value; }
	
		}

		/// <summary>
		/// The getter returns the cached sheet's name. The setter takes a 1-based index, a name, or
		/// "" for the active sheet, through GetSheetObject.
		/// </summary>
		public object Sheet {
			get { return sheet.Name; } 
			set { sheet = GetSheetObject(value); } 
		}

		public string SheetName {
			get { return sheet.Name; }
			set {
				// Keeps at most the first 30 characters, so a 40-character name is stored as its
				// first 30.
				value = value.Substring(0, Math.Min(30, value.Length));
				sheet.Name = value;
			}
		}

		public string[] SheetNames { 
			get { 
				string[] names = new string[sheets.Count];
				// Sheets is 1-based. Each item is cast to Worksheet.
				for(int i=0; i<sheets.Count; i++) names[i] = ((Excel.Worksheet)sheets[1+i]).Name;
				return names; 
			} 
		}

		public bool TopMost {
			get { return topMost; }
			set {
				topMost = value;
				// When setting topmost, SetWindowPos is called twice with the same arguments.
				// Clearing topmost passes HWND_NOTOPMOST once.
				if(topMost) {
					SetWindowPos((System.IntPtr)excel.Hwnd,HWND_TOPMOST, (int)excel.Left, (int)excel.Top, (int)excel.Width, (int)excel.Height, SWP_NOMOVE|SWP_NOSIZE);
					SetWindowPos((System.IntPtr)excel.Hwnd,HWND_TOPMOST, (int)excel.Left, (int)excel.Top, (int)excel.Width, (int)excel.Height, SWP_NOMOVE|SWP_NOSIZE);
				} else  
					SetWindowPos((System.IntPtr)excel.Hwnd,HWND_NOTOPMOST, (int)excel.Left, (int)excel.Top, 0, 0, SWP_NOMOVE|SWP_NOSIZE);
			}
		}

		public Object UsedRange {
			get {
				return GetUsedRange("");
			}
		}

		public bool UserControl { 
			get { return excel.UserControl ;} 
			set {  excel.UserControl = value; }
	
		}

		public object Value {
			get { 
				try {
					Excel.Range exrl;
					// Works on Excel's current selection, not on the cached range. It returns null
					// when the selection is not a range, such as a chart, or when any call fails.
					if (excel.Selection is Excel.Range) {
						exrl = excel.Selection;
						return exrl.Value2;
					}
					return null;
				} catch {
					return null;
				}
			}
			set {
				try {
					Excel.Range exrl;
					// Null values are ignored, and failures are swallowed silently.
					if (excel.Selection is Excel.Range && value !=null) {
						exrl = excel.Selection;
						exrl.Value2=value;
					}					
				} catch {}
			}
		}
		
		public string Version { 
			get {
				Version v = Assembly.GetExecutingAssembly().GetName().Version;
				// Formats the assembly version as Major.Minor with a two-digit minor, so version
				// 1.5 gives "1.05".
				return v.Major.ToString() + "." + v.Minor.ToString("D2");
			} 
		}

		public bool Visible { 
			get {
				return excel.Visible ;} 
			set {
				excel.Visible = value; 
				// After the visibility change, TopMost is set to true and then back to its old
				// value, which reissues the z-order calls.
				bool wasTopMost = TopMost;
				TopMost = true;
				TopMost = wasTopMost;
			}
		}

		public object VisibleObjects {

			get { 
				// The flags are formula bar, status bar, scroll bars and ribbon. Slot 3 is first
				// filled from the Excel 4 menus and then overwritten by a ribbon test: the ribbon
				// counts as shown when its first control is taller than 100 points.
				bool [] visible = new bool[4];
				visible[0] = excel.DisplayFormulaBar;
				visible[1] = excel.DisplayStatusBar;
				visible[2] = excel.DisplayScrollBars;
				visible[3] = excel.DisplayExcel4Menus;
				visible[3] = excel.CommandBars["Ribbon"].Controls[1].Height > 100;
				
				return visible; 
			} 

			set {
				// The setter activates the cached workbook first, so the display settings apply to
				// it. The converted value needs at least four entries, and the ribbon is shown or
				// hidden with an XLM SHOW.TOOLBAR call.
				ActivateWorkbook(book.Name);
				bool [] visible = Extensions.ConvertToBoolVec(value);
				excel.DisplayFormulaBar = visible[0];
				excel.DisplayStatusBar = visible[1];
				excel.DisplayScrollBars = visible[2];
				if(visible[3])
					excel.ExecuteExcel4Macro("SHOW.TOOLBAR(\"Ribbon\",True)");
				else
					excel.ExecuteExcel4Macro("SHOW.TOOLBAR(\"Ribbon\",False)");
				}
		}

		public Object Where { 
			get { 
				// Converts points to 96-dpi pixels by dividing by 0.75; a Top of 300 points gives
				// 400. Order is {top, left, height, width}.
				int[] rect = {(int)Math.Floor(excel.Top/0.75), 
					(int)Math.Floor(excel.Left/0.75), 
					(int)Math.Floor(excel.Height/0.75), 
				(int)Math.Floor(excel.Width/0.75)};
				return  rect;
			} 

			set { 			
				// Input order is {top, left, height, width}, scaled by the DPI factor. MoveWindow
				// wants x, y, width, height, so the indices are 1, 0, 3, 2. At 120 dpi (factor
				// 1.25), {100, 200, 400, 600} gives x=250, y=125, width=750, height=500.
				double dpiFactor = GetDPIFactor();
				
				//Default values
				int[] rect = {40,500,400,600}; 
				
				// Values that are not int[], double[] or object[] leave the default rectangle {40,
				// 500, 400, 600} in place.
				if(value is int[])
					rect = (int[])value;
				else if(value is double[])
					rect = Extensions.ConvertToIntVec((double[])value);
				else if(value is object[])
					rect = Extensions.ConvertToIntVec((object[])value);
				
				// Two entries mean move only: the current height and width are read back from the
				// Where getter and scaled again with the same factor.
				if(2==rect.Length) {				
					int[] crect = (int[])Where; // {top,left, height, width}
					MoveWindow((System.IntPtr)Handle, (int)Math.Floor(dpiFactor*rect[1]), 
						(int)Math.Floor(dpiFactor*rect[0]), 
						(int)Math.Floor(dpiFactor*crect[3]), 
						(int)Math.Floor(dpiFactor*crect[2]),
						true);
				} else 
					MoveWindow((System.IntPtr)Handle, (int)Math.Floor(dpiFactor*rect[1]), 
						(int)Math.Floor(dpiFactor*rect[0]), 
						(int)Math.Floor(dpiFactor*rect[3]), 
						(int)Math.Floor(dpiFactor*rect[2]),
						true);
			}
		}
		
		public int WindowState { 
			get {
				// Codes are 0 for minimized, 1 for normal and 2 for maximized. Other Excel states
				// read as 1, and other codes set normal.
				switch(excel.WindowState) {
					case Excel.XlWindowState.xlNormal:
						return 1;
					case Excel.XlWindowState.xlMinimized:
						return 0;
					case Excel.XlWindowState.xlMaximized:
						return 2;
					default:
						return 1;
				}
			} 
			set {
				switch (value) {
					case 0: // minimized
						excel.WindowState = Excel.XlWindowState.xlMinimized;
						break;
					case 1: // normal
						excel.WindowState = Excel.XlWindowState.xlNormal;
						break;
					case 2: // maximized
						excel.WindowState = Excel.XlWindowState.xlMaximized;
						break;
					default:
						excel.WindowState = Excel.XlWindowState.xlNormal;
						break;
				}
			}
		}
		
		public bool WorkbookVisible { 
			get {
				// Uses the first window of the cached workbook only.
				return book.Windows[1].Visible;
			}
			set {
				book.Windows[1].Visible = value;
			}
		}
		
		/// <summary>
		/// Returns {firstRow, firstColumn, lastRow, lastColumn}, for example "B2:D5" gives {2, 2,
		/// 5, 4}. Any failure returns four zeros. RCtoA1 performs the reverse.
		/// </summary>
		public int[] A1toRC(string address) {
			try {
				int [] values = new int[4];
				Excel.Range rg = GetRangeObject(address);
				values[0] = rg.Row;
				values[1] = rg.Column;
				values[2] = values[0] + rg.Rows.Count - 1;
				values[3] = values[1] + rg.Columns.Count - 1;
				return values;
			} catch {
				return new int[4];
			}
		}

		public void Activate() {
			excel.ActiveWindow.Activate(); 
		}

		public void ActivateCurrentWorkbook() {
			book.Activate(); 
		}

		public void ActivateWorkbook(string workbookName) {
			// Only the file name is used, so "dir\a.xlsx" activates the open workbook named
			// "a.xlsx".
			string bookFileName = Path.GetFileName(workbookName);
			books[bookFileName].Activate();
		}

		public void ActivateWorksheet(string sheetName) {
			((Excel.Worksheet)sheets[sheetName]).Activate();
		}

 		public void AddBook(int nb) {
			// Temporarily changes Excel's sheets-per-new-workbook setting so the added workbook
			// has nb sheets, then puts the setting back.
			int sheetsInNewWorkbook = excel.SheetsInNewWorkbook;
			excel.SheetsInNewWorkbook = nb;
			books.Add();
			excel.SheetsInNewWorkbook = sheetsInNewWorkbook;
		}

		public void AddNamedRange(string name, string rangeAddress) {
			Excel.Range rg = GetRangeObject(rangeAddress);
			((Excel.Worksheet)excel.ActiveWorkbook.ActiveSheet).Names.Add(name, rg);
		}


		public void Copy() { 
			// Copies the cached range to the clipboard, for Paste or PasteSpecial.
			range.Copy();
		}

		public void DeleteSheet(string sht) {
			Excel.Worksheet ws = GetSheetObject(sht); 
			ws.Delete();
		}

		public object ExecuteExcel4(string command) {
			return excel.ExecuteExcel4Macro(command);
		}

		/// <summary>
		/// Converts a 1-based column number to letters in bijective base 26. For 28: the first
		/// digit (27 % 26 = 1) is 'B', the remaining 1 gives 'A', so the result is "AB". For 26 the
		/// result is "Z". Zero or a negative number gives an empty string.
		/// </summary>
		public string GetColName(int number) {
            string res = String.Empty;
            while (number > 0)
            {
                int nu = (number - 1) % letters.Length;
                res = Convert.ToChar(65 + nu).ToString() + res; 
                number = (number - nu) / letters.Length;
            }
            return res;
		}

		/// <summary>
		/// Also replaces the cached sheet. cols is one int or an int[]. Widths are rounded to whole
		/// numbers by Convert.ToInt32. Errors show a message box and return an empty array.
		/// </summary>
		public int [] GetColWidths(object sht, object cols){
			sheet = GetSheetObject(sht);
			try {
				int [] rcols;
				if(cols is int[])
					rcols = (int [])cols;
				else 	
					rcols = new int[] {(int)cols};
				int [] retc = new int[rcols.Length];
				for(int n=0; n<rcols.Length; n++) {
					string sp = GetColName(rcols[n]);
					Excel.Range column = GetRangeObject(sp+":"+sp);
					retc[n] = Convert.ToInt32(column.ColumnWidth);
				}
				return retc;
			} catch(Exception ex) {
				MessageBox.Show(ex.Message);
				return new int[0];
			}
		}

		public double GetDPIFactor() {
			int dpi;
			Process p = Process.GetProcessById(0);
			using (Graphics gfx = Graphics.FromHwnd(p.MainWindowHandle)) {
			   dpi = (int)gfx.DpiX;
			}
			// Reduces to dpi/96, so 96 dpi gives 1.0 and 144 dpi gives 1.5.
			return 0.01*dpi*100.0/96.0; // Normalized to screen resolution of 96dpi
		}


		/// <summary>
		/// Replaces both the cached sheet and the cached range, so formatting members called
		/// afterwards act on this address.
		/// </summary>
		public object GetRange(object sht, object adr) { 
			sheet = GetSheetObject(sht);
			range = GetRangeObject(adr);
			return range.Value2;
		}

		public object GetSheet(object sht) { 
			// Leaves the cached range set to the object returned for an empty address.
			sheet = GetSheetObject(sht);
			range = GetRangeObject("");
			return range.Value2;
		}

		/// <summary>
		/// Calls GetSheet with each 1-based index, so the cached sheet and range end at the last
		/// sheet.
		/// </summary>
		public object [] GetSheets() { 
			object [] rt = new object[sheets.Count];
			for(int n=0; n<rt.Length; n++)
				rt[n] = GetSheet(n+1);
			return rt;
		}

		public void Hide() {
			// Hides or shows (see Unhide) the whole columns spanned by the cached range.
			range.Columns.Hidden = true; 
		}

		public void Maximize() { 
			excel.WindowState = Excel.XlWindowState.xlMaximized; 
		}

		public void Minimize() { 
			excel.WindowState = Excel.XlWindowState.xlMinimized; 
		}

		static void MinimizeWindow(IntPtr handle) {
			ShowWindow(handle, SW_SHOWMINNOACTIVE);
		}

		/// <summary>
		/// A comma in the name means a list: each entry is trimmed and opened. A single name is
		/// passed untrimmed. For read-only, true goes in the third positional argument of
		/// Workbooks.Open and the second is left as Missing.
		/// </summary>
		public void Open(string fileName, bool readOnly) {
			if(fileName.Contains(",")) {
				string [] names = fileName.Split(',');
				for(int n=0; n<names.Length; n++)
					if(readOnly)
						books.Open(names[n].Trim(),System.Type.Missing,true);
					else
						books.Open(names[n].Trim());
			} else {
				if(readOnly)
					books.Open(fileName,System.Type.Missing,true);
				else
					books.Open(fileName);
			}
		}

		public void Paste() { 
			((Excel.Worksheet)excel.ActiveWorkbook.ActiveSheet).Paste(); 
		}

		public void PasteSpecial(int type, int operation, bool skipBlanks, bool transpose) { 
			Excel.XlPasteType pasteType;
			// Type codes: 1 all, 2 formulas, 3 values, 4 formats, 5 comments. Operation codes: 1
			// none, 2 add, 3 subtract, 4 multiply, 5 divide. Other codes fall back to all and
			// none. The paste targets the cached range.
			switch(type) {
				case 1:
					pasteType = Excel.XlPasteType.xlPasteAll;
					break;
				case 2:
					pasteType = Excel.XlPasteType.xlPasteFormulas;
					break;
				case 3:
					pasteType = Excel.XlPasteType.xlPasteValues;
					break;
				case 4:
					pasteType = Excel.XlPasteType.xlPasteFormats;
					break;
				case 5:
					pasteType = Excel.XlPasteType.xlPasteComments;
					break;
				default:
					pasteType = Excel.XlPasteType.xlPasteAll;
					break;
			}
			Excel.XlPasteSpecialOperation pasteOper;
			switch(operation) {
				case 1:
					pasteOper = Excel.XlPasteSpecialOperation.xlPasteSpecialOperationNone;
					break;
				case 2:
					pasteOper = Excel.XlPasteSpecialOperation.xlPasteSpecialOperationAdd;
					break;
				case 3:
					pasteOper = Excel.XlPasteSpecialOperation.xlPasteSpecialOperationSubtract;
					break;
				case 4:
					pasteOper = Excel.XlPasteSpecialOperation.xlPasteSpecialOperationMultiply;
					break;
				case 5:
					pasteOper = Excel.XlPasteSpecialOperation.xlPasteSpecialOperationDivide;
					break;
				default:
					pasteOper = Excel.XlPasteSpecialOperation.xlPasteSpecialOperationNone;					
					break; 
			}
			range.PasteSpecial(pasteType, pasteOper, skipBlanks, transpose); 			
		}

		public void Print() { 
			((Excel.Worksheet)excel.ActiveWorkbook.ActiveSheet).PrintOutEx(); 
		}

		/// <summary>
		/// Accepts one int[] laid out like A1toRC's result, or four ints. {2, 2, 5, 4} gives
		/// "B2:D5". Any other argument shape throws.
		/// </summary>
		public string RCtoA1(params object [] rangeSpec) {
			if(rangeSpec.Length == 1) {
				if(rangeSpec[0] is int []) {
					int [] rg = (int [])rangeSpec[0];
					return GetColName(rg[1])+rg[0]+":"+GetColName(rg[3])+rg[2];
				} else 	throw new Exception("RCtoA1 wrong argument!");
			} else if(rangeSpec.Length == 4) { 
				int fr = (int)rangeSpec[0];
				int fc = (int)rangeSpec[1];
				int lr = (int)rangeSpec[2];
				int lc = (int)rangeSpec[3];
				return GetColName(fc)+fr+":"+GetColName(lc)+lr;
			} else throw new Exception("RCtoA1 wrong argument!");
		}


		public void RemoveBarButtons(int hWndDocked) {
            // Clears the minimize and maximize style bits of the given window handle and writes
            // the style back.
            long style = (long)GetWindowLongPtr((System.IntPtr)hWndDocked, GWL_STYLE);
		    style &= ~(WS_MINIMIZEBOX | WS_MAXIMIZEBOX);
		    SetWindowLongPtr((System.IntPtr)hWndDocked, GWL_STYLE, (System.IntPtr)style);
		}

		public void Restore() { 
			// Sets normal state, makes Excel visible and reissues the z-order calls, as the
			// Visible setter does.
			excel.WindowState = Excel.XlWindowState.xlNormal; 
			excel.Visible = true;
			bool wasTopMost = topMost;
			TopMost = true;
			TopMost = wasTopMost;
		}

		/// <summary>
		/// The first element is the macro name. Arrays of 1 to 13 elements (no argument to twelve
		/// arguments) are run; any other length throws. An argument of any other type does nothing.
		/// </summary>
		public void Run(object macroAndArgs) {
			// Run('macroName',...[macroArgs]) or Run(['macroName',...[macroArgs]])
			if(macroAndArgs is string) {
				// A plain string is passed as the macro name with no arguments.
				excel.Run(macroAndArgs);
			} else if(macroAndArgs is string []) {
				// Each element goes through as a string. The object[] branch below passes elements
				// with their own types.
				string [] ma = (string [])macroAndArgs;
				switch(ma.Length) {
					case 1:
						excel.Run(ma[0]);
						break;
					case 2:
						excel.Run(ma[0], ma[1]);
						break;
					case 3:
						excel.Run(ma[0], ma[1], ma[2]);
						break;
					case 4:
						excel.Run(ma[0], ma[1], ma[2], ma[3]);
						break;		
					case 5:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4]);
						break;
					case 6:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5]);
						break;
					case 7:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5], ma[6]);
						break;
					case 8:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5], ma[6], ma[7]);
						break;
					case 9:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5], ma[6], ma[7], ma[8]);
						break;
					case 10:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5], ma[6], ma[7], ma[8], ma[9]);
						break;
					case 11:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5], ma[6], ma[7], ma[8], ma[9], ma[10]);
						break;
					case 12:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5], ma[6], ma[7], ma[8], ma[9], ma[10], ma[11]);
						break;
					case 13:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5], ma[6], ma[7], ma[8], ma[9], ma[10], ma[11], ma[12]);
						break;
					default:
						throw new Exception("Current implementation does not support more than 12 macro arguments!");
				}
			} else if(macroAndArgs is object []) {
				object [] ma = (object [])macroAndArgs;
				switch(ma.Length) {
					case 1:
						excel.Run(ma[0]);
						break;
					case 2:
						excel.Run(ma[0], ma[1]);
						break;
					case 3:
						excel.Run(ma[0], ma[1], ma[2]);
						break;
					case 4:
						excel.Run(ma[0], ma[1], ma[2], ma[3]);
						break;		
					case 5:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4]);
						break;
					case 6:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5]);
						break;
					case 7:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5], ma[6]);
						break;
					case 8:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5], ma[6], ma[7]);
						break;
					case 9:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5], ma[6], ma[7], ma[8]);
						break;
					case 10:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5], ma[6], ma[7], ma[8], ma[9]);
						break;
					case 11:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5], ma[6], ma[7], ma[8], ma[9], ma[10]);
						break;
					case 12:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5], ma[6], ma[7], ma[8], ma[9], ma[10], ma[11]);
						break;
					case 13:
						excel.Run(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5], ma[6], ma[7], ma[8], ma[9], ma[10], ma[11], ma[12]);
						break;
					default:
						throw new Exception("Current implementation does not support more than 12 macro arguments!");
				}
			}
		}
		
		public void SaveAs(string fileName, string fileFormat, string password) {
			bool oldDisplayAlerts = excel.DisplayAlerts;
			try {
				// A blank name falls back to the last opened file. Format names are trimmed and
				// matched ignoring case. Note that "excel7" selects xlExcel5, and unknown or empty
				// names select xlExcel12.
				if(fileName.Trim().Length == 0) 
					fileName = openedFile;
				Excel.XlFileFormat fileMode;
				switch(fileFormat.Trim().ToLower()) {
					case "csv":
						fileMode = Excel.XlFileFormat.xlCSV;
						break;	
					case "csvmsdos":
						fileMode = Excel.XlFileFormat.xlCSVMSDOS;
						break;	
					case "csvwindows":
						fileMode = Excel.XlFileFormat.xlCSVWindows;
						break;	
					case "dif":
						fileMode = Excel.XlFileFormat.xlDIF;
						break;	
					case "excel7":
						fileMode = Excel.XlFileFormat.xlExcel5;
						break;	
					case "excel8":
						fileMode = Excel.XlFileFormat.xlExcel8;
						break;	
					case "excel12":
						fileMode = Excel.XlFileFormat.xlExcel12;
						break;	
					case "excel9795":
						fileMode = Excel.XlFileFormat.xlExcel9795;
						break;	
					case "html":
						fileMode = Excel.XlFileFormat.xlHtml;
						break;	
					case "openxmlworkbook":
						fileMode = Excel.XlFileFormat.xlOpenXMLWorkbook;
						break;	
					case "openxmlworkbookmacroenabled":
						fileMode = Excel.XlFileFormat.xlOpenXMLWorkbookMacroEnabled;
						break;	
					case "sylk":
						fileMode = Excel.XlFileFormat.xlSYLK;
						break;	
					case "template":
						fileMode = Excel.XlFileFormat.xlTemplate;
						break;	
					case "textmsdos":
						fileMode = Excel.XlFileFormat.xlTextMSDOS;
						break;	
					case "textwindows":
						fileMode = Excel.XlFileFormat.xlTextWindows;
						break;	
					case "workbookdefault":
						fileMode = Excel.XlFileFormat.xlOpenXMLWorkbook;
						break;	
					case "workbooknormal":
						fileMode = Excel.XlFileFormat.xlWorkbookNormal;
						break;	
					case "xmlspreadsheet":
						fileMode = Excel.XlFileFormat.xlXMLSpreadsheet;
						break;	
					case "":
						fileMode = Excel.XlFileFormat.xlExcel12;
						break;	
					default:
						fileMode = Excel.XlFileFormat.xlExcel12;
						break;
				}
				// Alerts are turned off so Excel does not prompt during the save, for example
				// about overwriting. The password is passed only when it is not blank.
				excel.DisplayAlerts = false;
				if(password.Trim()=="")
					book.SaveAs(fileName, fileMode);														
				else
					book.SaveAs(fileName, fileMode, password);
			} 
			catch(Exception ex) {
				// The original alert setting is restored in finally on every path. Rethrowing
				// keeps only the message text.
				excel.DisplayAlerts = oldDisplayAlerts;
				throw new Exception(ex.Message);
			} finally {
				excel.DisplayAlerts = oldDisplayAlerts;
			}
		}

		public void SaveAsInq(string fileName, int fileFormat, string password, bool createBackup, string writePassword, bool readOnly) {
			bool oldDisplayAlerts = excel.DisplayAlerts;
			try {
				if(fileName.Trim().Length == 0) 
					fileName = openedFile;
				Excel.XlFileFormat fileMode;
				
				// An .xlsm or .xlsx extension overrides the numeric format with 52 or 51. Codes 1,
				// 2, 3, 6, 9, 23, 51 and 52 are mapped, and any other code saves in the normal
				// workbook format.
				string ext = System.IO.Path.GetExtension(fileName).Trim().ToLower();
				switch(ext) {
					case ".xlsm":
						fileFormat = 52;
						break;
					case ".xlsx":
						fileFormat = 51;
						break;
				}
				
				switch(fileFormat) {
					case 1:
						fileMode = Excel.XlFileFormat.xlWorkbookNormal;
						break;
					case 2:
						fileMode = Excel.XlFileFormat.xlSYLK;
						break;	
					case 3:
						fileMode = Excel.XlFileFormat.xlTextWindows;
						break;	
					case 6:
						fileMode = Excel.XlFileFormat.xlCSV;
						break;	
					case 9:
						fileMode = Excel.XlFileFormat.xlDIF;
						break;	
					case 23:
						fileMode = Excel.XlFileFormat.xlCSVWindows;
						break;	
					case 51:
						fileMode = Excel.XlFileFormat.xlOpenXMLWorkbook;
						break;	
					case 52:
						fileMode = Excel.XlFileFormat.xlOpenXMLWorkbookMacroEnabled;
						break;	
					default:
						fileMode = Excel.XlFileFormat.xlWorkbookNormal;
						break;
				}
				excel.DisplayAlerts = false;
				// Empty passwords become Missing so SaveAs leaves them out. Unlike SaveAs, these
				// strings are not trimmed. Arguments follow SaveAs positional order: file, format,
				// password, write password, read-only recommended, backup.
				object pass = ((password=="") ? System.Type.Missing : password);
				object wpass = ((writePassword=="") ? System.Type.Missing : writePassword);														
				book.SaveAs(fileName, fileMode, pass, wpass, readOnly, createBackup);																		
			} 
			catch(Exception ex) {
				throw new Exception(ex.Message);
			} finally {
				excel.DisplayAlerts = oldDisplayAlerts;
			}
		}

		public void Save() { 
			// Saves Excel's active workbook, which may differ from the cached workbook.
			excel.ActiveWorkbook.Save();
		}
		
		public void Select(string address) { 
			// Replaces the cached range and selects it.
			range = GetRangeObject(address);
			range.Select();
		}

		public void SelectSheet(object sht) { 
			// Goes through the Sheet setter, so it accepts the same index, name or "" forms.
			Sheet = sht; 
			sheet.Select();
		} 

		/// <summary>
		/// Also replaces the cached sheet. wdths must have at least as many entries as cols. Screen
		/// updating is forced back to true, not to its earlier value.
		/// </summary>
		public void SetColWidths(object sht, object cols, object wdths){
			sheet = GetSheetObject(sht);
			try {
				excel.ScreenUpdating = false;
				int [] rcols;
				if(cols is int[])
					rcols = (int [])cols;
				else 	
					rcols = new int[] {(int)cols};
				int [] wcols;
				if(wdths is int[])
					wcols = (int [])wdths;
				else 	
					wcols = new int[] {(int)wdths};
				for(int n=0; n<rcols.Length; n++) {
					string sp = GetColName(rcols[n]);
					Excel.Range column = GetRangeObject(sp+":"+sp);
					column.ColumnWidth = wcols[n];
				}
			} catch(Exception ex) {
				MessageBox.Show(ex.Message);
			} finally {
				excel.ScreenUpdating = true;
			}
		}

		/// <summary>
		/// Heights must have at least as many entries as rows. Screen updating is switched off
		/// for the loop and always set back to true, not to its earlier value.
		/// </summary>
		public void SetRowHeights(object sht, object rows, object heights){
			sheet = GetSheetObject(sht);
			try {
				excel.ScreenUpdating = false;
				int [] rrows;
				if(rows is int[])
					rrows = (int [])rows;
				else 	
					rrows = new int[] {(int)rows};
				int [] hrows;
				if(heights is int[])
					hrows = (int [])heights;
				else 	
					hrows = new int[] {(int)heights};
				for(int n=0; n<rrows.Length; n++) {
					// Builds a whole-row address such as "3:3".
					Excel.Range row = GetRangeObject(rrows[n]+":"+rrows[n]);
					row.RowHeight = hrows[n];
				}
			} catch(Exception ex) {
				MessageBox.Show(ex.Message);
			} finally {
				excel.ScreenUpdating = true;
			}
		}

		/// <summary>
		/// Converts a 0-based column number to letters, so SSColName(n) equals GetColName(n+1). For
		/// 27: the first digit is letters[1] = 'B', leaving 1; that is decremented to 0 and gives
		/// 'A', so the result is "AB". For 0 the result is "A".
		/// </summary>
		public string SSColName(int value) {
			StringBuilder result = new StringBuilder();
    		do {
        		if (result.Length > 0) value--;
        		result.Insert(0, letters[value % letters.Length]);
        		value /= letters.Length;
    		} while (value > 0);
		    return result.ToString();
		}

 	    /// <summary>
 	    /// Swaps the dimensions, so a 2x3 array becomes 3x2 with transposed[i,j] = matrix[j,i].
 	    /// </summary>
 	    public T[,] Transpose<T>(T[,] matrix) {           
        	T[,] transposed = new T[matrix.GetLength(1), matrix.GetLength(0)];
        	for (int i = 0; i < transposed.GetLength(0); i++) {
	            for (int j = 0; j < transposed.GetLength(1); j++) 
	                transposed[i,j] = matrix[j,i];
        	}
        	return transposed;
    	}

		public void Unhide() {
			range.Columns.Hidden = false; 
		}

		public void WindowMaximize() {
			Maximize();
		}
		// Private functions
		private int ProcessId {
			// Asks Windows which process owns Excel's main window.
			get {
				uint processId;
				GetWindowThreadProcessId(new IntPtr(excel.Hwnd), out processId);
				return (int)processId;
			}
		}

		/// <summary>
		/// Accepts a 1-based int index, a sheet name, or "" for Excel's active sheet. Any other
		/// type throws. It also stores the result in the cached sheet field before returning it.
		/// </summary>
		private Excel.Worksheet GetSheetObject(object sht){
			if(sht is int) 
				sheet = (Excel.Worksheet)sheets[(int)sht];
			else if (sht is string) 
				if(""==(string)sht) 
					sheet = (Excel.Worksheet)excel.ActiveSheet;
				else
					sheet = (Excel.Worksheet)sheets[(string)sht]; 
			else throw new Exception("DOMAIN ERROR: argument must be an integer or a string");
			return sheet;
		}
	
		private void KillProcess(int processId) {
			// A process id of 0 is skipped, and failures such as an already-ended process are
			// swallowed.
			if (processId != 0) {
				try {
					System.Diagnostics.Process.GetProcessById(processId).Kill();
				} catch {}
			}
		}

		private void ReleaseComObject(ref Object o) {
			try {
				// FinalReleaseComObject drops all runtime references at once, so the loop normally
				// ends after one call. Errors are swallowed, and the caller's reference is nulled
				// in every case.
				while(System.Runtime.InteropServices.Marshal.FinalReleaseComObject(o) > 0) {}
			} catch {
			} finally {
				o = null;
			}
		}

		private void TExcel_CellDataChanged(object data) {
		}

		private void TExcel_DataChanged(object data) {
		}


		private void TExcel_SheetActivated() {
		}

		private void TExcel_SheetDataChanged() {
		}

		private void excel_SheetActivate(Object Sh) {
			// Refreshes the cached sheet from the cached workbook's active sheet, then raises
			// SheetActivated.
			sheet = (Excel.Worksheet)book.ActiveSheet;
			SheetActivated();
		}
		private void excel_SheetChange(object Sh, Excel.Range Target) {
			// The changed cells are ignored. The whole watched range is re-read from the active
			// sheet of the active workbook, and the cached sheet and range are left pointing at
			// that range.
			if(MatrixDataRange.Trim() != "") {
				sheet = (Excel.Worksheet)excel.ActiveWorkbook.ActiveSheet;
				range = GetRangeObject(MatrixDataRange);
				object data = range.Value2;
				DataChanged(data);
				CellDataChanged(data);			
				SheetDataChanged();
			}
		}

		private void excel_WorkbookActivate(Excel.Workbook Wb) {
			// Resets all cached references to the newly active workbook, with its used range as
			// the current range.
			book = excel.ActiveWorkbook;
			sheets = book.Worksheets;
			sheet = (Excel.Worksheet)book.ActiveSheet;
			range = sheet.UsedRange;
		}
		
		private void excel_WorkbookBeforeClose(Excel.Workbook Wb, ref bool Cancel) {
			// Calls Close only when at most one workbook remains open. Cancel is left unchanged.
			if(books.Count <=1) 
				Close();
		}
	}
}
