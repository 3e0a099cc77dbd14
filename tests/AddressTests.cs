/*
 * Checks the address and column-name conversions of a started TExcel and the extension methods
 * that turn COM values into bool and int vectors and object matrices. Each test that starts Excel
 * closes it again at the end.
 */
using System;
using Xunit;

namespace WELROFEN.Excel.Tests {

	/// <summary>Addresses and conversions.</summary>
	public class AddressTests {

		[Fact]
		public void ConvertsAddresses() {
			ITExcel xl = Host.Start(1);
			Assert.Equal(new[] { 2, 3, 5, 4 }, xl.A1toRC("C2:D5"));
			Assert.Equal(new[] { 1, 1, 1, 1 }, xl.A1toRC("$A$1"));
			Assert.Equal("C2:D5", xl.RCtoA1(2, 3, 5, 4));
			Assert.Equal("C2:D5", xl.RCtoA1(new[] { 2, 3, 5, 4 }));
			Assert.Equal("AB", xl.GetColName(28));
			Assert.Equal("", xl.GetColName(0));
			Assert.Equal("AB", xl.SSColName(27));
			Assert.Equal(new[,] { { 1, 4 }, { 2, 5 }, { 3, 6 } }, xl.Transpose(new[,] { { 1, 2, 3 }, { 4, 5, 6 } }));
			xl.Close();
		}

		[Fact]
		public void RejectsBadAddresses() {
			ITExcel xl = Host.Start(1);
			Assert.Equal(new int[4], xl.A1toRC("not an address"));
			Assert.Throws<Exception>(() => xl.RCtoA1(1, 2));
			Assert.Throws<Exception>(() => xl.RCtoA1("C2:D5"));
			xl.Close();
		}

		[Fact]
		public void ConvertsVectorsAndMatrices() {
			Assert.Equal(new[] { true, false, false }, new[] { 1, 0, 2 }.ConvertToBoolVec());
			// Only a value equal to one gives true, so 2 and 0.9999999 both give false rather than
			// being rounded.
			Assert.Equal(new[] { true, false }, new[] { 1.0, 0.9999999 }.ConvertToBoolVec());
			Assert.Empty("1".ConvertToBoolVec());
			// Rounding goes to the even neighbour, so 2.5 gives 2 and 3.5 gives 4, and null gives
			// 0.
			Assert.Equal(new[] { 2, 4, 0 }, new object[] { 2.5, 3.5, null }.ConvertToIntVec());
			Assert.Equal(new object[,] { { 1, 2 } }, new[,] { { 1, 2 } }.ConvertToObjectMatrix());
			Assert.Equal(new object[,] { { "a", "b" } }, new[] { "a", "b" }.ConvertToObjectMatrix());
			Assert.Equal(new object[,] { { 1.5 } }, 1.5.ConvertToObjectMatrix());
			Assert.Empty(((object)null).ConvertToObjectMatrix());
		}

		[Fact]
		public void ConvertingAnUnknownTypeToAMatrixFails() {
			Assert.Throws<InvalidCastException>(() => 5L.ConvertToObjectMatrix());
		}
	}
}
