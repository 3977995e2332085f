/*
 * A ComboBox that opens its drop-down on every key release and filters the items source's default
 * collection view to members whose Description contains the current text. Tab or Backspace clears
 * the selection and text first, so the filter then lets every item through. Item is a plain data
 * holder that the filter does not read.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.AutocompleteComboBox
{
    public class Item
    {
        public string Codigo { get; set; }

        public string Descricao { get; set; }
        public int index { get; set; }


    }
    public class FilteredComboBox : ComboBox
    {
        private string oldFilter = string.Empty;
        private string currentFilter = string.Empty;

        public FilteredComboBox()
        {

        }

        [System.ComponentModel.Description("Length of the search string that triggers filtering.")]
        [System.ComponentModel.Category("Filtered ComboBox")]
        [System.ComponentModel.DefaultValue(3)]
        public int MinimumSearchLength
        {
            get { return (int)GetValue(MinimumSearchLengthProperty); }
            set { SetValue(MinimumSearchLengthProperty, value); }
        }

        /// <summary>
        /// Registered with a default of 3, so MinimumSearchLength reads 3 until it is set.
        /// </summary>
        public static readonly DependencyProperty MinimumSearchLengthProperty =
          DependencyProperty.Register("MinimumSearchLength", typeof(int), typeof(FilteredComboBox),
          new UIPropertyMetadata(3));

        protected TextBox EditableTextBox
        {
            // Returns null before the template is applied, or when that template part is not a
            // TextBox.
            get { return GetTemplateChild("PART_EditableTextBox") as TextBox; }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            this.IsDropDownOpen = true;
            if (e.Key == Key.Tab || e.Key == Key.Back)
            {
                // Clearing Text here makes the filter below accept every item, so one Backspace
                // shows the full list again.
                SelectedIndex = -1;
                Text = String.Empty;
            }

            // The default view is shared by every control bound to the same ItemsSource, so this
            // filter applies to all of them.
            var view = (System.Windows.Data.CollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(ItemsSource);
            view.Filter = o =>
            {

                if (String.IsNullOrEmpty(Text))
                    return true;
                else
                {
                    if (string.IsNullOrEmpty(Text))
                    {
                        return true;
                    }
                    else
                    {
                        // Items that are not EnumEnumerationMember throw here. Contains is ordinal
                        // and case-sensitive: "ab" matches "Tab" but not "AB".
                        var description = ((EnumEnumerationMember)o).Description;
                        if (description.ToString().Contains(Text))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            };
            base.OnKeyUp(e);
            // The lambda reads Text when Refresh evaluates it, so the filter uses the text as it
            // stands after the base key handling.
            view.Refresh();
        }
    }
}
