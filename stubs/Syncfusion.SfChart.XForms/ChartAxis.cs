// Stand-in for Syncfusion.SfChart.XForms axes (ChartAxis, DateTimeAxis, NumericalAxis, ChartAxisTitle): settings only, nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    /// <summary>
    /// Only three of Syncfusion's interval types; it also has Seconds, Minutes, Hours, Days and
    /// Months.
    /// </summary>
    public enum DateTimeIntervalType
    {
        Auto,
        Milliseconds,
        Years
    }

    /// <summary>
    /// Only two of Syncfusion's padding kinds, which also include None and Round.
    /// </summary>
    public enum DateTimeRangePadding
    {
        Auto,
        RoundEnd
    }

    /// <summary>An axis title: the same text and colours as the chart's title.</summary>
    public class ChartAxisTitle : ChartTitle
    {
    }

    public abstract class ChartAxis : Element
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(ChartAxisTitle), typeof(ChartAxis), null, propertyChanged: SfChart.OnPartChanged);

        public ChartAxisTitle Title
        {
            get => (ChartAxisTitle)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
    }

    public class DateTimeAxis : ChartAxis
    {
        public static readonly BindableProperty IntervalTypeProperty =
            BindableProperty.Create(nameof(IntervalType), typeof(DateTimeIntervalType), typeof(DateTimeAxis), DateTimeIntervalType.Auto);

        public static readonly BindableProperty RangePaddingProperty =
            BindableProperty.Create(nameof(RangePadding), typeof(DateTimeRangePadding), typeof(DateTimeAxis), DateTimeRangePadding.Auto);

        public DateTimeIntervalType IntervalType
        {
            get => (DateTimeIntervalType)GetValue(IntervalTypeProperty);
            set => SetValue(IntervalTypeProperty, value);
        }

        public DateTimeRangePadding RangePadding
        {
            get => (DateTimeRangePadding)GetValue(RangePaddingProperty);
            set => SetValue(RangePaddingProperty, value);
        }
    }

    public class NumericalAxis : ChartAxis
    {
    }
}
