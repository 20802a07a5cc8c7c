// Stand-in for Syncfusion's SfAutoComplete for Xamarin.Forms (not served): no drop-down, but
// setting Text selects the first suggestion that matches it, as picking it from the list would.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace Syncfusion.SfAutoComplete.XForms
{
    /// <summary>
    /// Only two modes here; Syncfusion's SuggestionMode has more, such as EndsWith.
    /// </summary>
    public enum SuggestionMode { StartsWith, Contains }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(object value) { Value = value; }

        public object Value { get; }
    }

    public class SfAutoComplete : View
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
            nameof(SelectedItem), typeof(object), typeof(SfAutoComplete), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfAutoComplete)b).SelectionChanged?.Invoke(b, new SelectionChangedEventArgs(n)));

        public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(
            nameof(DataSource), typeof(IEnumerable), typeof(SfAutoComplete));

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public IEnumerable DataSource
        {
            get => (IEnumerable)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public IEnumerable AutoCompleteSource { get; set; }

        public string DisplayMemberPath { get; set; }

        public SuggestionMode SuggestionMode { get; set; }

        public bool IgnoreDiacritic { get; set; }

        public string NoResultsFoundText { get; set; }

        public DataTemplate ItemTemplate { get; set; }

        string text;

        public string Text
        {
            get => text;
            set
            {
                text = value;
                var wanted = Normalize(value ?? "");
                SelectedItem = (DataSource ?? AutoCompleteSource)?.Cast<object>().FirstOrDefault(item =>
                    SuggestionMode == SuggestionMode.StartsWith
                        ? Normalize(DisplayText(item)).StartsWith(wanted, StringComparison.Ordinal)
                        : Normalize(DisplayText(item)).Contains(wanted));
            }
        }

        public string DisplayText(object item) =>
            item == null ? "" :
            string.IsNullOrEmpty(DisplayMemberPath) ? item.ToString() :
            item.GetType().GetProperty(DisplayMemberPath)?.GetValue(item)?.ToString() ?? "";

        string Normalize(string s)
        {
            s = s.ToUpperInvariant();
            if (!IgnoreDiacritic) return s;
            return new string(s.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
        }
    }
}
