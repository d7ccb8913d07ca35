/*
 * Saves a RadChart's series mappings, sort descriptors and filter descriptors through Telerik
 * persistence and restores them later, using plain proxy objects in between. GetCustomProperties
 * declares three named properties. ProvideValue reads the live chart into proxy lists when saving.
 * RestoreValue turns those lists back into chart descriptors. The property name strings link each
 * declared property to its branch in ProvideValue and RestoreValue, so the three places must use
 * the same spelling. InitializeObject empties the chart's three collections, which matters because
 * the SeriesMappings restore branch appends without clearing.
 */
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
    /// Handles only the three names it declares; any other property name falls through every
    /// branch.
    /// </summary>
    public class ChartCustomPropertyProvider : ICustomPropertyProvider
    {
        /// <summary>
        /// Each declared type is the exact list type that ProvideValue returns for that name and
        /// that RestoreValue casts the incoming value to.
        /// </summary>
        public CustomPropertyInfo[] GetCustomProperties()
        {
            return new CustomPropertyInfo[] 
            {
                new CustomPropertyInfo("SeriesMappings", typeof(List<SeriesProxy>)),
                new CustomPropertyInfo("SortDescriptors", typeof(List<SortDescriptorProxy>)),
                new CustomPropertyInfo("FilterDescriptors", typeof(List<FilterDescriptorProxy>)),
            };
        }

        /// <summary>
        /// Clears all three collections only when the context is a RadChart; any other context is
        /// left untouched.
        /// </summary>
        public void InitializeObject(object context)
        {
            if (context is RadChart)
            {
                RadChart chart = context as RadChart;                
                chart.SortDescriptors.Clear();                
                chart.FilterDescriptors.Clear();
                chart.SeriesMappings.Clear();
            }
        }

        /// <summary>
        /// No initial value is supplied for any property; null is returned for every name.
        /// </summary>
        public object InitializeValue(CustomPropertyInfo customPropertyInfo, object context)
        {
            return null;
        }

        /// <summary>
        /// The context is cast with `as`, so the branches below expect it to be a RadChart.
        /// </summary>
        public object ProvideValue(CustomPropertyInfo customPropertyInfo, object context)
        {
            RadChart chart = context as RadChart;            

            if (customPropertyInfo.Name == "SeriesMappings")
            {
                List<SeriesProxy> result = new List<SeriesProxy>();

                // Produces one SeriesProxy per mapping, in the chart's order, with that mapping's
                // item, sort, group and filter data nested inside it.
                foreach (SeriesMapping sm in chart.SeriesMappings)
                {
                    SeriesProxy data = new SeriesProxy
                    {
                        ChartAreaName = sm.ChartAreaName,
                        CollectionIndex = sm.CollectionIndex,
                        LegendLabel = sm.LegendLabel,
                    };

                    // The ItemMapping references themselves go into the proxy list; they are not
                    // converted into a proxy type like the descriptors below.
                    foreach (ItemMapping im in sm.ItemMappings)
                    {
                        data.ItemMappings.Add(im);
                    }

                    foreach (ChartSortDescriptor item in sm.SortDescriptors)
                    {
                        data.SortDescriptors.Add(new SortDescriptorProxy
                        {                            
                            Member = item.Member,    
                            SortDirection = item.SortDirection
                        });
                    }

                    // The chart's StackGroupFieldName is stored under the proxy name
                    // GroupFieldName. RestoreValue maps it back the same way.
                    data.GroupSettings = new GroupSetting
                    {
                        GroupFieldName = sm.GroupingSettings.StackGroupFieldName,
                        ShouldCreateSeriesForLastGroup = sm.GroupingSettings.ShouldCreateSeriesForLastGroup,
                        ShouldFlattenSeries = sm.GroupingSettings.ShouldFlattenSeries
                    };

                    // Only Member and MemberType are kept for each group descriptor, so
                    // RestoreValue rebuilds group descriptors from those two values.
                    foreach (ChartGroupDescriptor item in sm.GroupingSettings.GroupDescriptors)
                    {
                        GroupDescriptorProxy gdp = new GroupDescriptorProxy
                        {
                            Member = item.Member,
                            Type = item.MemberType,                            
                        };

                        data.GroupSettings.GroupDescriptors.Add(gdp);
                    }

                    // Per-series filters are copied in full, including ones whose Value is unset.
                    // The chart-level branch below handles unset values differently.
                    foreach (ChartFilterDescriptor item in sm.FilterDescriptors)
                    {
                        data.FilterDescriptors.Add(new FilterDescriptorProxy
                        {
                            IsCaseSensitive = item.IsCaseSensitive,
                            Member = item.Member,
                            Type = item.MemberType,
                            Operator = item.Operator,
                            Value = item.Value,                            
                        });
                    }
                    
                    result.Add(data);
                }

                return result;
            }
            else if (customPropertyInfo.Name == "SortDescriptors")
            {                
                List<SortDescriptorProxy> result = new List<SortDescriptorProxy>();

                foreach (ChartSortDescriptor desc in chart.SortDescriptors)
                {
                    result.Add(
                        new SortDescriptorProxy { Member = desc.Member, SortDirection = desc.SortDirection }
                        ); 
                }                
                return result;
            }
            else if (customPropertyInfo.Name == "FilterDescriptors")
            {
                List<FilterDescriptorProxy> result = new List<FilterDescriptorProxy>();

                foreach (ChartFilterDescriptor desc in chart.FilterDescriptors)
                {
                    FilterDescriptorProxy item = new FilterDescriptorProxy();

                    // A filter whose Value equals FilterDescriptor.UnsetValue still adds a proxy,
                    // but every field is left at its default: null member, type and value, false
                    // case sensitivity and the enum default operator. The list count therefore
                    // always matches the chart's filter count. A chart with three filters, one of
                    // them unset, yields three proxies, one of them blank.
                    if (desc.Value != FilterDescriptor.UnsetValue)
                    {
                        item.Member = desc.Member;
                        item.Operator = desc.Operator;
                        item.Value = desc.Value;
                        item.Type = desc.MemberType;
                        item.IsCaseSensitive = desc.IsCaseSensitive;
                    }
                    
                    result.Add(item);
                }
                return result;
            }

            // Returned for any property name other than the three declared ones.
            return null;
        }

        /// <summary>
        /// The value must be the list type that ProvideValue produced for the same name. The `as`
        /// cast gives null for any other type, and a foreach over null throws.
        /// </summary>
        public void RestoreValue(CustomPropertyInfo customPropertyInfo, object context, object value)
        {
            RadChart chart = context as RadChart;

            // Adds the mappings to whatever the chart already holds. Without the earlier clear in
            // InitializeObject, a restore would duplicate the mappings that already exist.
            if (customPropertyInfo.Name == "SeriesMappings")
            {                
                List<SeriesProxy> mappings = value as List<SeriesProxy>;

                // Rebuilds each mapping fully before attaching it, so the chart never receives a
                // half-built SeriesMapping.
                foreach (SeriesProxy mapping in mappings)
                {
                    SeriesMapping sm = new SeriesMapping
                    {
                        ChartAreaName = mapping.ChartAreaName,
                        CollectionIndex = mapping.CollectionIndex,
                        LegendLabel = mapping.LegendLabel,                        
                    };

                    foreach (ItemMapping item in mapping.ItemMappings)
                    {
                        sm.ItemMappings.Add(item);
                    }

                    foreach (FilterDescriptorProxy fd in mapping.FilterDescriptors)
                    {                     
                        ChartFilterDescriptor desc = new ChartFilterDescriptor
                        {
                            Value = fd.Value,
                            Operator = fd.Operator,                            
                            MemberType = fd.Type,
                            Member = fd.Member,
                            IsCaseSensitive = fd.IsCaseSensitive,
                        };
                        sm.FilterDescriptors.Add(desc);
                    }

                    // Reads mapping.GroupSettings without a null check. ProvideValue always
                    // assigns one, but a SeriesProxy made by its constructor alone has none.
                    GroupingSettings gs = new GroupingSettings
                    {
                        StackGroupFieldName = mapping.GroupSettings.GroupFieldName,
                        ShouldFlattenSeries = mapping.GroupSettings.ShouldFlattenSeries,
                        ShouldCreateSeriesForLastGroup = mapping.GroupSettings.ShouldCreateSeriesForLastGroup,
                    };

                    foreach (GroupDescriptorProxy gp in mapping.GroupSettings.GroupDescriptors)
                    {
                        gs.GroupDescriptors.Add(new ChartGroupDescriptor { MemberType = gp.Type, Member = gp.Member });
                    }

                    // The new GroupingSettings object replaces the one the SeriesMapping was
                    // created with.
                    sm.GroupingSettings = gs;

                    foreach (SortDescriptorProxy item in mapping.SortDescriptors)
                    {
                        ChartSortDescriptor d = new ChartSortDescriptor
                        {
                            Member = item.Member,
                            SortDirection = item.SortDirection,
                        };

                        sm.SortDescriptors.Add(d);
                    }
                    
                    // The mapping is added to the chart only after its item, filter, group and
                    // sort data are all filled in.
                    chart.SeriesMappings.Add(sm);
                }
            }
            else if (customPropertyInfo.Name == "SortDescriptors")
            {
                // Unlike the series branch, this branch clears first, so it replaces the chart's
                // sorts even if InitializeObject did not run.
                chart.SortDescriptors.Clear();

                List<SortDescriptorProxy> sort = value as List<SortDescriptorProxy>;

                foreach (SortDescriptorProxy sd in sort)
                {
                    chart.SortDescriptors.Add(
                        new ChartSortDescriptor { Member = sd.Member, SortDirection = sd.SortDirection }
                        );
                }
            }
            else if (customPropertyInfo.Name == "FilterDescriptors")
            {
                // Clears before adding, so the restored list replaces the current filters. Blank
                // proxies saved for unset filters come back as descriptors with default fields.
                chart.FilterDescriptors.Clear();

                List<FilterDescriptorProxy> filter = value as List<FilterDescriptorProxy>;

                foreach (FilterDescriptorProxy fd in filter)
                {
                    ChartFilterDescriptor d = new ChartFilterDescriptor
                    {
                        Value = fd.Value,
                        Operator = fd.Operator,                    
                        MemberType = fd.Type,
                        Member = fd.Member,
                        IsCaseSensitive = fd.IsCaseSensitive,
                    };

                    chart.FilterDescriptors.Add(d);
                }
            }
        }

        /// <summary>
        /// Searches the mappings linearly and compares legend labels with string equality. The
        /// first match wins when labels repeat, and null is returned when none match.
        /// </summary>
        private SeriesMapping GetSeriesMapping(RadChart chart, string label)
        {
            foreach (SeriesMapping item in chart.SeriesMappings)
            {                
                if (item.LegendLabel == label)
                    return item;
            }

            return null;
        }
    }

    /// <summary>
    /// A flat, settable copy of a SeriesMapping's data. ProvideValue fills it, and RestoreValue
    /// reads it back into a new SeriesMapping.
    /// </summary>
    public class SeriesProxy
    {
        private string chartAreaName;

        private int collectionIndex;

        private string legendLabel;

        private List<SortDescriptorProxy> sortDescriptors;

        private List<FilterDescriptorProxy> filterDescriptors;

        private GroupSetting groupSettings;

        private List<ItemMapping> itemMappings;

        /// <summary>
        /// The three lists start empty so callers can add to them right away. GroupSettings starts
        /// null, and ProvideValue assigns it for every proxy it builds.
        /// </summary>
        public SeriesProxy()
        {
            this.SortDescriptors = new List<SortDescriptorProxy>();
            this.FilterDescriptors = new List<FilterDescriptorProxy>();
            this.ItemMappings = new List<ItemMapping>();
        }

        public string ChartAreaName
        {
            get { return chartAreaName; }
            set { chartAreaName = value; }
        }

        public int CollectionIndex
        {
            get { return collectionIndex; }
            set { collectionIndex = value; }
        }

        public string LegendLabel
        {
            get { return legendLabel; }
            set { legendLabel = value; }
        }

        public List<SortDescriptorProxy> SortDescriptors
        {
            get { return sortDescriptors; }
            set { sortDescriptors = value; }
        }

        public List<FilterDescriptorProxy> FilterDescriptors
        {
            get { return filterDescriptors; }
            set { filterDescriptors = value; }
        }

        public GroupSetting GroupSettings
        {
            get { return groupSettings; }
            set { groupSettings = value; }
        }

        public List<ItemMapping> ItemMappings
        {
            get { return itemMappings; }
            set { itemMappings = value; }
        }
    }

    /// <summary>
    /// Holds the grouping options of a SeriesMapping. GroupFieldName carries the chart's
    /// StackGroupFieldName.
    /// </summary>
    public class GroupSetting
    {
        private bool shouldCreateSeriesForLastGroup;

        private bool shouldFlattenSeries;

        private string groupFieldName;

        private List<GroupDescriptorProxy> groupDescriptors;

        /// <summary>
        /// The descriptor list starts empty rather than null, so ProvideValue can add to it
        /// immediately after construction.
        /// </summary>
        public GroupSetting()
        {
            this.GroupDescriptors = new List<GroupDescriptorProxy>();
        }

        public bool ShouldCreateSeriesForLastGroup
        {
            get { return shouldCreateSeriesForLastGroup; }
            set { shouldCreateSeriesForLastGroup = value; }
        }

        public bool ShouldFlattenSeries
        {
            get { return shouldFlattenSeries; }
            set { shouldFlattenSeries = value; }
        }

        public string GroupFieldName
        {
            get { return groupFieldName; }
            set { groupFieldName = value; }
        }

        public List<GroupDescriptorProxy> GroupDescriptors
        {
            get { return groupDescriptors; }
            set { groupDescriptors = value; }
        }
    }

    /// <summary>
    /// Keeps the member name and member type of a ChartGroupDescriptor, which are the only two
    /// values restored.
    /// </summary>
    public class GroupDescriptorProxy
    {
        private string member;

        private Type type;

        public string Member
        {
            get { return member; }
            set { member = value; }
        }

        public Type Type
        {
            get { return type; }
            set { type = value; }
        }
    }

    /// <summary>
    /// Keeps the member name and direction of a ChartSortDescriptor. It is used both per series and
    /// for the chart's own sorts.
    /// </summary>
    public class SortDescriptorProxy
    {
        private string member;

        private ListSortDirection sortDirection;

        public string Member
        {
            get { return member; }
            set { member = value; }
        }

        public ListSortDirection SortDirection
        {
            get { return sortDirection; }
            set { sortDirection = value; }
        }
    }

    /// <summary>
    /// Keeps the fields of a ChartFilterDescriptor. For a chart-level filter whose value was unset,
    /// every field stays at its default.
    /// </summary>
    public class FilterDescriptorProxy
    {
        private string member;

        private Type type;

        private FilterOperator filterOperator;

        /// <summary>
        /// Holds whatever object the filter compared against, with no conversion; RestoreValue
        /// assigns it back as is.
        /// </summary>
        private object value;

        private bool isCaseSensitive;

        public string Member
        {
            get { return member; }
            set { member = value; }
        }

        public Type Type
        {
            get { return type; }
            set { type = value; }
        }

        public FilterOperator Operator
        {
            get { return filterOperator; }
            set { filterOperator = value; }
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public bool IsCaseSensitive
        {
            get { return isCaseSensitive; }
            set { isCaseSensitive = value; }
        }
    }
}
