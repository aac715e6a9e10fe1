/*
 * Writes a result set to a CSV or STDF file in the given folder and returns the full path. Both
 * formats name the file from the last result through BuildFileName, so that result's article,
 * family, lot, code and date name the whole file.
 */
using SensorTestFramework.Reporting.CSV;
using SensorTestFramework.Reporting.STDF;
using SensorTestFramework.TestSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SensorTestFramework.Reporting
{
    public static class TestReport
    {
        public static string SaveCsv(string folderPath, IEnumerable<ITestResult> results)
        {
            // An empty sequence makes LastOrDefault return null, which BuildFileName rejects with
            // an exception before any report is written.
            string file = folderPath + "\\" + BuildFileName(results.LastOrDefault()) + ".csv";
            CsvReport<ITestResult> report = new CsvReport<ITestResult>();

            report.Save(file, results);
            return file;
        }
        /// <summary>
        /// The two limit results go to the STDF writer separately from the measured results and the
        /// sensor object.
        /// </summary>
        public static string SaveStdf<TSensorFamily>(string folderPath, ITestResult LowerLimit, ITestResult HigherLimit, List<ITestResult> results, TSensorFamily sensor)
        {
            string file = folderPath + "\\" + BuildFileName(results.LastOrDefault()) + ".stdf";
            StdfReport<ITestResult,TSensorFamily> report = new StdfReport<ITestResult, TSensorFamily>();

            report.Save(file, LowerLimit, HigherLimit, results, sensor);
            return file;
        }
        private static string BuildFileName(ITestResult result)
        {
            if (result == null) throw new IndexOutOfRangeException("Empty result, could not save file");
            // Example: article "A-12.3", family "sensor", lot 7, code T1 gives
            // DRADEREX12.3.SENSO_7_T1_2024-01-02_03-04-05-006.
            return string.Format("DRADEREX{0}.{1}_{2}_{3}_{4:yyyy-MM-dd}_{4:HH}-{4:mm}-{4:ss}-{4:fff}",
                Regex.Replace(result.ArticleNumber, "[^0-9.]", ""),
                new String(result.ProductFamilyCode.Take(5).ToArray()).ToUpper(),
                result.LotId,
                result.TestCode,
                result.TestDate
            );
        }
    }
}
