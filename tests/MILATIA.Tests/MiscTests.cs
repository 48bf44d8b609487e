/*
 * Pins MILATIA extension and utility methods to exact values on small inputs: trimming and
 * padding, blank-tolerant conversions, LINQ and collection helpers, day-of-week flags, attribute
 * lookup and an assembly's build time. Dto exists only as an XmlRoot-marked type for the
 * reflection test.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using MILATIA.Enum;
using MILATIA.Misc;
using MILATIA.Reflection;
using MILATIA.Utils;
using Xunit;

namespace MILATIA.Tests
{
    public class MiscTests
    {
        [XmlRoot("dto")]
        public class Dto { }

        [Fact]
        public void StringExtensionsTrimAndPad()
        {
            Assert.Equal(string.Empty, ((string)null).CheckTrim());
            Assert.Equal(" a", " a  ".CheckTrimEnd());
            Assert.Equal("00042", ((int?)42).PadLeft(5, '0', '-'));
            // A number wider than the width is cut to its leftmost digits, 123456 at width 4
            // giving 1234, and null fills the width with the last argument.
            Assert.Equal("1234", ((int?)123456).PadLeft(4, '0', '-'));
            Assert.Equal("---", ((int?)null).PadLeft(3, '0', '-'));
            Assert.Equal("ab..", "ab".TrimPadRight(4, '.'));
        }

        [Fact]
        public void ConvertExtensionsTreatBlankAsMissing()
        {
            // Whitespace counts as no value: 0 for the plain conversion, null for the nullable
            // one.
            Assert.Equal(0, "  ".ToInt());
            Assert.Null("  ".ToNullableInt());
            Assert.Equal(12L, "12".ToLong());
            Assert.Equal(1.5m, "1.5".ToDecimal(NumberFormatInfo.InvariantInfo));
            Assert.Equal(new DateTime(2024, 1, 31), "01/31/2024".ToDateTime(DateTimeFormatInfo.InvariantInfo));
            // 70000 is above short.MaxValue 32767, so even the nullable conversion throws.
            Assert.Throws<OverflowException>(() => "70000".ToNullableShort());
            Assert.Throws<FormatException>(() => "x".ToInt());
            Assert.Equal("k", new Hashtable { { "k", 1 } }.ToIEnumerable().Single().Key);
        }

        [Fact]
        public void LinqExtensionsPickOrderAndFilter()
        {
            Assert.Equal(-1, new[] { -3, -1 }.MaxBy(x => x));
            // Ties keep the first element, bb before cc; an empty sequence gives default, 0.
            Assert.Equal("bb", new[] { "a", "bb", "cc" }.MaxBy(x => x.Length));
            Assert.Equal(0, new int[0].MaxBy(x => x));
            Assert.Equal(3, new[] { 1, 3, 2 }.Max((a, b) => a > b));
            Assert.True(1.IsBetween(1, 5));
            // IsBetween includes the lower bound and excludes the upper one.
            Assert.False(5.IsBetween(1, 5));
            Assert.Equal(new[] { "a1", "b1" }, new[] { "a1", "a2", "b1" }.DistinctBy(x => x[0]));
            var ordered = new ObservableCollection<int> { 1, 3, 5 };
            ordered.InsertWithOrder(4, (a, b) => a <= b);
            Assert.Equal(new[] { 1, 3, 4, 5 }, ordered);
            // The odd items 1, 3 and 5 sit at indices 0, 1 and 3, returned from last to first.
            Assert.Equal(new[] { 3, 1, 0 }, ordered.GetReverseIndices(x => x % 2 == 1));
            Assert.Equal(2, ordered.RemoveAll(x => x > 3));
            Assert.Equal(new[] { 1, 3 }, ordered);
        }

        [Fact]
        public void DateTimeUtilsMapsEveryDayToItsFlag()
        {
            var week = Enumerable.Range(0, 7).Select(d => DateTimeUtils.GetDayOfWeek(new DateTime(2024, 1, 7).AddDays(d))).ToArray();
            Assert.Equal(EDayOfWeek.Sunday, week[0]);
            Assert.Equal(EDayOfWeek.Saturday, week[6]);
            // The seven days map to seven distinct flags, and ORed together they give 127, all
            // seven low bits set.
            Assert.Equal((EDayOfWeek)127, week.Aggregate((a, b) => a | b));
        }

        [Fact]
        public void ReflectionUtilsReadAttributes()
        {
            Assert.Equal("dto", ReflectionUtils.GetAttributePropertyValue<string>(typeof(Dto), typeof(XmlRootAttribute), "ElementName"));
            // A missing property name and a type without the attribute both give null rather than
            // throwing.
            Assert.Null(ReflectionUtils.GetAttributePropertyValue<string>(typeof(Dto), typeof(XmlRootAttribute), "Missing"));
            Assert.Null(ReflectionUtils.GetAttributePropertyValue<string>(typeof(MiscTests), typeof(XmlRootAttribute), "ElementName"));
            // Dto must be the only XmlRoot-marked type in this namespace of the assembly, and a
            // namespace with none gives an empty result.
            Assert.Equal(new[] { typeof(Dto) }, ReflectionUtils.GetTypesWithAttribute(typeof(Dto).Assembly, typeof(XmlRootAttribute), typeof(Dto).Namespace));
            Assert.Empty(ReflectionUtils.GetTypesWithAttribute(typeof(Dto).Assembly, typeof(XmlRootAttribute), "Other"));
        }

        [Fact]
        public void VersionInformationHelperReadsTheBuildTime()
        {
            var assembly = typeof(MILATIA.Serialization.XmlSerializer).Assembly;
            var written = File.GetLastWriteTimeUtc(assembly.Location);
            // The build time must lie between an hour before and a minute after the file's last
            // write, and a missing file gives null.
            Assert.InRange(assembly.GetBuildTimestamp().Value, written.AddHours(-1), written.AddMinutes(1));
            Assert.Null(Path.Combine(Path.GetTempPath(), "missing.dll").GetBuildTimestamp());
        }
    }
}
