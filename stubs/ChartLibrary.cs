// This file stands in for the vendor chart library and its persistence framework, which can't be
// had here. It holds only the types and members that src/ uses: plain properties and collections,
// and a chart that draws nothing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Telerik.Windows.Controls.Charting;
using Telerik.Windows.Data;

namespace Telerik.Windows.Persistence.Services
{
    /// <summary>
    /// The persistence framework calls a provider through this interface to save and restore the
    /// properties that it can't save by itself.
    /// </summary>
    public interface ICustomPropertyProvider
    {
        CustomPropertyInfo[] GetCustomProperties();

        void InitializeObject(object context);

        object InitializeValue(CustomPropertyInfo customPropertyInfo, object context);

        object ProvideValue(CustomPropertyInfo customPropertyInfo, object context);

        void RestoreValue(CustomPropertyInfo customPropertyInfo, object context, object value);
    }

    /// <summary>
    /// This names one custom property and the type of the value that is saved for it.
    /// </summary>
    public class CustomPropertyInfo
    {
        private string name;

        private Type propertyType;

        public CustomPropertyInfo(string name, Type propertyType)
        {
            this.Name = name;
            this.PropertyType = propertyType;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public Type PropertyType
        {
            get { return propertyType; }
            set { propertyType = value; }
        }
    }
}

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// This is a chart that draws nothing. It only holds its series mappings and its chart-wide
    /// sort and filter rules.
    /// </summary>
    public class RadChart
    {
        private List<SeriesMapping> seriesMappings = new List<SeriesMapping>();

        private List<ChartSortDescriptor> sortDescriptors = new List<ChartSortDescriptor>();

        private ChartFilterDescriptorCollection filterDescriptors = new ChartFilterDescriptorCollection();

        public List<SeriesMapping> SeriesMappings
        {
            get { return seriesMappings; }
            set { seriesMappings = value; }
        }

        public List<ChartSortDescriptor> SortDescriptors
        {
            get { return sortDescriptors; }
            set { sortDescriptors = value; }
        }

        public ChartFilterDescriptorCollection FilterDescriptors
        {
            get { return filterDescriptors; }
            set { filterDescriptors = value; }
        }
    }
}

namespace Telerik.Windows.Controls.Charting
{
    /// <summary>
    /// This tells a chart how to turn data items into one series.
    /// </summary>
    public class SeriesMapping
    {
        private string chartAreaName;

        private int collectionIndex;

        private string legendLabel;

        private List<ItemMapping> itemMappings = new List<ItemMapping>();

        private List<ChartSortDescriptor> sortDescriptors = new List<ChartSortDescriptor>();

        private ChartFilterDescriptorCollection filterDescriptors = new ChartFilterDescriptorCollection();

        private GroupingSettings groupingSettings = new GroupingSettings();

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

        public List<ItemMapping> ItemMappings
        {
            get { return itemMappings; }
            set { itemMappings = value; }
        }

        public List<ChartSortDescriptor> SortDescriptors
        {
            get { return sortDescriptors; }
            set { sortDescriptors = value; }
        }

        public ChartFilterDescriptorCollection FilterDescriptors
        {
            get { return filterDescriptors; }
            set { filterDescriptors = value; }
        }

        public GroupingSettings GroupingSettings
        {
            get { return groupingSettings; }
            set { groupingSettings = value; }
        }
    }

    /// <summary>
    /// This binds one field of the data items to a part of the series.
    /// </summary>
    public class ItemMapping
    {
        private string fieldName;

        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }
    }

    /// <summary>
    /// This sorts the data items by one member.
    /// </summary>
    public class ChartSortDescriptor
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
    /// This filters the data items on one member. Its Value is FilterDescriptor.UnsetValue until
    /// it is set.
    /// </summary>
    public class ChartFilterDescriptor
    {
        private string member;

        private Type memberType;

        private FilterOperator filterOperator;

        private object value = FilterDescriptor.UnsetValue;

        private bool isCaseSensitive;

        public string Member
        {
            get { return member; }
            set { member = value; }
        }

        public Type MemberType
        {
            get { return memberType; }
            set { memberType = value; }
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

    /// <summary>
    /// This is the list of filters that a chart or a series mapping holds.
    /// </summary>
    public class ChartFilterDescriptorCollection : List<ChartFilterDescriptor>
    {
    }

    /// <summary>
    /// This groups the data items by one member.
    /// </summary>
    public class ChartGroupDescriptor
    {
        private string member;

        private Type memberType;

        public string Member
        {
            get { return member; }
            set { member = value; }
        }

        public Type MemberType
        {
            get { return memberType; }
            set { memberType = value; }
        }
    }

    /// <summary>
    /// This tells a series mapping how to group its data items into series.
    /// </summary>
    public class GroupingSettings
    {
        private string stackGroupFieldName;

        private bool shouldCreateSeriesForLastGroup;

        private bool shouldFlattenSeries;

        private List<ChartGroupDescriptor> groupDescriptors = new List<ChartGroupDescriptor>();

        public string StackGroupFieldName
        {
            get { return stackGroupFieldName; }
            set { stackGroupFieldName = value; }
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

        public List<ChartGroupDescriptor> GroupDescriptors
        {
            get { return groupDescriptors; }
            set { groupDescriptors = value; }
        }
    }
}

namespace Telerik.Windows.Data
{
    /// <summary>
    /// The ways a filter compares a member with its value.
    /// </summary>
    public enum FilterOperator
    {
        IsEqualTo,
        IsLessThan,
        IsGreaterThan
    }

    /// <summary>
    /// This holds the sentinel that marks a filter whose value was never set.
    /// </summary>
    public class FilterDescriptor
    {
        public static readonly object UnsetValue = new object();
    }
}
