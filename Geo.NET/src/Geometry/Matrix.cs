/*
 * Dense real matrices stored as a jagged array of rows, with arithmetic, element access,
 * sub-matrix extraction, determinant, inversion, 3D rotation construction and tolerance-based
 * comparison. Arithmetic methods, Transpose, GetSubMatrix and Invert build new instances, while
 * SetValue, SetRow and SetColumn change the Values arrays in place. Public construction goes
 * through the static factories, which validate sizes before reaching the protected constructors.
 * CreateFromData with a jagged array checks that every row has the length of row 0, a rule that
 * Columns relies on. Determinant recurses on minors, and Invert uses it both for the invertibility
 * check and for the 1/determinant scale.
 */
using Geo.NET.Helpers;
using Geo.NET.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace Geo.NET.Geometry
{
    /// <summary>
    /// Serializable through both data contracts and System.Text.Json; only Values is written out,
    /// since Rows, Columns and IsSquare are computed from it and marked JsonIgnore.
    /// </summary>
    [DataContract]
    public class Matrix : IEquatable<Matrix>
    {
        #region "Attributes"

        /// <summary>
        /// Row-major storage: Values[i][j] is row i, column j. The field reference is readonly but
        /// the row arrays are not, so the setters, and any caller holding the array, can change
        /// entries. JsonInclude is needed because System.Text.Json otherwise skips public fields.
        /// </summary>
        [DataMember(Name = "Values")]
        [JsonInclude]
        public readonly double[][] Values;

        #endregion

        #region "Constructors"

        private protected Matrix()
        { }

        /// <summary>
        /// Builds an order by order square matrix with every entry set to zero; CreateEmptyMatrix
        /// and CreateIdentityMatrix check that order is positive before calling it.
        /// </summary>
        protected Matrix(int order)
        {
            Values = new double[order][];
            for (int i = 0; i < order; i++)
            {
                Values[i] = new double[order];
                for (int j = 0; j < order; j++)
                {
                    Values[i][j] = 0;
                }
            }
        }

        /// <summary>
        /// Same as the square constructor but with separate row and column counts; the row and
        /// column vector factories and CreateEmptyMatrix(rows, columns) reach it.
        /// </summary>
        protected Matrix(int rows, int columns)
        {
            Values = new double[rows][];
            for (int i = 0; i < rows; i++)
            {
                Values[i] = new double[columns];
                for (int j = 0; j < columns; j++)
                {
                    Values[i][j] = 0;
                }
            }
        }

        /// <summary>
        /// Stores the given array itself rather than a copy, so the instance and the caller share
        /// rows. The parameter name matches the Values field so System.Text.Json can bind it on
        /// deserialization. No shape check happens here; CreateFromData(double[][]) performs one
        /// before calling in.
        /// </summary>
        [JsonConstructor]
        protected Matrix(double[][] values)
        {
            Values = values;
        }

        #endregion

        #region "Properties"

        [JsonIgnore]
        public int Rows { get { return Values.Length; } }

        /// <summary>
        /// Reads the length of row 0 only, so it describes every row only while the data is
        /// rectangular.
        /// </summary>
        [JsonIgnore]
        public int Columns { get { return Values[0].Length; } }

        [JsonIgnore]
        public bool IsSquare => Rows == Columns;

        #endregion

        #region "Methods"

        /// <summary>
        /// Returns a new matrix of element-wise sums; both operands must have identical row and
        /// column counts, and neither is modified. Example: {1,2} + {10,20} gives {11,22}.
        /// </summary>
        public Matrix Add(Matrix matrix)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }
            if (matrix.Rows != Rows || matrix.Columns != Columns)
            {
                throw new ArgumentException("The matrices must be the same size", nameof(matrix));
            }

            var newValues = new double[Rows][];
            for (int i = 0; i < Rows; i++)
            {
                newValues[i] = new double[Columns];
                for (int j = 0; j < Columns; j++)
                {
                    newValues[i][j] = Values[i][j] + matrix.Values[i][j];
                }
            }

            return new Matrix(newValues);
        }

        /// <summary>
        /// Element-wise difference, this minus matrix, with the same null and size checks as Add;
        /// the result is a new matrix.
        /// </summary>
        public Matrix Subtract(Matrix matrix)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }
            if (matrix.Rows != Rows || matrix.Columns != Columns)
            {
                throw new ArgumentException("The matrices must be the same size", nameof(matrix));
            }

            var newValues = new double[Rows][];
            for (int i = 0; i < Rows; i++)
            {
                newValues[i] = new double[Columns];
                for (int j = 0; j < Columns; j++)
                {
                    newValues[i][j] = Values[i][j] - matrix.Values[i][j];
                }
            }

            return new Matrix(newValues);
        }

        /// <summary>
        /// New matrix with every entry negated; backs the unary minus operator.
        /// </summary>
        public Matrix Negative()
        {
            var newValues = new double[Rows][];
            for (int i = 0; i < Rows; i++)
            {
                newValues[i] = new double[Columns];
                for (int j = 0; j < Columns; j++)
                {
                    newValues[i][j] = -Values[i][j];
                }
            }

            return new Matrix(newValues);
        }

        /// <summary>
        /// New matrix with every entry scaled; both scalar multiplication operators route here, and
        /// Invert uses it to apply 1/determinant.
        /// </summary>
        public Matrix Multiply(double scalar)
        {
            var newValues = new double[Rows][];
            for (int i = 0; i < Rows; i++)
            {
                newValues[i] = new double[Columns];
                for (int j = 0; j < Columns; j++)
                {
                    newValues[i][j] = Values[i][j] * scalar;
                }
            }

            return new Matrix(newValues);
        }

        /// <summary>
        /// Standard matrix product, this times matrix: entry (i, j) is the dot product of row i of
        /// this matrix and column j of the argument, so an m by n times n by p product is m by p.
        /// Example: a 2 by 3 times a 3 by 4 gives 2 by 4, each entry summing three products. Order
        /// matters; this matrix's column count must equal the argument's row count.
        /// </summary>
        public Matrix Multiply(Matrix matrix)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }
            if (Columns != matrix.Rows)
            {
                throw new ArgumentException("The number of columns in this matrix does not match the number of rows in the matrix to multiply with.");
            }

            var newValues = new double[Rows][];
            for (int i = 0; i < Rows; i++) //executes the row multiplication
            {
                // Copied once per result row; the column copy below is taken again for each (i, j)
                // pair.
                var currentRowValues = GetRowValues(i);
                newValues[i] = new double[matrix.Columns];

                for (int j = 0; j < matrix.Columns; j++) //for each column in the second matrix, multiply against the row
                {
                    var currentColumnsValues = matrix.GetColumnValues(j);
                    double result = 0;

                    // k runs over this matrix's columns, which the check above made equal to the
                    // argument's rows, so both copied arrays have the same length.
                    for (int k = 0; k < currentRowValues.Length; k++)
                    {
                        result += currentRowValues[k] * currentColumnsValues[k];
                    }
                    newValues[i][j] = result;
                }
            }

            return new Matrix(newValues);
        }

        /// <summary>
        /// Bounds-checked read; valid indices run from 0 to Rows - 1 and from 0 to Columns - 1.
        /// </summary>
        public double At(int rowIndex, int columnIndex)
        {
            if (rowIndex < 0 || rowIndex + 1 > Rows)
            {
                throw new ArgumentOutOfRangeException(nameof(rowIndex), "row index must be non negative and not greater than the number of rows less one");
            }
            if (columnIndex < 0 || columnIndex + 1 > Columns)
            {
                throw new ArgumentOutOfRangeException(nameof(columnIndex), "column index must be non negative and not greater than the number of columns less one");
            }
            return Values[rowIndex][columnIndex];
        }

        /// <summary>
        /// Writes one entry in place with the same index checks as At; because Values may be the
        /// very array passed to CreateFromData(double[][]), that array sees the change too.
        /// </summary>
        public void SetValue(int rowIndex, int columnIndex, double value)
        {
            if (rowIndex < 0 || rowIndex + 1 > Rows)
            {
                throw new ArgumentOutOfRangeException(nameof(rowIndex), "row index must be non negative and not greater than the number of rows less one");
            }
            if (columnIndex < 0 || columnIndex + 1 > Columns)
            {
                throw new ArgumentOutOfRangeException(nameof(columnIndex), "column index must be non negative and not greater than the number of columns less one");
            }
            Values[rowIndex][columnIndex] = value;
        }

        /// <summary>
        /// Copies rowData into an existing row in place; its length must equal Columns exactly.
        /// CreateFromRowData relies on this to fill its single row.
        /// </summary>
        public void SetRow(int rowIndex, double[] rowData)
        {
            if (rowIndex < 0 || rowIndex + 1 > Rows)
            {
                throw new ArgumentOutOfRangeException(nameof(rowIndex), "row index must be non negative and not greater than the number of rows less one");
            }
            if (rowData.Length != Columns)
            {
                throw new ArgumentException("rowData length must match the number of columns", nameof(rowData));
            }
            for (int i = 0; i < Columns; i++)
            {
                Values[rowIndex][i] = rowData[i];
            }
        }

        /// <summary>
        /// Writes columnData down one column in place, entry i going to row i; its length must
        /// equal Rows. CreateFromColumnData relies on this to fill its single column.
        /// </summary>
        public void SetColumn(int columnIndex, double[] columnData)
        {
            if (columnIndex < 0 || columnIndex + 1 > Columns)
            {
                throw new ArgumentOutOfRangeException(nameof(columnIndex), "column index must be non negative and not greater than the number of columns less one");
            }
            if (columnData.Length != Rows)
            {
                throw new ArgumentException("columnData length must match the number of rows", nameof(columnData));
            }

            for (int i = 0; i < Rows; i++)
            {
                Values[i][columnIndex] = columnData[i];
            }
        }

        /// <summary>
        /// Returns a copy of the row, so changing the result leaves the matrix untouched; Multiply,
        /// GetSubMatrix, Is and ToString all read rows through it.
        /// </summary>
        public double[] GetRowValues(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex + 1 > Rows)
            {
                throw new ArgumentOutOfRangeException(nameof(rowIndex), "row index must be non negative and not greater than the number of rows less one");
            }
            double[] result = new double[Columns];

            for (int i = 0; i < Columns; i++)
            {
                result[i] = Values[rowIndex][i];
            }
            return result;
        }

        /// <summary>
        /// Returns a copy of one column as a new array of length Rows; Multiply reads the right
        /// operand's columns through it.
        /// </summary>
        public double[] GetColumnValues(int columnIndex)
        {
            if (columnIndex < 0 || columnIndex + 1 > Columns)
            {
                throw new ArgumentOutOfRangeException(nameof(columnIndex), "column index must be non negative and not greater than the number of column less one");
            }

            double[] result = new double[Rows];

            for (int i = 0; i < Rows; i++)
            {
                result[i] = Values[i][columnIndex];
            }
            return result;
        }

        /// <summary>
        /// Copies a rowCount by columnCount block whose top-left corner is (rowIndex, columnIndex)
        /// into a new matrix. The block must lie fully inside: on a 4 by 4 matrix, rowIndex 1 with
        /// rowCount 3 takes rows 1 to 3, while rowCount 4 throws because 1 + 4 &gt; 4.
        /// </summary>
        public Matrix GetSubMatrix(int rowIndex, int rowCount, int columnIndex, int columnCount)
        {
            if (rowIndex < 0 || rowIndex >= Rows)
            {
                throw new ArgumentOutOfRangeException(nameof(rowIndex), "rowIndex cannot be negative or greater than or equal to the number of rows.");
            }
            if (columnIndex < 0 || columnIndex >= Columns)
            {
                throw new ArgumentOutOfRangeException(nameof(columnIndex), "columnIndex cannot be negative or greater than or equal to the number of columns.");
            }
            if (rowCount < 1 || rowIndex + rowCount > Rows)
            {
                throw new ArgumentOutOfRangeException(nameof(rowCount), "rowCount must be greater than 0, but not exceed the available rows (rowIndex + rowCount) > Rows.");
            }
            if (columnCount < 1 || columnIndex + columnCount > Columns)
            {
                throw new ArgumentOutOfRangeException(nameof(columnCount), "columnCount must be greater than 0, but not exceed the available columns (columnCount + columnCount) > Columns.");
            }

            var newMatrix = CreateEmptyMatrix(rowCount, columnCount);

            int counter = 0;
            // counter is the destination row in the new matrix, starting at 0 while i walks the
            // source rows.
            for (int i = rowIndex; i < rowIndex + rowCount; i++)
            {
                var rowValues = GetRowValues(i);
                // Skip and Take keep the columnCount entries starting at columnIndex; for example,
                // columnIndex 1 and columnCount 2 turn {a, b, c, d} into {b, c}.
                rowValues = rowValues.Skip(columnIndex).Take(columnCount).ToArray();
                newMatrix.SetRow(counter, rowValues);
                counter++;
            }
            return newMatrix;
        }

        /// <summary>
        /// Builds a Columns by Rows matrix whose entry (c, r) is the source's (r, c); a 2 by 3
        /// input gives a 3 by 2 result.
        /// </summary>
        public Matrix Transpose()
        {
            var newMatrixValues = new double[Columns][];
            for (int columnIndex = 0; columnIndex < Columns; columnIndex++)
            {
                newMatrixValues[columnIndex] = new double[Rows];
                for (int rowIndex = 0; rowIndex < Rows; rowIndex++)
                {
                    newMatrixValues[columnIndex][rowIndex] = Values[rowIndex][columnIndex];
                }
            }
            return new Matrix(newMatrixValues);
        }

        /// <summary>
        /// The IsSquare test runs first and short-circuits, so Determinant, which throws for
        /// non-square data, is reached only for square matrices. The determinant is compared with
        /// exactly zero, with no tolerance.
        /// </summary>
        public bool HasInverse()
        {
            return IsSquare && (Determinant() != 0);
        }

        /// <summary>
        /// Expands along the first row: each entry of row 0 times the determinant of the minor left
        /// after removing row 0 and that entry's column, with alternating signs. Recursion stops at
        /// the 2 by 2 case (a 1 by 1 matrix is its own entry), and each level builds n minors of
        /// size n - 1. A non-square matrix throws InvalidOperationException.
        /// </summary>
        public double Determinant()
        {
            if (!IsSquare)
            {
                throw new InvalidOperationException("The determinant of no square matrix does not exist");
            }
            else if (Rows == 1)
            {
                return Values[0][0];
            }
            else if (Rows == 2)
            {
                return Values[0][0] * Values[1][1] - Values[0][1] * Values[1][0];
            }
            else
            {
                // Holds, in column order, the product of each row-0 entry and its minor's
                // determinant, so the alternating sign can be applied by position afterwards.
                List<double> results = new List<double>();

                for (int j = 0; j < Columns; j++)
                {
                    double currentCofactor = Values[0][j];

                    var newValues = new double[Rows - 1][];
                    for (int i = 1; i < Rows; i++) //row from 1 -> Rows (to remove "row[0]")
                    {
                        newValues[i - 1] = new double[Rows - 1];
                        // Copies every column except j, shifting those right of j one place left.
                        // Example with j = 1 in a 3 by 3: column 0 stays at 0, column 1 is
                        // skipped, column 2 lands at 1.
                        for (int k = 0; k < Columns; k++)
                        {
                            if (j != k)
                            {
                                newValues[i - 1][k - ((k > j) ? 1 : 0)] = Values[i][k];
                            }
                        }
                    }
                    // The minor passes CreateFromData's rectangular check because every row above
                    // was allocated with length Rows - 1.
                    var minorMatrix = CreateFromData(newValues);
                    double result = currentCofactor * minorMatrix.Determinant();
                    results.Add(result);
                }

                // Even positions are added and odd ones subtracted, giving the (-1)^j sign of each
                // first-row cofactor. Example: for [[1,2,3],[0,1,4],[5,6,0]] the terms are
                // 1*(-24), 2*(-20) and 3*(-5), so the determinant is -24 + 40 - 15 = 1.
                double determinant = 0;
                for (int i = 0; i < results.Count; i++)
                {
                    double val = results[i];
                    if (i % 2 == 0)
                        determinant += val;
                    else
                        determinant -= val;
                }
                return determinant;
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the matrix is not square or its determinant is
        /// zero, so callers must check the result. Otherwise it returns a new matrix: 1 by 1 and 2
        /// by 2 inputs take closed forms, and larger ones use the transposed cofactor matrix
        /// divided by the determinant.
        /// </summary>
        public Matrix Invert()
        {
            if (!HasInverse())
            {
                return null; //no inverse
            }

            if (Rows == 1)
            {
                // The inverse of a single entry a is 1/a; a is non-zero because HasInverse passed.
                return CreateFromData(new[] { new[] { 1 / Values[0][0] } });
            }

            if (Rows == 2)
            {
                // For a 2 by 2 the adjugate swaps the diagonal and negates the off-diagonal.
                // Example: [[4,7],[2,6]] has determinant 10 and adjugate [[6,-7],[-2,4]], so the
                // result is [[0.6,-0.7],[-0.2,0.4]].
                var newValues = new double[Rows][];
                for (int i = 0; i < Rows; i++)
                {
                    newValues[i] = new double[Columns];
                }

                newValues[0][0] = Values[1][1];
                newValues[0][1] = -Values[0][1];

                newValues[1][0] = -Values[1][0];
                newValues[1][1] = Values[0][0];

                return CreateFromData(newValues).Multiply(1 / Determinant());
            }
            else
            {
                // Entry (r, c) is the determinant of the matrix left after deleting row r and
                // column c, so an n by n input computes n squared determinants of size n - 1, each
                // recursing further.
                var matrixOfMinors = new double[Rows][];
                for (int rowIndex = 0; rowIndex < Rows; rowIndex++)
                {
                    matrixOfMinors[rowIndex] = new double[Columns];
                    for (int columnIndex = 0; columnIndex < Columns; columnIndex++)
                    {
                        double[][] currentMinorData = new double[Rows - 1][];
                        for (int i = 0; i < Rows; i++)
                        {
                            if (i != rowIndex)
                            {
                                // Rows below the deleted row move up one place and columns right
                                // of the deleted column move left one, matching how Determinant
                                // builds its minors.
                                int currentRow = i - ((i > rowIndex) ? 1 : 0);
                                currentMinorData[currentRow] = new double[Columns - 1];
                                for (int j = 0; j < Columns; j++)
                                {
                                    if (j != columnIndex)
                                    {
                                        int currentColumn = j - ((j > columnIndex) ? 1 : 0);
                                        currentMinorData[currentRow][currentColumn] = Values[i][j];
                                    }
                                }
                            }
                        }

                        var minorMatrix = CreateFromData(currentMinorData);

                        //for each row and column, calculate the minor matrix & calculate determinant
                        matrixOfMinors[rowIndex][columnIndex] = minorMatrix.Determinant();
                    }
                }

                //calculated the matrix of cofactors
                double[][] matrixOfCofactors = new double[Rows][];
                // isOdd is true when exactly one of the row and column indices is odd, that is
                // when their sum is odd; those minors are negated. Example: (0,1) and (1,0) flip
                // sign, while (0,0) and (1,1) keep it.
                for (int rowIndex = 0; rowIndex < Rows; rowIndex++)
                {
                    matrixOfCofactors[rowIndex] = new double[Columns];
                    for (int columnIndex = 0; columnIndex < Columns; columnIndex++)
                    {
                        bool isRowEven = rowIndex % 2 == 0;
                        bool isColumnEven = columnIndex % 2 == 0;
                        bool isOdd = (isRowEven && !isColumnEven) || (!isRowEven && isColumnEven);

                        matrixOfCofactors[rowIndex][columnIndex] = matrixOfMinors[rowIndex][columnIndex] * (isOdd ? -1 : 1);
                    }
                }

                //transpose and multiple 1/Determinant calculated from original matrix
                return CreateFromData(matrixOfCofactors).Transpose().Multiply((1 / Determinant()));
            }
        }

        /// <summary>
        /// Square matrix of the given order with 1 on the diagonal and 0 elsewhere; order must be
        /// at least 1.
        /// </summary>
        public static Matrix CreateIdentityMatrix(int order)
        {
            if (order <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(order), "order must be greater than 0.");
            }

            var matrix = new Matrix(order);
            for (int i = 0; i < order; i++)
            {
                matrix.SetValue(i, i, 1);
            }
            return matrix;
        }

        /// <summary>
        /// Zero-filled order by order matrix; order must be at least 1.
        /// </summary>
        public static Matrix CreateEmptyMatrix(int order)
        {
            if (order <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(order), "order must be greater than 0.");
            }

            return new Matrix(order);
        }

        /// <summary>
        /// Zero-filled matrix of the given size; both counts must be at least 1. GetSubMatrix uses
        /// it as the target it fills row by row.
        /// </summary>
        public static Matrix CreateEmptyMatrix(int rows, int columns)
        {
            if (rows <= 0 || columns <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(rows) + nameof(columns), "rows and columns count must be greater than 0.");
            }

            return new Matrix(rows, columns);
        }

        /// <summary>
        /// Copies a rectangular two-dimensional array into fresh row arrays, so, unlike the jagged
        /// overload, later changes to data do not reach the matrix. GetLength(0) gives the row
        /// count and GetLength(1) the column count.
        /// </summary>
        public static Matrix CreateFromData(double[,] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            var newValues = new double[data.GetLength(0)][];
            for (int i = 0; i < data.GetLength(0); i++)
            {
                newValues[i] = new double[data.GetLength(1)];
                for (int j = 0; j < data.GetLength(1); j++)
                {
                    newValues[i][j] = data[i, j];
                }
            }

            return new Matrix(newValues);
        }

        /// <summary>
        /// Checks that every row matches the length of row 0, then wraps data itself without
        /// copying, so the matrix and the caller share the same arrays.
        /// </summary>
        public static Matrix CreateFromData(double[][] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            //check rectangular (no array can be jagged)
            int firstRowLength = data[0].Length;
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i].Length != firstRowLength)
                {
                    throw new ArgumentException("data must be rectangular (not jagged) - it must have a matched number of columns for every row.", nameof(data));
                }
            }

            return new Matrix(data);
        }

        /// <summary>
        /// Makes an n by 1 column vector from n values.
        /// </summary>
        public static Matrix CreateFromColumnData(double[] columnData)
        {
            if (columnData == null)
            {
                throw new ArgumentNullException(nameof(columnData));
            }

            var matrix = new Matrix(columnData.Length, 1);
            matrix.SetColumn(0, columnData);
            return matrix;
        }

        /// <summary>
        /// Makes a 1 by n row vector from n values.
        /// </summary>
        public static Matrix CreateFromRowData(double[] rowData)
        {
            if (rowData == null)
            {
                throw new ArgumentNullException(nameof(rowData));
            }

            var matrix = new Matrix(1, rowData.Length);
            matrix.SetRow(0, rowData);
            return matrix;
        }

        /// <summary>
        /// Builds the 3 by 3 matrix for a rotation about axis using the axis-angle (Rodrigues) form
        /// cos·I + sin·[axis]x + (1 - cos)·axis·axisT. Clockwise negates the angle and any other
        /// direction uses it as given, so the two directions give transposes of each other.
        /// Example: axis (0,0,1) and a quarter turn counterclockwise give
        /// [[0,-1,0],[1,0,0],[0,0,1]], which maps (1,0,0) to (0,1,0).
        /// </summary>
        public static Matrix CreateRotationMatrix(Angle angle, Vector3D axis, RotationDirectionE direction)
        {
            if (direction == RotationDirectionE.Clockwise)
            {
                angle = -angle;
            }

            // The formula needs a unit axis; normalizing here means any non-zero length of the
            // same axis gives the same rotation.
            axis = axis.UnitVector;
            double cosAngle = Math.Cos(angle);
            double sinAngle = Math.Sin(angle);
            var rotationMatrixValues = new double[][] { new double[3], new double[3], new double[3] };
            rotationMatrixValues[0][0] = cosAngle + Math.Pow(axis.I, 2d) * (1d - cosAngle);
            rotationMatrixValues[0][1] = axis.I * axis.J * (1 - cosAngle) - axis.K * sinAngle;
            rotationMatrixValues[0][2] = (axis.I * axis.K * (1 - cosAngle)) + (axis.J * sinAngle);

            rotationMatrixValues[1][0] = (axis.J * axis.I * (1 - cosAngle)) + (axis.K * sinAngle);
            rotationMatrixValues[1][1] = cosAngle + Math.Pow(axis.J, 2) * (1 - cosAngle);
            rotationMatrixValues[1][2] = (axis.J * axis.K * (1 - cosAngle)) - (axis.I * sinAngle);

            rotationMatrixValues[2][0] = (axis.K * axis.I * (1 - cosAngle)) - (axis.J * sinAngle);
            rotationMatrixValues[2][1] = (axis.K * axis.J * (1 - cosAngle)) + (axis.I * sinAngle);
            rotationMatrixValues[2][2] = cosAngle + Math.Pow(axis.K, 2) * (1 - cosAngle);

            return CreateFromData(rotationMatrixValues);
        }

        #endregion

        #region "Comparisons and Overloads"

        /// <summary>
        /// Exact equality: Is with tolerance 0 requires the same shape and every pair of entries to
        /// differ by no more than 0.
        /// </summary>
        public bool Equals(Matrix other)
        {
            return Is(other, 0);
        }

        /// <summary>
        /// Compares shape first, then every entry, returning false at the first pair whose absolute
        /// difference exceeds tolerance. Example: with the default 1e-05, entries 1.0 and 1.000001
        /// match but 1.0 and 1.0001 do not. A NaN difference compares false against the tolerance,
        /// so NaN entries alone never make the result false. A null other gives false and a
        /// negative tolerance throws.
        /// </summary>
        public bool Is(Matrix other, double tolerance = 1e-05)
        {
            if (tolerance < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");
            }
            if (other is null)
            {
                return false;
            }
            if (Rows != other.Rows || Columns != other.Columns)
            {
                return false;
            }

            for (int i = 0; i < Rows; i++)
            {
                var rowValues = GetRowValues(i);
                var otherRowValues = other.GetRowValues(i);

                for (int j = 0; j < rowValues.Length; j++)
                {
                    if (Math.Abs(rowValues[j] - otherRowValues[j]) > tolerance)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            return obj is Matrix matrix && this.Equals(matrix);
        }

        /// <summary>
        /// Folds every entry, row by row, into a hash seeded with 17 and multiplied by 23 per
        /// entry; unchecked lets the arithmetic wrap on overflow. The hash depends on exact values,
        /// while Is with a positive tolerance accepts small differences.
        /// </summary>
        public override int GetHashCode()
        {
            return Values.SelectMany(row => row).Aggregate(17, (hash, value) => unchecked(hash * 23 + value.GetHashCode()));
        }

        /// <summary>
        /// Two nulls are equal and a null left side is unequal to anything else; otherwise this
        /// defers to Equals, which returns false for a null right side.
        /// </summary>
        public static bool operator ==(Matrix firstMatrix, Matrix secondMatrix)
        {
            if (firstMatrix is null && secondMatrix is null)
            {
                return true;
            }
            if (firstMatrix is null)
            {
                return false;
            }
            return firstMatrix.Equals(secondMatrix);
        }

        public static bool operator !=(Matrix firstMatrix, Matrix secondMatrix)
        {
            return !(firstMatrix == secondMatrix);
        }

        public static Matrix operator *(double scalar, Matrix matrix)
        {
            return matrix.Multiply(scalar);
        }

        /// <summary>
        /// Delegates to the scalar-first operator, so both operand orders produce the same
        /// Multiply(double) result.
        /// </summary>
        public static Matrix operator *(Matrix matrix, double scalar)
        {
            return scalar * matrix;
        }

        /// <summary>
        /// Matrix product, not element-wise: firstMatrix * secondMatrix needs firstMatrix.Columns
        /// to equal secondMatrix.Rows.
        /// </summary>
        public static Matrix operator *(Matrix firstMatrix, Matrix secondMatrix)
        {
            return firstMatrix.Multiply(secondMatrix);
        }

        public static Matrix operator -(Matrix matrix)
        {
            return matrix.Negative();
        }

        public static Matrix operator -(Matrix firstMatrix, Matrix secondMatrix)
        {
            return firstMatrix.Subtract(secondMatrix);
        }

        public static Matrix operator +(Matrix firstMatrix, Matrix secondMatrix)
        {
            return firstMatrix.Add(secondMatrix);
        }

        /// <summary>
        /// Produces a header followed by one braced row per line. Example: [[1,2],[3,4]] prints
        /// "Rows: 2, Columns: 2, Values: " and then "[{1, 2}" and "{3, 4}]" on the next two lines.
        /// Entries use the current culture's formatting for doubles.
        /// </summary>
        public override string ToString()
        {
            var rowStrings = new List<string>();
            for (int i = 0; i < Rows; i++)
            {
                var currentRowValues = GetRowValues(i);
                rowStrings.Add("{" + string.Join(", ", currentRowValues) + "}");
            }
            return $"Rows: {Rows}, Columns: {Columns}, Values: " + Environment.NewLine + "[" + string.Join(Environment.NewLine, rowStrings) + "]";
        }

        #endregion
    }
}
