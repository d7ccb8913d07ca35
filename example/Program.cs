using System;
using System.Collections.Generic;
using System.ComponentModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Charting;
using Telerik.Windows.Data;
using Telerik.Windows.Persistence.Services;

namespace SilverlightApplication1
{
    /// <summary>
    /// This example does the persistence framework's part: it saves a chart through
    /// ChartCustomPropertyProvider, restores it into a second chart and prints what came back.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            ChartCustomPropertyProvider provider = new ChartCustomPropertyProvider();

            RadChart chart = new RadChart();
            chart.SeriesMappings.Add(CreateMapping("SalesArea", 0, "Sales"));
            chart.SeriesMappings.Add(CreateMapping("CostsArea", 1, "Costs"));
            chart.SortDescriptors.Add(new ChartSortDescriptor { Member = "Year", SortDirection = ListSortDirection.Descending });
            chart.SortDescriptors.Add(new ChartSortDescriptor { Member = "Month" });
            chart.FilterDescriptors.Add(new ChartFilterDescriptor { Member = "Region", Operator = FilterOperator.IsEqualTo, Value = "North" });

            // This filter's Value is left unset, so it is saved as an empty proxy in its place.
            chart.FilterDescriptors.Add(new ChartFilterDescriptor { Member = "Sales", Operator = FilterOperator.IsGreaterThan });

            // Saving keeps what ProvideValue returns for each declared property under its name.
            Dictionary<string, object> saved = new Dictionary<string, object>();
            foreach (CustomPropertyInfo info in provider.GetCustomProperties())
            {
                saved[info.Name] = provider.ProvideValue(info, chart);
            }

            // The second chart holds a mapping, a sort and a filter of its own before the restore.
            RadChart restored = new RadChart();
            restored.SeriesMappings.Add(new SeriesMapping { LegendLabel = "Old" });
            restored.SortDescriptors.Add(new ChartSortDescriptor { Member = "Old" });
            restored.FilterDescriptors.Add(new ChartFilterDescriptor { Member = "Old", Value = 0 });

            provider.InitializeObject(restored);
            foreach (CustomPropertyInfo info in provider.GetCustomProperties())
            {
                provider.RestoreValue(info, restored, saved[info.Name]);
            }

            foreach (SeriesMapping sm in restored.SeriesMappings)
            {
                Console.WriteLine("Series {0}: area {1}, index {2}", sm.LegendLabel, sm.ChartAreaName, sm.CollectionIndex);
                foreach (ItemMapping im in sm.ItemMappings)
                {
                    Console.WriteLine("  item mapping {0}", im.FieldName);
                }

                PrintSortsAndFilters("  ", sm.SortDescriptors, sm.FilterDescriptors);
                GroupingSettings gs = sm.GroupingSettings;
                Console.WriteLine("  grouping: stack group field {0}, series for last group {1}, flatten {2}",
                    gs.StackGroupFieldName, gs.ShouldCreateSeriesForLastGroup, gs.ShouldFlattenSeries);
                foreach (ChartGroupDescriptor gd in gs.GroupDescriptors)
                {
                    Console.WriteLine("  group by {0} ({1})", gd.Member, gd.MemberType);
                }
            }

            PrintSortsAndFilters("Chart ", restored.SortDescriptors, restored.FilterDescriptors);
        }

        /// <summary>
        /// Builds a series mapping that binds the field named label and Month, sorts by Month,
        /// filters and stacks on Region, and groups by Region and Year.
        /// </summary>
        private static SeriesMapping CreateMapping(string area, int index, string label)
        {
            SeriesMapping sm = new SeriesMapping { ChartAreaName = area, CollectionIndex = index, LegendLabel = label };
            sm.ItemMappings.Add(new ItemMapping { FieldName = label });
            sm.ItemMappings.Add(new ItemMapping { FieldName = "Month" });
            sm.SortDescriptors.Add(new ChartSortDescriptor { Member = "Month", SortDirection = ListSortDirection.Ascending });
            sm.FilterDescriptors.Add(new ChartFilterDescriptor { Member = "Region", Operator = FilterOperator.IsEqualTo, Value = "North", IsCaseSensitive = true });
            sm.GroupingSettings.StackGroupFieldName = "Region";
            sm.GroupingSettings.ShouldCreateSeriesForLastGroup = true;
            sm.GroupingSettings.ShouldFlattenSeries = index == 0;
            sm.GroupingSettings.GroupDescriptors.Add(new ChartGroupDescriptor { Member = "Region", MemberType = typeof(string) });
            sm.GroupingSettings.GroupDescriptors.Add(new ChartGroupDescriptor { Member = "Year", MemberType = typeof(int) });
            return sm;
        }

        private static void PrintSortsAndFilters(string indent, List<ChartSortDescriptor> sorts, ChartFilterDescriptorCollection filters)
        {
            foreach (ChartSortDescriptor sd in sorts)
            {
                Console.WriteLine("{0}sort by {1} {2}", indent, sd.Member, sd.SortDirection);
            }

            foreach (ChartFilterDescriptor fd in filters)
            {
                Console.WriteLine("{0}filter {1} {2} {3}, case sensitive {4}", indent, fd.Member, fd.Operator, fd.Value, fd.IsCaseSensitive);
            }
        }
    }
}
