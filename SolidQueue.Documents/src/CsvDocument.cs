/*
 * Reads a whole delimited text file at construction time into rows of string fields. Each row is
 * split on one delimiter string, and empty fields are kept. The class exposes the row count and a
 * cell lookup that checks bounds, and saving has nothing to do.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolidQueue.Documents
{
    [Obsolete("This document is a work in progress")]
    public class CsvDocument : Document
    {
        private readonly string[] _delimiter;
        private readonly List<string[]> _lines;
        public CsvDocument(ISolidQueueTask task, string name, string filePath, string delimiter = ",") : base(task, name, filePath)
        {
            if (delimiter == null)
            {
                throw new ArgumentNullException(nameof(delimiter));
            }
            _delimiter = new string[] { delimiter };
            // Every line of the file, blank lines included, becomes a row. For example, "a,,b"
            // gives three fields with an empty middle one, and quoted delimiters are split like
            // any other.
            _lines = File.ReadLines(filePath).Select(line => line.Split(_delimiter, StringSplitOptions.None)).ToList();
        }
        public int RowCount { get { return _lines.Count; } }
        /// <summary>
        /// An out-of-range row or column yields null instead of throwing, since rows can differ in
        /// length.
        /// </summary>
        public string? this[int row, int column] {
            get
            {
                if (row < 0 || row >= _lines.Count)
                {
                    return null;
                }
                if (column < 0 || column >= _lines[row].Length)
                {
                    return null;
                }
                return _lines[row][column];
            } 
        }
        /// <summary>
        /// The rows are only read, so there is nothing to write; closing always succeeds.
        /// </summary>
        public override bool SaveAndClose(IReportLogger logger)
        {
            return true;
        }
    }
}
