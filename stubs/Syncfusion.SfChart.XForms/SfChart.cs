// Stand-in for Syncfusion.SfChart.XForms.SfChart: holds the title, axes and series the XAML sets and draws nothing.
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class SfChart : View
    {
        public static readonly BindableProperty AreaBackgroundColorProperty =
            BindableProperty.Create(nameof(AreaBackgroundColor), typeof(Color), typeof(SfChart), Color.Default);

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(ChartTitle), typeof(SfChart), null, propertyChanged: OnPartChanged);

        public static readonly BindableProperty PrimaryAxisProperty =
            BindableProperty.Create(nameof(PrimaryAxis), typeof(ChartAxis), typeof(SfChart), null, propertyChanged: OnPartChanged);

        public static readonly BindableProperty SecondaryAxisProperty =
            BindableProperty.Create(nameof(SecondaryAxis), typeof(ChartAxis), typeof(SfChart), null, propertyChanged: OnPartChanged);

        public static readonly BindableProperty SeriesProperty =
            BindableProperty.Create(nameof(Series), typeof(ChartSeriesCollection), typeof(SfChart), null, propertyChanged: OnSeriesChanged);

        public SfChart()
        {
            Series = new ChartSeriesCollection();
        }

        public Color AreaBackgroundColor
        {
            get => (Color)GetValue(AreaBackgroundColorProperty);
            set => SetValue(AreaBackgroundColorProperty, value);
        }

        public ChartTitle Title
        {
            get => (ChartTitle)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public ChartAxis PrimaryAxis
        {
            get => (ChartAxis)GetValue(PrimaryAxisProperty);
            set => SetValue(PrimaryAxisProperty, value);
        }

        public ChartAxis SecondaryAxis
        {
            get => (ChartAxis)GetValue(SecondaryAxisProperty);
            set => SetValue(SecondaryAxisProperty, value);
        }

        public ChartSeriesCollection Series
        {
            get => (ChartSeriesCollection)GetValue(SeriesProperty);
            set => SetValue(SeriesProperty, value);
        }

        /// <summary>
        /// A part (title, axis, axis title, series) is parented to its owner so its DynamicResource
        /// values resolve from the page and application resources.
        /// </summary>
        internal static void OnPartChanged(BindableObject owner, object oldValue, object newValue)
        {
            if (oldValue is Element oldPart && oldPart.Parent == owner)
            {
                oldPart.Parent = null;
            }
            if (newValue is Element newPart)
            {
                newPart.Parent = (Element)owner;
            }
        }

        static void OnSeriesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            SfChart chart = (SfChart)bindable;
            if (oldValue is ChartSeriesCollection oldSeries)
            {
                oldSeries.CollectionChanged -= chart.OnSeriesCollectionChanged;
                foreach (ChartSeries series in oldSeries)
                {
                    OnPartChanged(chart, series, null);
                }
            }
            if (newValue is ChartSeriesCollection newSeries)
            {
                newSeries.CollectionChanged += chart.OnSeriesCollectionChanged;
                foreach (ChartSeries series in newSeries)
                {
                    OnPartChanged(chart, null, series);
                }
            }
        }

        void OnSeriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (ChartSeries series in e.OldItems ?? new ChartSeries[0])
            {
                OnPartChanged(this, series, null);
            }
            foreach (ChartSeries series in e.NewItems ?? new ChartSeries[0])
            {
                OnPartChanged(this, null, series);
            }
        }
    }
}
