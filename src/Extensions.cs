/*
 * Extension methods turn loosely typed values, whose runtime type is only known as object or a
 * generic array, into bool vectors, int vectors or a two-dimensional object array. Each conversion
 * checks the runtime type in a fixed order and copies elements one by one into a new array. The
 * methods keep no state and do not call each other.
 */
using System;

namespace WELROFEN.Excel
{
    public static class Extensions
    {
        public static bool[] ConvertToBoolVec(this object values)
        {
            // A bool array is returned as the same instance, not a copy, so later writes by the
            // caller also change the input.
            if (values is bool[]) return (bool[])values;
            if (values is int[])
            {
                var iVx = (int[])values;
                var res = new bool[iVx.Length];
                // Only an exact 1 counts as true, so {0, 1, 2} becomes {false, true, false}.
                for (int n = 0; n < res.Length; n++) res[n] = iVx[n] == 1;
                return res;
            }

            if (values is double[])
            {
                var dVx = (double[])values;
                var res = new bool[dVx.Length];
                // The comparison is exact, so 0.9999 or 2.0 maps to false.
                for (int n = 0; n < res.Length; n++) res[n] = dVx[n] == 1.0;
                return res;
            }

            // Null and every unmatched type give an empty array rather than an exception.
            return new bool[] { };


        }
        /// <summary>
        /// Convert some variable to an int vector
        /// </summary>
        public static int[] ConvertToIntVec<T>(this T[] values)
        {

            var res = new int[values.Length];
            // Convert.ToInt32 rounds doubles to the nearest even integer on ties, so 2.5 becomes 2
            // and 3.5 becomes 4. It parses strings and throws OverflowException for values outside
            // the int range. A null array throws at values.Length.
            for (int n = 0; n < values.Length; n++) res[n] = Convert.ToInt32(values[n]);

            return res;

        }

        /// <summary>
        /// Convert between array types
        /// </summary>
        public static object[,] ConvertToObjectMatrix(this object values)
        {

            // An existing object matrix is returned as the same instance; every other branch
            // builds a new array.
            if (values is object[,]) return (object[,])values;
            if (values is bool[,])
            {

                var mx = (bool[,])values;
                // Rows come from dimension 0 and columns from dimension 1, so a 2×3 bool array
                // becomes a 2×3 object array of boxed bools.
                var res = new object[mx.GetLength(0), mx.GetLength(1)];

                for (int y = 0; y < mx.GetLength(0); y++)
                {
                    for (int x = 0; x < mx.GetLength(1); x++)
                        res[y, x] = mx[y, x];
                }
                return res;
            }

            if (values is string[,])
            {

                var mx = (string[,])values;
                var res = new object[mx.GetLength(0), mx.GetLength(1)];

                for (int y = 0; y < mx.GetLength(0); y++)
                {
                    for (int x = 0; x < mx.GetLength(1); x++)
                        res[y, x] = mx[y, x];
                }
                return res;
            }

            if (values is int[,])
            {

                var mx = (int[,])values;
                var res = new object[mx.GetLength(0), mx.GetLength(1)];

                for (int y = 0; y < mx.GetLength(0); y++)
                {
                    for (int x = 0; x < mx.GetLength(1); x++)
                        res[y, x] = mx[y, x];
                }
                return res;
            }

            if (values is double[,])
            {

                var mx = (double[,])values;
                var res = new object[mx.GetLength(0), mx.GetLength(1)];

                for (int y = 0; y < mx.GetLength(0); y++)
                {
                    for (int x = 0; x < mx.GetLength(1); x++)
                        res[y, x] = mx[y, x];
                }
                return res;

            }

            if (values is object[])
            {

                var mx = (object[])values;

                // A one-dimensional array becomes a single row, so {4, 5} becomes a 1×2 matrix
                // with res[0,0] = 4 and res[0,1] = 5.
                var res = new object[1, mx.Length];

                for (int x = 0; x < mx.Length; x++)
                    res[0, x] = mx[x];

                return res;
            }

            if (values is bool[])
            {

                var mx = (bool[])values;

                var res = new object[1, mx.Length];

                for (int x = 0; x < mx.Length; x++)
                    res[0, x] = mx[x];

                return res;
            }

            if (values is string[])
            {

                var mx = (string[])values;

                var res = new object[1, mx.Length];

                for (int x = 0; x < mx.Length; x++)
                    res[0, x] = mx[x];

                return res;
            }

            if (values is int[])
            {

                var mx = (int[])values;

                var res = new object[1, mx.Length];

                for (int x = 0; x < mx.Length; x++)
                    res[0, x] = mx[x];

                return res;
            }

            if (values is double[])
            {

                var mx = (double[])values;

                var res = new object[1, mx.Length];

                for (int x = 0; x < mx.Length; x++)
                    res[0, x] = mx[x];

                return res;
            }

            if (values is bool)
            {
                // A scalar is wrapped in a 1×1 matrix, and the string, int and double branches
                // below do the same.
                var res = new object[1, 1];

                res[0, 0] = values;
                return res;
            }

            if (values is string)
            {
                var res = new object[1, 1];

                res[0, 0] = values;
                return res;
            }

            if (values is int)
            {
                var res = new object[1, 1];

                res[0, 0] = values;
                return res;
            }

            if (values is double)
            {
                var res = new object[1, 1];

                res[0, 0] = values;
                return res;
            }

            // Null gives a 0×0 matrix, so callers can read both lengths without a null check.
            if (values == null) return new object[,] { };


            var mxa = (object[])values;

            var rese = new object[1, mxa.Length];

            for (int x = 0; x < mxa.Length; x++)
                rese[0, x] = mxa[x];

            return rese;


        }







    }
}
