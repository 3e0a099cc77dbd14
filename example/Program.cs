using System;
using System.IO;
using WELROFEN.Excel;

namespace Example {

	/// <summary>
	/// A COM client's part: opens the CSV file named as the argument, prints its sheets, writes a
	/// cell and saves the book as CSV beside the file.
	/// </summary>
	static class Program {

		static void Main(string[] args) {
			ITExcel xl = new TExcel();
			xl.Open(Path.GetFullPath(args[0]), false);
			Console.WriteLine("Sheets: " + string.Join(", ", xl.SheetNames));
			object[,] values = xl.GetSheet("").ConvertToObjectMatrix();
			for(int r = values.GetLowerBound(0); r <= values.GetUpperBound(0); r++) {
				for(int c = values.GetLowerBound(1); c <= values.GetUpperBound(1); c++)
					Console.Write(values[r, c] + "\t");
				Console.WriteLine();
			}
			xl.Select("A1");
			xl.Value = "checked";
			string saved = Path.ChangeExtension(Path.GetFullPath(args[0]), ".saved.csv");
			xl.SaveAs(saved, "csv", "");
			Console.WriteLine("Saved as " + saved);
			xl.Close();
		}
	}
}
