/*
 * Declares the dual COM interface through which clients drive TExcel, which starts and controls an
 * Excel application, and the dispatch-only source interface whose events TExcel raises back to
 * those clients. Range addresses travel either as A1 strings or as four ints {firstRow, firstCol,
 * lastRow, lastCol}, and A1toRC and RCtoA1 convert between the two forms.
 */
using System;
using System.Runtime.InteropServices;

namespace WELROFEN.Excel {

	/// <summary>
	/// The COM interface of TExcel: its public properties and methods.
	/// </summary>
	[Guid("885A3598-FDB9-4D78-8A84-98C59471D475"),
	InterfaceType(ComInterfaceType.InterfaceIsDual)
	]
	public interface ITExcel {
		string ActiveCell { set; }
		int BackColorIndex { get; set; }
		int[] BackColor { get; set; }
		System.Drawing.Color BackGroundColor { get; set; }
		string BookName { get; }
		string[] BookNames { get; }
		int BorderLineStyle { get; set; }
		int BorderWeight { get; set; }
		string Caption { get; set; }
		bool DisplayAlerts { get; set; }
		bool FontBold { get; set; }
		bool FontItalic { get; set; }
		string FontName { get; set; }
		int FontSize { get; set; }
		string Format { get; set; }
		int Handle { get; }
		string HorizontalAlignment { get; set; }
		string ListSeparator { get; }
		string MatrixDataRange { get; set; }
		string NumberFormat { get; set; }
		object Range { set; }
		bool ScreenUpdating { get; set; }
		object Sheet { get; set; }
		string SheetName { get; set; }
		string[] SheetNames { get; }
		bool TopMost { get; set; }
		Object UsedRange { get; }
		bool UserControl { get; set; }
		object Value { get; set; }
		string Version { get; }
		bool Visible { get; set; }
		object VisibleObjects { get; set; }
		Object Where { get; set; }
		int WindowState { get; set; }
		bool WorkbookVisible { get; set; }

		/// <summary>
		/// As the tests trace it, "C2:D5" gives {2, 3, 5, 4} and "$A$1" gives {1, 1, 1, 1}.
		/// </summary>
		int[] A1toRC(string address);
		void Activate();
		void ActivateCurrentWorkbook();
		void ActivateWorkbook(string workbookName);
		void ActivateWorksheet(string sheetName);
		void AddBook(int nb);
		void AddNamedRange(string name, string rangeAddress);
		void Close();
		void Copy();
		void DeleteSheet(string sht);
		object ExecuteExcel4(string command);
		/// <summary>
		/// Counts from one, so 28 gives "AB" and 0 gives an empty string.
		/// </summary>
		string GetColName(int number);
		int[] GetColWidths(object sht, object cols);
		double GetDPIFactor();
		object GetRange(object sht, object adr);
		object GetSheet(object sht);
		object[] GetSheets();
		void Hide();
		void Maximize();
		void Minimize();
		/// <summary>
		/// fileName may hold several paths separated by commas, and each one opens as its own
		/// workbook.
		/// </summary>
		void Open(string fileName, bool readOnly);
		void Paste();
		void PasteSpecial(int type, int operation, bool skipBlanks, bool transpose);
		void Print();
		/// <summary>
		/// Takes four ints or one int[] of four; two numbers, or a string, make it throw.
		/// </summary>
		string RCtoA1(params object[] rangeSpec);
		void RemoveBarButtons(int hWndDocked);
		void Restore();
		void Run(object macroAndArgs);
		/// <summary>
		/// A fileName of blanks writes to the file given to Open, even one opened read-only.
		/// </summary>
		void SaveAs(string fileName, string fileFormat, string password);
		void SaveAsInq(string fileName, int fileFormat, string password, bool createBackup, string writePassword, bool readOnly);
		void Save();
		void Select(string address);
		void SelectSheet(object sht);
		void SetColWidths(object sht, object cols, object wdths);
		void SetRowHeights(object sht, object rows, object heights);
		/// <summary>
		/// Counts from zero, unlike GetColName, so 27 gives "AB".
		/// </summary>
		string SSColName(int value);
		T[,] Transpose<T>(T[,] matrix);
		void Unhide();
		void WindowMaximize();
	}

	/// <summary>
	/// The COM source interface: the events TExcel raises to its client.
	/// </summary>
	[Guid("0C0E457A-5A69-410B-8E94-34AC5C374BA3"),
	InterfaceType(ComInterfaceType.InterfaceIsIDispatch)
	]
	public interface ITExcelEvents {
		/// <summary>
		/// The DispIds fix each event's dispatch number, which late-bound clients use to route the
		/// call, so they must stay unchanged.
		/// </summary>
		[DispId(1)]
		void DataChanged(object data);
		[DispId(2)]
		void CellDataChanged(object data);
		[DispId(3)]
		void SheetDataChanged();
		[DispId(4)]
		void SheetActivated();
	}
}
