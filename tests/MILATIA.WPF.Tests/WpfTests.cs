/*
 * Exercises the small WPF-side helpers, one per test, each with inline input and a check of the
 * normal result plus the fallback for null, a missing attribute or a value of the wrong type.
 * ServiceManager is static, so its test shares registrations with any other code in the same
 * process that registers an IComparer.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using MILATIA.WPF.Command;
using MILATIA.WPF.Geometry;
using MILATIA.WPF.Helpers;
using MILATIA.WPF.Service;
using Xunit;

namespace MILATIA.WPF.Tests
{
    public class WpfTests
    {
        [Fact]
        public void ParseHelpersCastsAListWhenItsFirstItemFits()
        {
            // Only the first item decides: "a" is a string, so the list is accepted, and the later
            // 1, which isn't one, becomes null instead of failing the call.
            Assert.True(ParseHelpers<object, string>.TryParseList(new List<object> { "a", 1 }, out var strings));
            Assert.Equal(new[] { "a", null }, strings);
            // When the first item doesn't fit, the whole call fails and the out list is null.
            Assert.False(ParseHelpers<object, string>.TryParseList(new List<object> { 1 }, out strings));
            Assert.Null(strings);
            Assert.False(ParseHelpers<object, string>.TryParseList(null, out strings));
        }

        private enum Sample
        {
            /// <summary>
            /// First carries both attributes and Second carries none, so the test covers both the
            /// found case and the empty-text case.
            /// </summary>
            [Description("First one"), DefaultValue(5)] First,
            Second,
        }

        [Fact]
        public void EnumHelperReadsAttributesOrGivesEmptyText()
        {
            Assert.Equal("First one", EnumHelper.GetDescriptionAttribute(Sample.First));
            // The DefaultValue of 5 comes back as its text, "5".
            Assert.Equal("5", EnumHelper.GetDefaultValueAttribute(Sample.First));
            Assert.Equal(string.Empty, EnumHelper.GetDescriptionAttribute(Sample.Second));
            Assert.Equal(string.Empty, EnumHelper.GetDefaultValueAttribute(Sample.Second));
        }

        [Fact]
        public void ObjectAsStringComparerIgnoresCaseAndSortsNullFirst()
        {
            var comparer = new ObjectAsStringComparer();
            Assert.Equal(0, comparer.Compare("abc", "ABC"));
            // Non-strings are compared as text: 1 becomes "1", which sorts before "b".
            Assert.True(comparer.Compare(1, "b") < 0);
            Assert.True(comparer.Compare(null, "a") < 0);
            Assert.True(comparer.Compare("a", null) > 0);
            Assert.Equal(0, comparer.Compare(null, null));
        }

        [Fact]
        public void PlaneHelperMeasuresFromAPlaneOffTheOrigin()
        {
            // The normal isn't unit length, so the expected 3 for (1,1,8) means the result is
            // divided by the normal's length: (2*8 - 10) / 2 = 3.
            var plane = new Plane(new Vector3(0, 0, 2), -10); // z = 5
            var above = new Vector3(1, 1, 8);
            var onPlane = new Vector3(3, 4, 5);
            Assert.Equal(3, PlaneHelper.PerpendicularDistance(ref above, ref plane), 9);
            // (3,4,5) gives 2*5 - 10 = 0, so it lies on the plane.
            Assert.Equal(0, PlaneHelper.PerpendicularDistance(ref onPlane, ref plane), 9);
            Assert.True(PlaneHelper.ClassifyPoint(ref above, ref plane) > 0);
        }

        [Fact]
        public void RelayCommandsRunTheirDelegates()
        {
            var runs = 0;
            var allowed = false;
            // CanExecute ignores its argument and asks the delegate on each call, so changing
            // allowed changes the answer without building a new command.
            var command = new RelayCommand(() => runs++, () => allowed);
            Assert.False(command.CanExecute(null));
            allowed = true;
            Assert.True(command.CanExecute("ignored"));
            command.Execute(null);
            Assert.Equal(1, runs);
            Assert.True(new RelayCommand(() => { }).CanExecute(null));

            var seen = new List<int>();
            // A parameter that isn't an int fails CanExecute, yet Execute still runs the action
            // with default(int), which is why seen ends with 0.
            var typed = new RelayCommand<int>(seen.Add, n => n > 0);
            Assert.True(typed.CanExecute(3));
            Assert.False(typed.CanExecute(-3));
            Assert.False(typed.CanExecute("not an int"));
            typed.Execute(4);
            typed.Execute("not an int");
            Assert.Equal(new[] { 4, 0 }, seen);
        }

        [Fact]
        public void ServiceManagerKeepsTheLastServicePerType()
        {
            var first = new ObjectAsStringComparer();
            var second = new ObjectAsStringComparer();
            // RegisterService returns the service it just stored; registering again for the same
            // type replaces it, and a type with nothing registered gives null.
            Assert.Same(first, ServiceManager.RegisterService<IComparer>(first));
            Assert.Same(first, ServiceManager.GetService<IComparer>());
            ServiceManager.RegisterService<IComparer>(second);
            Assert.Same(second, ServiceManager.GetService<IComparer>());
            Assert.Null(ServiceManager.GetService<IEqualityComparer>());
        }
    }
}
