/*
 * Turns a list of test results into an STDF V4 record stream and writes it to a file through Save,
 * which hands the records from BuildStdf to StdfFileWriter. GetProperties uses reflection to
 * flatten each result into Entry objects, one per property marked with TestColumnAttribute, and
 * recurses into composite properties to build combined test numbers and suffixed names. BuildStdf
 * writes the FAR, ATR and MIR header, then a PIR, PTR/FTR tests and a PRR for each result,
 * followed by TSR statistics, HBR, SBR, PCR and MRR. Limits are looked up by matching entry name
 * and type in the entries flattened from the lower and higher limit results. UniqueEntryList
 * checks that test numbers are in range and not repeated, and the listIndex field numbers the
 * items of each composite list.
 */
using LinqToStdf;
using LinqToStdf.Records.V4;
using SensorTestFramework.TestSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Text;

namespace SensorTestFramework.Reporting.STDF
{
    /// <summary>
	/// A report to generate STDF V4
	/// </summary>
    /// <typeparam name="TResult">Type of the result with information about the test.</typeparam>
    /// <typeparam name="TSensorFamily">Type of the enum type of sensor IDs.</typeparam>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal sealed class StdfReport<TResult, TSensorFamily> where TResult : ITestResult
	{
		/// <summary>
		/// Written into the FAR record as the STDF format version.
		/// </summary>
		private const byte STDF_VERSION = 4;

		/// <summary>
		/// These values fill the tester, head, site and station fields of every record that carries
		/// them.
		/// </summary>
		private const string TEST_TESTER_TYPE = "Final Test";
		private const byte TEST_HEAD_NUMBER = 1;
		private const byte TEST_SITE_NUMBER = 1;
		private const byte TEST_STATION_NUMBER = 0;

		/// <summary>
		/// Only PC is used, as the FAR CPU type.
		/// </summary>
		private enum FarCpuType
		{
			SUN = 1,
			PC = 2
		}

		/// <summary>
		/// These values are the exact bit patterns ComputePTRTestFlag compares against. NoLimits is
		/// the OR of the other two: 0b10000010 | 0b01000010 = 0b11000010.
		/// </summary>
		private enum PtrOptionalFlags
		{
			NoHighLimit = 0b10000010,
			NoLowLimit = 0b01000010,
			NoLimits = 0b11000010
		}

		private enum PtrTestFlag : byte
		{
			Pass = 0b00000000,              // (All flags off) Test completed, no alarms
			Fail = 0b10000000               // (bit 7 on) Test failed.
		}
		private enum FtrTestFlag : byte
		{
			Pass = 0b00000000,              // (All flags off) Test completed, no alarms
			Fail = 0b10000000,              // (bit 7 on) Test failed.
			NotRated = 0b01010000,          // (bits 4, 6 on) Test completed, no pass/fail indication
		}

		/// <summary>
		/// TEST_FLAG_PASS is 0, the same as the Pass members of both flag enums, so the HBR code
		/// can compare an FTR flag against it.
		/// </summary>
		private const byte TEST_FLAG_PASS = 0;
		private const byte TEST_FLAG_FAIL = 8;
		private const byte TEST_FLAG_NOTRATED = 16;

		/// <summary>
		/// Reset to 0 at the start of each composite list and increased once per item, so each item
		/// gets its own suffix and test number.
		/// </summary>
		private int listIndex;

		/// <summary>
		/// Creates a collection of STDF StdfRecords.
		/// </summary>
		/// <param name="results">The collection of test results.</param>
		/// <returns>The STDF records.</returns>
		private List<StdfRecord> BuildStdf(ITestResult LowerLimit, ITestResult HigherLimit, List<ITestResult> results, string sensor)
		{
			// Every file starts with FAR then ATR, ahead of the MIR.
			var records = new List<StdfRecord> {
				new Far {
					CpuType = (byte) FarCpuType.PC,
					StdfVersion = STDF_VERSION
				},
				new Atr {
					ModifiedTime = DateTime.UtcNow,
					CommandLine = "changes by LinqToStdf (c) 2016"
				}
            };
			// Header fields come from the first result, so a non-empty list is needed: First and
			// Aggregate throw on an empty one. OperatorName joins the distinct testers, so A, B, A
			// gives "A | B". RetestCode is "Y" only for a single result whose serial number shows
			// up in TestResultList.Singleton with a different test date.
			var mir = new Mir {
				PartType = results.FirstOrDefault()?.ArticleNumber ?? "null",
				LotId = ConvertToASCII(results.FirstOrDefault()?.LotId ?? "null"),
				TestCode = results.FirstOrDefault()?.TestCode + ";PS1",
				SerialNumber = results.Count == 1 ? results.FirstOrDefault().SerialNumber : "",
				StartTime = results.FirstOrDefault()?.TestDate ?? default(DateTime),
				SetupTime = results.FirstOrDefault()?.TestDate ?? default(DateTime),   // no setup, use test start time
				OperatorName = ConvertToASCII(results.GroupBy(t => t.Tester).Select(t => t.Key).Aggregate((current, next) => current + " | " + next)),
				RetestCode = results.Count == 1 && TestResultList.Singleton.Any(x => x.SerialNumber == results.FirstOrDefault().SerialNumber && x.TestDate != results.FirstOrDefault().TestDate) ? "Y" : "N",
				StationNumber = TEST_STATION_NUMBER,
				TesterType = TEST_TESTER_TYPE,
				ModeCode="1",                                                           // fixed value according to STDF specification V4
				TestTemperature = "",
				UserText = "",
				AuxiliaryFile = "",
				PackageType = "",
				DateCode = "",
				FacilityId = "",
				FloorId = "",
				ProcessId = "",
				OperationFrequency = "",
				SpecificationName = "",
				SpecificationVersion = "",
				FlowId = "",
				SetupId = "",
				NodeName = Environment.MachineName,
				ExecType = Assembly.GetEntryAssembly().GetTypes().Where(x=>x.Name== "Program").First().Namespace,
                ExecVersion = Assembly.GetEntryAssembly().GetName().Version.ToString(),
			};
			// Keeps up to the first five characters of the part type: "AB12345" gives "AB123", and
			// "AB" stays "AB".
			mir.FamilyId = mir.PartType?.Substring(0, mir.PartType.Length < 5 ? mir.PartType.Length : 5) ?? "";
			mir.JobName = mir.ExecType + " " + mir.ExecVersion;
			records.Add(mir);

			// The limit results are flattened once here and looked up by column name and type for
			// every part.
			List<Entry> highLims = GetProperties(HigherLimit, 0), LowLims = GetProperties(LowerLimit, 0);
			// The total-score entry lets the loop recognise the overall-result FTR by its test
			// text. That FTR is kept out of the soft bin and later decides the HBR.
			var totalScore = GetEntryProperty(nameof(ITestResult.TotalScore), results.First());

			foreach (var result in results)
			{
				// Each part opens with a PIR and closes with a PRR, and its test records sit in
				// between.
				records.Add(new Pir
				{
					SiteNumber = TEST_SITE_NUMBER,
					HeadNumber = TEST_HEAD_NUMBER
				});
				var columns = GetProperties(result);
				// Holds the test number of the first failing test, in ordinal order, and -1 while
				// none has failed. It becomes the PRR SoftBin.
				int lastFailedTest = -1;
				foreach (var column in columns)
				{
					var ordinal = column.Ordinal;
					var columnName = RemoveWhiteSpaces(ConvertToASCII(column.Name));
					var columnUnit = column.Unit;
					var columnValue = column.Value?.ToString() ?? "";
					Type columnType = column.Type;
					// A null or empty value produces no test record for that part.
					if (!string.IsNullOrEmpty(columnValue))
					{

						// The lookup uses the raw column name rather than the ASCII, underscored
						// text. A missing limit becomes "" and later fails to parse.
						var HighLimit = (GetProperty(column.Name, column.Type, highLims))?.Value?.ToString() ?? "";
						var LowLimit = (GetProperty(column.Name, column.Type, LowLims))?.Value?.ToString() ?? "";

						var value = 0f;
						// if value is a number: PTR
						// else; FTR
						if (columnType != typeof(string) && float.TryParse(columnValue, out value))
						{
							var ptr = new Ptr
							{
								TestNumber = ordinal,
								HeadNumber = TEST_HEAD_NUMBER,
								SiteNumber = TEST_SITE_NUMBER,
								TestText = columnName,
								Result = CheckAndReplaceInfinity(value)
							};
							// Units are set only for a non-blank prefix. Scaling and format are
							// set only when the unit was built with a format string.
							if (columnUnit != null && !string.IsNullOrWhiteSpace(columnUnit.Prefix))
							{
								ptr.Units = columnUnit.Prefix;
								if (columnUnit.Format != null)
								{
									ptr.ResultScalingExponent = columnUnit.ScalingExponent;
									ptr.ResultFormatString = columnUnit.Format;
								}
							}
							// If the high limit is missing, NoHighLimit is set. If the low limit
							// is then missing too, NoLowLimit is ORed in and the flags equal
							// NoLimits.
							if (float.TryParse(HighLimit, out value))
								ptr.HighLimit = CheckAndReplaceInfinity(value);
							else
								ptr.OptionalFlags = (byte)PtrOptionalFlags.NoHighLimit;
							if (float.TryParse(LowLimit, out value))
								ptr.LowLimit = CheckAndReplaceInfinity(value);
							else
								ptr.OptionalFlags = (byte)(ptr.OptionalFlags.GetValueOrDefault() | (byte)PtrOptionalFlags.NoLowLimit);
							// The flag is computed after the limits and OptionalFlags are filled
							// in, since ComputePTRTestFlag reads them.
							ptr.TestFlags = ComputePTRTestFlag(ptr);
							if (lastFailedTest == -1 && ptr.TestFlags == (byte)PtrTestFlag.Fail)
							{
								lastFailedTest = (int)ptr.TestNumber;
							}
							records.Add(ptr);
						}
						else
						{
							// String columns, and values that fail to parse as a float, become
							// functional tests whose flag comes from the text.
							var ftr = new Ftr
							{
								TestNumber = ordinal,
								HeadNumber = TEST_HEAD_NUMBER,
								SiteNumber = TEST_SITE_NUMBER,
								TestFlags = ComputeFTRTestFlag(columnValue),
								TestText = columnName,
								ResultText = ConvertToASCII(columnValue)
							};
							// The total-score column is excluded so that SoftBin names an
							// individual failing test rather than the overall result.
							if (lastFailedTest == -1 && ftr.TestText != RemoveWhiteSpaces(ConvertToASCII(totalScore.Name)) && ftr.TestFlags == (byte)FtrTestFlag.Fail)
							{
								lastFailedTest = (int)ftr.TestNumber;
							}
							records.Add(ftr);
						}
					}
				}
				// HardBin is 1 for Pass, 2 for Fail and 3 otherwise. TestCount counts the results
				// in this list that share the serial number. TestTime is the span in milliseconds,
				// truncated to uint.
				records.Add(new Prr
				{
					HeadNumber = TEST_HEAD_NUMBER,
					SiteNumber = TEST_SITE_NUMBER,
					TestCount = (ushort)results.Count(x => x.SerialNumber == result.SerialNumber),
					HardBin = (ushort)(result.TotalScore == Score.Pass ? 1 : result.TotalScore == Score.Fail ? 2 : 3),
					SoftBin = (ushort)(lastFailedTest == -1 ? 1 : lastFailedTest),
					PartId = result.SerialNumber,
					TestTime = (uint)result.TestSpan.TotalMilliseconds,
					Failed = result.TotalScore == Score.Fail,
					PartFlag = result.TotalScore == Score.Pass ? TEST_FLAG_PASS : result.TotalScore == Score.Fail ? TEST_FLAG_FAIL : TEST_FLAG_NOTRATED
				});
            }

			// Add a test summary item for each column
			var allResults = results.Select(z => GetProperties(z));
            // Summary rows follow the columns of the first result only, and only Score or numeric
            // columns get a TSR.
            foreach (var column in allResults.First())
			{
				if ((column.Type == typeof(Score) || Tools.IsNumericType(column.Type)))
				{
					var tsr = new Tsr
					{
						HeadNumber = TEST_HEAD_NUMBER,
						SiteNumber = TEST_SITE_NUMBER,
						TestNumber = column.Ordinal,
						TestName = RemoveWhiteSpaces(ConvertToASCII(column.Name)),
						ExecutedCount = (uint)results.Count,
						AlarmCount = 0
					};

					// A score counts as failed when its value is Fail
					if ((column.Type == typeof(Score) && Enum.TryParse(column.Value.ToString(), out Score score)))
					{
						// For a Score column the failed count reflects only the first result's
						// value, 1 or 0. A Score name such as "Pass" does not parse as a float, so
						// the block below is skipped.
						tsr.FailedCount = (uint)(score == Score.Fail ? 1 : 0);
						tsr.TestMin = null;
						tsr.TestMax = null;
						tsr.TestSum = null;
						tsr.TestSumOfSquares = null;
					}

					// All other numbers via conversion to float, and finally computation of the statistics
					if (float.TryParse(column.Value?.ToString() ?? "", out var value))
					{
						// Statistics cover the column across all results, matched by name and
						// type. Results where the column is missing or null are left out.
						var numericValues = allResults.Select(x => GetProperty(column.Name, column.Type, x)).Where(x => x?.Value != null && Tools.IsNumericType(x.Type)).Select(x => float.Parse(x.Value.ToString())).ToArray();
						// Counts failing PTRs across all parts whose test text matches this
						// column.
						tsr.FailedCount = (uint)records.OfType<Ptr>().Where(x => x.TestText == RemoveWhiteSpaces(ConvertToASCII(column.Name))).Count(x=>x.TestFlags == (byte)PtrTestFlag.Fail);
						// This column's value in the first result parsed as a number, so
						// numericValues holds at least one element and Min and Max have input.
						tsr.TestMin = numericValues.Min();
						tsr.TestMax = numericValues.Max();
						tsr.TestSum = numericValues.Sum();
						// The sum of the squared values, as STDF readers expect: for values 1, 2
						// and 3 it is 1 + 4 + 9 = 14.
						var sum = numericValues.Sum(x => (float)Math.Pow(x, 2));
						tsr.TestSumOfSquares = CheckAndReplaceInfinity(sum);
					}

					records.Add(tsr);
				}
			}

			// The HBR uses the total-score FTR of the first part only, and its BinCount is fixed
			// at 1. A Fail flag gives bin 2 "FAIL", a Pass flag gives bin 1 "PASS", and anything
			// else gives bin 3 "NOTRATED".
			byte PartFlag = records.OfType<Ftr>().First(x => x.TestText == RemoveWhiteSpaces(ConvertToASCII(totalScore.Name))).TestFlags;
			records.Add(new Hbr
			{
				HeadNumber = TEST_HEAD_NUMBER,
				SiteNumber = TEST_SITE_NUMBER,
				BinNumber = (PartFlag == (byte)FtrTestFlag.Fail) ? (ushort)2 : (PartFlag == TEST_FLAG_PASS) ? (ushort)1 : (ushort)3,
				BinCount = 1,
				BinPassFail = (PartFlag == (byte)FtrTestFlag.Fail) ? "F" : (PartFlag == TEST_FLAG_PASS) ? "P" : " ",
				BinName = (PartFlag == (byte)FtrTestFlag.Fail) ? "FAIL" : (PartFlag == TEST_FLAG_PASS) ? "PASS" : "NOTRATED",
            });

			// The soft bin record follows the first part's PRR.
			ushort softBin = records.OfType<Prr>().First().SoftBin.Value;
			if (softBin == 1)
			{
				var passedTestSoftBin = new Sbr
				{
					HeadNumber = TEST_HEAD_NUMBER,
					SiteNumber = TEST_SITE_NUMBER,
					BinNumber = 1,
					BinPassFail = "P",
					BinName = "All tests Passed!"
				};
				// GetFirstTest limits the count to the first part's records, so with a passing
				// first part BinCount is 1.
				passedTestSoftBin.BinCount = (uint)(GetFirstTest(records).OfType<Prr>().Count(x => x.SoftBin == passedTestSoftBin.BinNumber));
				records.Add(passedTestSoftBin);
			}
			else
			{
				var failedTestSoftBin = new Sbr
				{
					HeadNumber = TEST_HEAD_NUMBER,
					SiteNumber = TEST_SITE_NUMBER,
					BinNumber = softBin,
					BinPassFail = "F",
					BinName = $"{RemoveWhiteSpaces(ConvertToASCII(allResults.First().First(x => x.Ordinal == softBin).Name))} Failed"
				};
				// Counts every part whose PRR has this same soft bin.
				failedTestSoftBin.BinCount = (uint)(records.OfType<Prr>().Count(x => x.SoftBin == failedTestSoftBin.BinNumber));
				records.Add(failedTestSoftBin);
			}

			// Head 255 marks a summary over all heads. PartCount counts distinct serial numbers.
			// RetestCount counts serials seen more than once, so A, A, B, C, C, C gives 2; the
			// ordering does not change that count.
			records.Add(new Pcr {
				HeadNumber = byte.MaxValue,
				SiteNumber = TEST_SITE_NUMBER,
				PartCount = (uint)results.GroupBy(o => o.SerialNumber).Count(),
				GoodCount = (uint)results.Count(o => o.TotalScore == Score.Pass),
				AbortCount = (uint)results.Count(o => o.TotalScore == Score.NotRated),
				RetestCount = (uint)(from c in (from result in results
                                                group result by result.SerialNumber into sensorsReTested
                                                select new { sensorsReTested, count = sensorsReTested.Count() }
                                                 )
									 orderby c.count descending
									 select new { c.sensorsReTested.Key, Count = c.count })
									 .Where(x => x.Count > 1)
									 .Count()
			}) ;
			// The finish time is the test date of the last result.
			records.Add(new Mrr {
				FinishTime = results.LastOrDefault()?.TestDate ?? default(DateTime)
			});
			return records;
		}

		/// <summary>
		/// Adds an increment to a given index.
		/// </summary>
		/// <param name="index">Increase value.</param>
		/// <returns>Sum of increment.</returns>
		private uint TestNumber(uint index)
			=> index + 1000u;

		/// <summary>
		/// Manages infinity values.
		/// </summary>
		/// <param name="value">The value to be managed.</param>
		/// <returns>the value corrected by the sign.</returns>
		private float CheckAndReplaceInfinity(float value)
		{
			// Infinities are clamped to the largest finite floats, while NaN and finite values
			// pass through unchanged.
			if (float.IsPositiveInfinity(value))
				return float.MaxValue;
			if (float.IsNegativeInfinity(value))
				return float.MinValue;
			return value;
		}

		/// <summary>
		/// Recursively gets a list of TestEntries.
		/// </summary>
		/// <param name="properties">The list of properties from which to extract values.</param>
		/// <param name="instance">The property owner instance.</param>
		/// <param name="compositeName">The name of a composite property.</param>
		/// <param name="compositeOrdinal">The index of a composite property.</param>
		/// <param name="listIterator">The index of the item within a composite list.</param>
		/// <param name="isIEnumerable">Whether the instance is an item of a composite list.</param>
		/// <returns>Recursive list of TestEntries.</returns>
		private List<Entry> GetProperties(PropertyInfo[] properties, object instance, string compositeName = "", uint compositeOrdinal = 0, bool isIEnumerable = false, uint listIterator = 0)
		{
			// Properties are sorted by column ordinal. Unmarked properties sort last with 99999
			// and are skipped below.
			properties = properties.OrderBy(x => x.GetCustomAttributes<TestColumnAttribute>(true).FirstOrDefault()?.Ordinal ?? 99999).ToArray();
			// Every entry, including those returned by the recursive calls, goes through
			// UniqueEntryList checks.
			var entryList = new UniqueEntryList();
			foreach (var property in properties)
			{
				if (Attribute.IsDefined(property, typeof(TestColumnAttribute)))
				{
					var attribute = property.GetCustomAttributes<TestColumnAttribute>(true).First();
					var instanceValue = property.GetValue(instance);
					var type = property.PropertyType;
					var ordinal = attribute.Ordinal;
					var name = attribute.Name;
					var isComposite = attribute.IsComposite;
					Unit unit = null;
					// A unit is built only when the attribute names one. The scaling exponent and
					// format are kept only when a format string is given.
					if (!string.IsNullOrWhiteSpace(attribute.Unit))
						unit = !string.IsNullOrWhiteSpace(attribute.FormatString) ? new Unit(ConvertToASCII(attribute.Unit), (sbyte)attribute.ScalingExponent, attribute.FormatString) : new Unit(ConvertToASCII(attribute.Unit));

					if (isComposite)
					{
						// Each list item is flattened from its public instance properties. Items
						// get the suffix " [name i]" and keep the composite ordinal of this
						// property.
						if (instanceValue is IEnumerable)
						{
							listIndex = 0;
							foreach (var instanceItem in (IEnumerable)instanceValue)
							{
								var instanceProperties = instanceItem.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
								// Items are numbered by their place in the list, so two equal
								// items get test numbers of their own.
								uint itemIndex = (uint)listIndex++;
								entryList.AddRange(GetProperties(instanceProperties, instanceItem, $" [{name} {itemIndex}]", ordinal, true, itemIndex));
							}
						}
						else if (instanceValue is ITestResult)
						{
							// A nested result recurses with this property's ordinal as the
							// composite ordinal and its name prepended to the suffix.
							entryList.AddRange(GetProperties(instanceValue as ITestResult, ordinal, $" [{name}]{compositeName}"));
						}
						else
						{
							var instanceProperties = instanceValue.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
							entryList.AddRange(GetProperties(instanceProperties, instanceValue, $" [{name}]{compositeName}", ordinal));
						}
					}
					else
					{
						// A nested test number joins decimal digits: composite 12 with ordinal 3
						// gives 123, and as list item 2 gives "12"+"3"+"2" = 1232. Too many digits
						// make Parse throw, and UniqueEntryList rejects anything above 65535.
						var testNumber = compositeOrdinal == 0 ? ordinal : UInt32.Parse((compositeOrdinal.ToString() + (isIEnumerable? ordinal.ToString() + listIterator.ToString(): ordinal.ToString())));
						var columnName = $"{name}{compositeName}";
						entryList.Add(new Entry(testNumber, columnName, instanceValue, type, unit));
					}
				}
			}
			return entryList;
		}
		/// <summary>
		/// Entry point for a whole result: reflects over its runtime type's public instance
		/// properties with no composite prefix.
		/// </summary>
		internal List<Entry> GetProperties(ITestResult result, uint compositeOrdinal = 0, string compositeName = "")
		{
			var resultType = result.GetType();
			return GetProperties(resultType.GetProperties(BindingFlags.Public | BindingFlags.Instance), result, compositeName, compositeOrdinal);
		}
		/// <summary>
		/// Gets the entry that matches the specified property name from the result.
		/// </summary>
		/// <param name="propertyName">The name of the property to find.</param>
		/// <param name="result">The result to find the property in.</param>
		/// <returns>The entry.</returns>
		private Entry GetEntryProperty(string propertyName, ITestResult result)
		{
			// Throws for an empty name or a property without TestColumnAttribute. Single then
			// needs exactly one entry with that column name and type.
			if (string.IsNullOrEmpty(propertyName)) throw new ArgumentNullException(nameof(propertyName));
			var property = result.GetType().GetProperty(propertyName);
			var testColumnAttribute = property.GetCustomAttributes<TestColumnAttribute>(true).FirstOrDefault();
			if (testColumnAttribute == null) throw new ArgumentNullException(nameof(propertyName));
			var attributeName = testColumnAttribute.Name;
			return GetProperties(result).Single(x => x.Name == attributeName && x.Type == result.GetType().GetProperty(propertyName).PropertyType);
		}
		/// <summary>
		/// Returns the first entry with this exact name and type, or null if none matches.
		/// </summary>
		private Entry GetProperty(string propertyName, Type type, List<Entry> entryList) => entryList.FirstOrDefault(s => s.Name.Equals(propertyName) && s.Type.Equals(type));
		private static class Tools
		{
            /// <summary>
            /// Holds the built-in numeric types. Columns of other types are left out of the TSR
            /// statistics.
            /// </summary>
            private static HashSet<Type> NumericTypes = new HashSet<Type>()
            {
				typeof(int),
				typeof(double),
				typeof(decimal),
				typeof(long),
				typeof(short),
				typeof(sbyte),
				typeof(byte),
				typeof(ulong),
				typeof(ushort),
				typeof(uint),
				typeof(float)
			};
			public static bool IsNumericType(Type type)
			{
				// A nullable such as int? matches through its underlying int. For a non-nullable
				// type GetUnderlyingType returns null, which the set does not contain.
				return NumericTypes.Contains(type) || NumericTypes.Contains(Nullable.GetUnderlyingType(type));
			}
		}
		/// <summary>
		/// The representation of meta data for an entry in the report
		/// </summary>
		internal class Entry
		{
			/// <summary>
			/// Holds one flattened column: test number, display name, raw value, declared property
			/// type and optional unit.
			/// </summary>
			public Entry(uint ordinal, string name, object value, Type type, Unit unit)
			{
				Ordinal = ordinal;
				Name = name;
				Value = value;
				Type = type;
				Unit = unit;
			}
			public uint Ordinal { get; }
            public string Name { get; }
			public object Value { get; }
			public Type Type { get; }
			public Unit Unit { get; }
			public override string ToString()
			{
				return $"#{Ordinal} {Name}: {Value}";
			}
		}
		internal class Unit
		{
			public Unit(string prefix, sbyte scalingExponent, string FormatString)
			{
				Prefix = prefix;
				ScalingExponent = scalingExponent;
				Format = FormatString;
			}
			/// <summary>
			/// Leaves ScalingExponent at 0 and Format null, so the PTR carries units without
			/// scaling or format.
			/// </summary>
			public Unit(string prefix)
			{
				Prefix = prefix;
				Format = null;
			}

			public string Prefix { get;}
			public sbyte ScalingExponent { get; }
			public string Format { get; }
		}
		/// <summary>
		/// Add and AddRange hide the List methods with new, so the checks run only when called
		/// through a UniqueEntryList reference.
		/// </summary>
		private class UniqueEntryList : List<Entry>
		{
			/// <summary>
			/// Adds a new item to the list that ensures the index does not already exist.
			/// </summary>
			/// <param name="item">The entry to add.</param>
			public new void Add(Entry item)
			{
				// Test numbers must lie in 2 to 65535, so ordinals 0 and 1 are rejected.
				if (item.Ordinal <= 1) throw new ArgumentException($"Invalid TestNumber {item.Ordinal} for column {item.Name}");
				if (item.Ordinal > ushort.MaxValue) throw new ArgumentException($"Invalid TestNumber {item.Ordinal} for column {item.Name}. Value must not be higher than {ushort.MaxValue}.");
				// Duplicates are rejected across the whole flattened list, including entries from
				// nested composites.
				if (this.Any(x => x.Ordinal == item.Ordinal))
					throw new ArgumentException($"TestNumber {item.Ordinal} is duplicate, " + $"between columns {this.Single(x => x.Ordinal == item.Ordinal).Name} and {item.Name}");
				base.Add(item);
			}

			/// <summary>
			/// Adds the entries one by one through <see cref="Add"/>, so each is checked.
			/// </summary>
			/// <param name="items">The entries to add.</param>
			public new void AddRange(IEnumerable<Entry> items)
			{
				foreach (var item in items)
					Add(item);
			}
		}

		/// <summary>
		/// Creates an STDF report at the specified path.
		/// </summary>
		/// <param name="filename">The path and filename to save to.</param>
		/// <param name="sensor">The sensor family this report is for.</param>
		/// <param name="results">The list of TestResults the report should consist of.</param>
		public void Save(string filename, ITestResult LowerLimit, ITestResult HigherLimit, List<ITestResult> results, TSensorFamily sensor = default)
		{
			// The writer is disposed after all records are written. The sensor argument reaches
			// BuildStdf as its ToString text.
			using (var writer = new StdfFileWriter(filename, false))
				writer.WriteRecords(BuildStdf(LowerLimit, HigherLimit, results, sensor.ToString()));
		}

		public IEnumerable<StdfRecord> GetFirstTest(IEnumerable<StdfRecord> testFile)
		{
			var i = 0;
			// Each PIR takes the counter's old value as its key, so the first group is FAR, ATR,
			// MIR and the first PIR. The group skipped to holds the first part's tests, its PRR
			// and the second PIR.
			return testFile.GroupBy(x => x.GetType() == typeof(Pir) ? i++ : i).Skip(1).First();
		}

		/// <summary>
		/// With no optional flags both limits apply, and both bounds are inclusive. With NoLimits
		/// the test always passes, and the single-limit cases check only the limit that exists.
		/// </summary>
		byte ComputePTRTestFlag(Ptr ptr)
		{
			if (!ptr.OptionalFlags.HasValue)
			{
				return (ptr.Result >= ptr.LowLimit && ptr.Result <= ptr.HighLimit) ? TEST_FLAG_PASS : (byte)PtrTestFlag.Fail;
			}
			else if (ptr.OptionalFlags == (int)PtrOptionalFlags.NoLimits)
			{
				return TEST_FLAG_PASS;
			}
			else if (ptr.OptionalFlags == (int)PtrOptionalFlags.NoHighLimit)
			{
				return (ptr.Result >= ptr.LowLimit) ? TEST_FLAG_PASS : (byte)PtrTestFlag.Fail;
			}
			else if (ptr.OptionalFlags == (int)PtrOptionalFlags.NoLowLimit)
			{
				return (ptr.Result <= ptr.HighLimit) ? TEST_FLAG_PASS : (byte)PtrTestFlag.Fail;
			}
			// Any other flag combination throws. BuildStdf sets only the three values handled
			// above.
			throw new KeyNotFoundException("The Specified PTR.OptionalFlag is unknown. Failed to create STDF report.");
		}

		/// <summary>
		/// Null text gives Fail. Text that exactly matches a Score name maps to that score, and
		/// IsDefined is case-sensitive, so "fail" or "1" falls through to Pass.
		/// </summary>
		byte ComputeFTRTestFlag(string value)
		{
			var returnValue = FtrTestFlag.NotRated;
			if (value != null)
			{
				returnValue = FtrTestFlag.Pass;
				if (Enum.IsDefined(typeof(Score), value) && Enum.TryParse(value, out Score parsedScore))
				{
					switch (parsedScore)
					{
						case Score.NotRated:
							returnValue = FtrTestFlag.NotRated;
							break;
						case Score.Pass:
							returnValue = FtrTestFlag.Pass;
							break;
						case Score.Fail:
							returnValue = FtrTestFlag.Fail;
							break;
					}
					return (byte)returnValue;
				}
			}
			else
			{
				returnValue = FtrTestFlag.Fail;
			}
			return (byte)returnValue;
		}

		string ConvertToASCII(string text)
		{
			// The text is encoded as windows-1251 bytes and converted to ASCII, which replaces
			// characters outside ASCII. Null or empty text gives "".
			if (!string.IsNullOrEmpty(text))
				return Encoding.ASCII.GetString(Encoding.Convert(Encoding.GetEncoding("windows-1251"), Encoding.ASCII, Encoding.GetEncoding("windows-1251").GetBytes(text)));
			return "";
		}

		string RemoveWhiteSpaces(string value)
		{
			// Replaces only spaces, so "Offset Voltage" becomes "Offset_Voltage". These
			// underscored names are what the code matches PTR and FTR test texts against.
			return value.Replace(" ", "_");
		}

		string GetTestColumnNameFromResultProperty(ITestResult result, string propertyName)
		{
			// Returns the column name from the property's TestColumnAttribute, or null when the
			// attribute is absent.
			var memberInfo = result.GetType().GetProperty(propertyName);
			var attribute = memberInfo.GetCustomAttributes<TestColumnAttribute>().FirstOrDefault();
			return attribute?.Name;
		}
	}
}
