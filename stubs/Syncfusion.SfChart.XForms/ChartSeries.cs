// Stand-in for Syncfusion.SfChart.XForms series (ChartSeries, ChartSeriesCollection, FastLineSeries): keeps the bound items and reads their points, draws nothing.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }

    public abstract class ChartSeries : Element
    {
        /// <summary>
        /// Changes to ItemsSource or to its items trigger nothing here, unlike Syncfusion's series,
        /// which redraws on them; GetPoints reads the items afresh on each call.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries), null);

        public static readonly BindableProperty XBindingPathProperty =
            BindableProperty.Create(nameof(XBindingPath), typeof(string), typeof(ChartSeries), null);

        public static readonly BindableProperty YBindingPathProperty =
            BindableProperty.Create(nameof(YBindingPath), typeof(string), typeof(ChartSeries), null);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string XBindingPath
        {
            get => (string)GetValue(XBindingPathProperty);
            set => SetValue(XBindingPathProperty, value);
        }

        public string YBindingPath
        {
            get => (string)GetValue(YBindingPathProperty);
            set => SetValue(YBindingPathProperty, value);
        }

        /// <summary>
        /// The series' points in ItemsSource order: for each item, the values of its properties
        /// named by XBindingPath and YBindingPath (null when the item has no such property).
        /// </summary>
        public IEnumerable<KeyValuePair<object, object>> GetPoints()
        {
            List<KeyValuePair<object, object>> points = new List<KeyValuePair<object, object>>();

            if (ItemsSource == null)
            {
                return points;
            }

            foreach (object item in ItemsSource)
            {
                points.Add(new KeyValuePair<object, object>(ReadPath(item, XBindingPath), ReadPath(item, YBindingPath)));
            }

            return points;
        }

        static object ReadPath(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
            {
                return null;
            }

            return item.GetType().GetProperty(path)?.GetValue(item);
        }
    }

    public class FastLineSeries : ChartSeries
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(FastLineSeries), Color.Default);

        public static readonly BindableProperty EnableDataPointSelectionProperty =
            BindableProperty.Create(nameof(EnableDataPointSelection), typeof(bool), typeof(FastLineSeries), false);

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public bool EnableDataPointSelection
        {
            get => (bool)GetValue(EnableDataPointSelectionProperty);
            set => SetValue(EnableDataPointSelectionProperty, value);
        }
    }
}
