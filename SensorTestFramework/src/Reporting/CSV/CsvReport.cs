using SensorTestFramework.Reporting.STDF;
using SensorTestFramework.TestSystem;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SensorTestFramework.Reporting.CSV
{
    /// <summary>
    /// A report with one row per result: the columns are the TestColumn entries the STDF report
    /// writes, composite lists expanded, under the same names.
    /// </summary>
    /// <typeparam name="T">Type of the result with information about the test.</typeparam>
    internal sealed class CsvReport<T> where T : ITestResult
    {
        private const string SEPARATOR = ",";

        /// <summary>
        /// Writes a header of column names, then the results in the given order. A column missing
        /// from a result, e.g. a shorter list, leaves its cell empty; values are written in the
        /// invariant culture.
        /// </summary>
        /// <param name="filename">The path and filename to save to.</param>
        /// <param name="results">The results, one row each.</param>
        public void Save(string filename, IEnumerable<T> results)
        {
            var stdf = new StdfReport<T, object>();
            var rows = results.Select(r => stdf.GetProperties(r).ToDictionary(e => e.Name, e => e.Value)).ToList();
            var names = rows.SelectMany(r => r.Keys).Distinct().ToList();

            var lines = new List<string> { string.Join(SEPARATOR, names.Select(Escape)) };
            lines.AddRange(rows.Select(r => string.Join(SEPARATOR, names.Select(n => Escape(r.TryGetValue(n, out var v) ? Convert.ToString(v, CultureInfo.InvariantCulture) : "")))));
            File.WriteAllLines(filename, lines);
        }

        private static string Escape(string cell)
        {
            if (cell == null || cell.IndexOfAny(new[] { ',', '"', '\r', '\n' }) == -1)
                return cell;
            return "\"" + cell.Replace("\"", "\"\"") + "\"";
        }
    }
}
