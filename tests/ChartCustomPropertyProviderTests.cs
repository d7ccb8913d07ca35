/*
 * Checks that a chart saved through ChartCustomPropertyProvider and restored into a second chart
 * comes back with the first chart's series mappings, sorts and filters, and none of the second
 * chart's own. Save and Restore share one provider and call it in the framework's order. Each fact
 * builds a source chart, round-trips it, then inspects the restored chart or the saved dictionary.
 * The last two tests cover a name the provider does not declare and a restored value of the wrong
 * type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Charting;
using Telerik.Windows.Data;
using Telerik.Windows.Persistence.Services;
using Xunit;

namespace SilverlightApplication1.Tests
{
    /// <summary>
    /// These tests call the provider the way the persistence framework does: ProvideValue for each
    /// declared property to save, then InitializeObject and RestoreValue on a second chart.
    /// </summary>
    public class ChartCustomPropertyProviderTests
    {
        /// <summary>
        /// One provider serves both Save and Restore within a test; xUnit builds a fresh class
        /// instance for each test, so nothing carries over between tests.
        /// </summary>
        private readonly ChartCustomPropertyProvider provider = new ChartCustomPropertyProvider();

        private Dictionary<string, object> Save(RadChart chart)
        {
            Dictionary<string, object> saved = new Dictionary<string, object>();

            // Keys come from GetCustomProperties, so Restore can look up every declared name. If a
            // name were declared twice, the later value would overwrite the earlier one here.
            foreach (CustomPropertyInfo info in provider.GetCustomProperties())
            {
                saved[info.Name] = provider.ProvideValue(info, chart);
            }

            return saved;
        }

        /// <summary>
        /// Restores into a chart that already holds a mapping, a sort and a filter of its own.
        /// </summary>
        private RadChart Restore(Dictionary<string, object> saved)
        {
            // The "Old" mapping, sort and filter let each test show that restoring replaces the
            // chart's contents rather than adding to them.
            RadChart chart = new RadChart();
            chart.SeriesMappings.Add(new SeriesMapping { LegendLabel = "Old" });
            chart.SortDescriptors.Add(new ChartSortDescriptor { Member = "Old" });
            chart.FilterDescriptors.Add(new ChartFilterDescriptor { Member = "Old", Value = 0 });

            // InitializeObject runs before any RestoreValue, the same order the framework uses.
            provider.InitializeObject(chart);
            foreach (CustomPropertyInfo info in provider.GetCustomProperties())
            {
                // If the names declared here differed from those seen in Save, this indexer would
                // throw KeyNotFoundException.
                provider.RestoreValue(info, chart, saved[info.Name]);
            }

            return chart;
        }

        [Fact]
        public void SeriesMappingsComeBackInPlaceOfTheChartsOwn()
        {
            ItemMapping sales = new ItemMapping { FieldName = "Sales" };
            ItemMapping month = new ItemMapping { FieldName = "Month" };
            SeriesMapping mapping = new SeriesMapping { ChartAreaName = "Area1", CollectionIndex = 2, LegendLabel = "Sales" };
            mapping.ItemMappings.Add(sales);
            mapping.ItemMappings.Add(month);
            mapping.SortDescriptors.Add(new ChartSortDescriptor { Member = "Month", SortDirection = ListSortDirection.Descending });
            mapping.FilterDescriptors.Add(new ChartFilterDescriptor { Member = "Region", Operator = FilterOperator.IsEqualTo, Value = "North", IsCaseSensitive = true });
            mapping.GroupingSettings.StackGroupFieldName = "Stack";
            mapping.GroupingSettings.ShouldCreateSeriesForLastGroup = true;
            mapping.GroupingSettings.ShouldFlattenSeries = true;
            mapping.GroupingSettings.GroupDescriptors.Add(new ChartGroupDescriptor { Member = "Year", MemberType = typeof(int) });
            mapping.GroupingSettings.GroupDescriptors.Add(new ChartGroupDescriptor { Member = "Region", MemberType = typeof(string) });
            RadChart chart = new RadChart();
            chart.SeriesMappings.Add(mapping);

            // Assert.Single fails if the "Old" mapping survived next to the saved one.
            SeriesMapping restored = Assert.Single(Restore(Save(chart)).SeriesMappings);

            Assert.Equal("Area1", restored.ChartAreaName);
            Assert.Equal(2, restored.CollectionIndex);
            Assert.Equal("Sales", restored.LegendLabel);
            // Assert.Same expects the restored item mappings to be the very objects that were
            // added, not equal copies.
            Assert.Collection(restored.ItemMappings, im => Assert.Same(sales, im), im => Assert.Same(month, im));
            ChartSortDescriptor sort = Assert.Single(restored.SortDescriptors);
            Assert.Equal("Month", sort.Member);
            Assert.Equal(ListSortDirection.Descending, sort.SortDirection);
            ChartFilterDescriptor filter = Assert.Single(restored.FilterDescriptors);
            Assert.Equal("Region", filter.Member);
            Assert.Equal(FilterOperator.IsEqualTo, filter.Operator);
            Assert.Equal("North", filter.Value);
            Assert.True(filter.IsCaseSensitive);
            Assert.Equal("Stack", restored.GroupingSettings.StackGroupFieldName);
            Assert.True(restored.GroupingSettings.ShouldCreateSeriesForLastGroup);
            Assert.True(restored.GroupingSettings.ShouldFlattenSeries);
            Assert.Collection(restored.GroupingSettings.GroupDescriptors,
                gd => { Assert.Equal("Year", gd.Member); Assert.Equal(typeof(int), gd.MemberType); },
                gd => { Assert.Equal("Region", gd.Member); Assert.Equal(typeof(string), gd.MemberType); });
        }

        [Fact]
        public void ChartSortsComeBackInPlaceOfTheChartsOwn()
        {
            RadChart chart = new RadChart();
            chart.SortDescriptors.Add(new ChartSortDescriptor { Member = "Year", SortDirection = ListSortDirection.Descending });
            // No direction is set, so it stays ListSortDirection.Ascending, the enum's default,
            // which the second check below relies on.
            chart.SortDescriptors.Add(new ChartSortDescriptor { Member = "Sales" });

            RadChart restored = Restore(Save(chart));

            Assert.Collection(restored.SortDescriptors,
                sd => { Assert.Equal("Year", sd.Member); Assert.Equal(ListSortDirection.Descending, sd.SortDirection); },
                sd => { Assert.Equal("Sales", sd.Member); Assert.Equal(ListSortDirection.Ascending, sd.SortDirection); });
        }

        [Fact]
        public void ChartFiltersComeBackInPlaceOfTheChartsOwnAndAnUnsetOneKeepsItsPlace()
        {
            RadChart chart = new RadChart();
            chart.FilterDescriptors.Add(new ChartFilterDescriptor { Member = "Region", Operator = FilterOperator.IsLessThan, Value = "M", IsCaseSensitive = true });
            // Value stays FilterDescriptor.UnsetValue. The test expects its proxy at index 1 to
            // have a null Member, a null Value and IsEqualTo, the enum's first member. It also
            // expects the restored list to keep an entry at position 1, so the "Sales" filter
            // stays third.
            chart.FilterDescriptors.Add(new ChartFilterDescriptor { Member = "Unset", Operator = FilterOperator.IsGreaterThan });
            chart.FilterDescriptors.Add(new ChartFilterDescriptor { Member = "Sales", Operator = FilterOperator.IsGreaterThan, Value = 100, MemberType = typeof(int) });

            Dictionary<string, object> saved = Save(chart);
            RadChart restored = Restore(saved);

            // IsType requires the exact type List<FilterDescriptorProxy>; a subclass or another
            // collection type would fail here.
            List<FilterDescriptorProxy> proxies = Assert.IsType<List<FilterDescriptorProxy>>(saved["FilterDescriptors"]);
            // Only the third filter set MemberType, so only its proxy is checked for Type.
            Assert.Equal(typeof(int), proxies[2].Type);
            Assert.Null(proxies[1].Member);
            Assert.Null(proxies[1].Value);
            Assert.Equal(FilterOperator.IsEqualTo, proxies[1].Operator);
            Assert.Collection(restored.FilterDescriptors,
                fd => { Assert.Equal("Region", fd.Member); Assert.Equal(FilterOperator.IsLessThan, fd.Operator); Assert.Equal("M", fd.Value); Assert.True(fd.IsCaseSensitive); },
                fd => Assert.Null(fd.Member),
                fd => { Assert.Equal("Sales", fd.Member); Assert.Equal(FilterOperator.IsGreaterThan, fd.Operator); Assert.Equal(100, fd.Value); });
        }

        [Fact]
        public void AnUndeclaredPropertyGivesNull()
        {
            // "Legend" is not among the declared names, so ProvideValue is expected to return null
            // rather than throw.
            Assert.Null(provider.ProvideValue(new CustomPropertyInfo("Legend", typeof(object)), new RadChart()));
        }

        [Theory]
        [InlineData("SeriesMappings")]
        [InlineData("SortDescriptors")]
        [InlineData("FilterDescriptors")]
        public void RestoringAValueOfAnotherTypeThrows(string name)
        {
            // For each of the three declared names, passing a List<ItemMapping> instead of that
            // property's own type is expected to throw NullReferenceException.
            Assert.Throws<NullReferenceException>(
                () => provider.RestoreValue(new CustomPropertyInfo(name, typeof(object)), new RadChart(), new List<ItemMapping>()));
        }
    }
}
