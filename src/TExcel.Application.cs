using System;

namespace WELROFEN.Excel {

	using Excel = Microsoft.Office.Interop.Excel;

	public partial class TExcel {

		/// <summary>
		/// Starts Excel and listens to its workbook and sheet events. TExcel's own events get empty
		/// handlers, so raising them with no client attached does not fail.
		/// </summary>
		public TExcel() {
			excel = new Excel.Application();
			books = excel.Workbooks;
			excel.WorkbookOpen += Excel_WorkbookOpen;
			excel.SheetActivate += excel_SheetActivate;
			excel.SheetChange += excel_SheetChange;
			excel.WorkbookActivate += excel_WorkbookActivate;
			excel.WorkbookBeforeClose += excel_WorkbookBeforeClose;
			DataChanged += TExcel_DataChanged;
			CellDataChanged += TExcel_CellDataChanged;
			SheetDataChanged += TExcel_SheetDataChanged;
			SheetActivated += TExcel_SheetActivated;
			MatrixDataRange = "";
		}

		/// <summary>
		/// Quits Excel, releases the cached objects and ends Excel's process; Handle then answers -1.
		/// </summary>
		public void Close() {
			int processId = ProcessId;
			excel.Quit();
			foreach(Object cached in new Object[] {range, sheet, sheets, book, books, excel}) {
				Object o = cached;
				ReleaseComObject(ref o);
			}
			range = null;
			sheet = null;
			sheets = null;
			book = null;
			books = null;
			excel = null;
			KillProcess(processId);
		}

		/// <summary>
		/// On the cached sheet: "" is its used range, a string an address, and an int[] {firstRow,
		/// firstCol, lastRow, lastCol} goes through RCtoA1.
		/// </summary>
		private Excel.Range GetRangeObject(object adr) {
			if(adr is int[])
				adr = RCtoA1(adr);
			if(adr is string)
				return (""==(string)adr) ? sheet.UsedRange : sheet.Range[adr];
			throw new Exception("DOMAIN ERROR: argument must be a string or an integer vector");
		}

		/// <summary>
		/// The address of the used range of the given sheet; "" is the active sheet.
		/// </summary>
		private object GetUsedRange(string sht) {
			return GetSheetObject(sht).UsedRange.Address;
		}
	}
}
