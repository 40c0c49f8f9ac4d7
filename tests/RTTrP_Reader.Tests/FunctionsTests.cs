/*
 * Unit tests for Functions' filtering and sorting, run against the static ArtNet and RTTrPM
 * collections. Each test fills a source collection, calls Functions.Filter or Functions.Sort and
 * compares the resulting IDs or names in order.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using RTTrP_Reader;
using Xunit;

namespace RTTrP_Reader.Tests
{
    public class FunctionsTests
    {
        public FunctionsTests()
        {
            // xUnit builds a new instance per test, so clearing the static lists here keeps items
            // from earlier tests out; parallel runs are disabled assembly-wide because every test
            // class shares these lists.
            SynchronizationContext.SetSynchronizationContext(new WindowContext());
            ArtNet.ArtNetUniverses.Clear();
            RTTrPM.Trackables.Clear();
        }

        static void AddUniverses(params int[] ids)
        {
            foreach (int id in ids)
            {
                ArtNet.ArtNetUniverses.Add(new Universe { ID = id });
            }
        }

        [Fact]
        public void FilterByRangeTakesTheUniversesBetweenItsEnds()
        {
            AddUniverses(1, 3, 5, 7);

            // The ends are given high first, and the expected 3 and 5 are exactly the IDs lying
            // between 2 and 6.
            Functions.Filter("6-2", 4);

            Assert.Equal(new[] { 3, 5 }, ArtNet.FilteredArtNetUniverses.Select(u => u.ID));

            Functions.Filter("1-64000", 4);

            Assert.Equal(new[] { 3, 5 }, ArtNet.FilteredArtNetUniverses.Select(u => u.ID));
        }

        [Fact]
        public void FilterByTextMatchesTrackableNamesWhateverTheirCase()
        {
            RTTrPM.Trackables.Add(new Trackable { TrackableName = "Actor" });
            RTTrPM.Trackables.Add(new Trackable { TrackableName = "Prop" });
            RTTrPM.Trackables.Add(new Trackable { TrackableName = "Reactor" });

            // Act appears in both Actor and Reactor, so the upper-case ACT has to match without
            // regard to case, while Prop is dropped.
            Functions.Filter("ACT", 1);

            Assert.Equal(new[] { "Actor", "Reactor" }, RTTrPM.FilteredTrackables.Select(t => t.TrackableName));
        }

        [Fact]
        public void SortOrdersUniversesByNumber()
        {
            AddUniverses(10, 2, 1);

            // The order is numeric, so 10 comes after 2 rather than between 1 and 2 as text order
            // would place it.
            Functions.Sort(ArtNet.ArtNetUniverses);

            Assert.Equal(new[] { 1, 2, 10 }, ArtNet.ArtNetUniverses.Select(u => u.ID));
        }

        [Fact]
        public void SortOrdersEqualElementsAmongTheOthers()
        {
            // The duplicate 1 checks that equal values both end up ahead of the larger ones.
            var numbers = new ObservableCollection<int> { 2, 1, 3, 1 };

            Functions.Sort(numbers);

            Assert.Equal(new[] { 1, 1, 2, 3 }, numbers);
        }
    }
}
