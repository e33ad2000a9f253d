/*
 * Lays out a dictionary of keyed lists as a grid of selectable cells inside a combo box and tracks
 * the value and key that were picked. Setting DictionaryItems rebuilds Keys and a flat Values list
 * padded with null containers, then announces both through INotifyPropertyChanged. When a Button
 * whose DataContext is a container executes SelectedValueCommand, the handler raises
 * SelectedValueChanged, stores the clicked container and its value, and looks up the key whose
 * list holds that value. After the template is applied, the popup is repositioned whenever the
 * main grid resizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DevExpress.Xpf.Core;

namespace Ex.UI.Kit
{
    public class ExTabComboBox : ComboBox, INotifyPropertyChanged
    {
        /// <summary>
        /// These are plain CLR properties, so their changes are announced only through
        /// OnPropertyChanged.
        /// </summary>
        public object SelectedValueItem { get; set; }

        public object SelectedOriginalValue { get; set; }

        public object SelectedKey
        {
            get => GetValue(SelectedKeyProperty);
            set => SetValue(SelectedKeyProperty, value);
        }

        public List<object> Keys { get; set; }

        public List<SelectComboBoxContainerItem> Values { get; set; }

        public Dictionary<string, List<object>> DictionaryItems
        {
            get => (Dictionary<string, List<object>>)GetValue(DictionaryItemsProperty);
            set => SetValue(DictionaryItemsProperty, value);
        }

        public static readonly DependencyProperty DictionaryItemsProperty
            = DependencyProperty.Register(nameof(DictionaryItems), typeof(Dictionary<string, List<object>>), typeof(ExTabComboBox),
            new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDictionaryItemsChanged));

        public static void OnDictionaryItemsChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var source = o as ExTabComboBox;

            List<SelectComboBoxContainerItem> results = new List<SelectComboBoxContainerItem>();

            // A null dictionary leaves Keys and Values unchanged.
            if (source != null && source.DictionaryItems != null)
            {
                // maxCount is the length of the longest list; the Count check avoids calling Max
                // on an empty sequence, which throws.
                var maxCount = source.DictionaryItems.Count > 0 ? source.DictionaryItems.Max(g => g.Value.Count) : 0;
                var dictionaryCount = source.DictionaryItems.Count;
                // Values is ordered by row and then by key. For example, {A:[1,2], B:[3]} gives 1,
                // 3, 2, null, so each run of dictionaryCount entries forms one row across the
                // keys.
                for (int i = 0; i < maxCount; i++)
                {
                    for (int j = 0; j < dictionaryCount; j++)
                    {
                        var currentDic = source.DictionaryItems.ElementAt(j);
                        if (i >= currentDic.Value.Count)
                            results.Add(new SelectComboBoxContainerItem(default));
                        else
                            results.Add(new SelectComboBoxContainerItem(currentDic.Value[i]));
                    }
                }

                source.Keys = source.DictionaryItems.Select(b => (object)b.Key).ToList();
                source.Values = results;
                // The Keys and Values setters raise nothing, so both notifications are sent
                // explicitly after assignment.
                source.OnPropertyChanged(nameof(Keys));
                source.OnPropertyChanged(nameof(Values));
            }
        }

        public ExTabComboBox()
        {
            this.CommandBindings.Add(new CommandBinding(SelectedValueCommand, SelectedValueCommandExecuted));
        }

        public class SelectComboBoxContainerItem
        {
            public SelectComboBoxContainerItem(object selectedValue)
            {
                SelectedValue = selectedValue;
            }

            public object SelectedValue { get; set; }

            public Visibility Visibility
            {
                get
                {
                    return SelectedValue != null ? Visibility.Visible : Visibility.Hidden;
                }
            }

            /// <summary>
            /// The hash follows the wrapped value, with -1 for null; Equals is not overridden, so
            /// containers still compare by reference.
            /// </summary>
            public override int GetHashCode()
            {
                if (SelectedValue == null)
                {
                    return -1;
                }
                return SelectedValue.GetHashCode();
            }
        }

        #region SelectedChanged Event
        private void SelectedValueCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The event fires before the properties below change, so subscribers still see the
            // previous SelectedValueItem and SelectedKey.
            SelectedValueChanged?.Invoke(sender, e);

            if (e.OriginalSource is Button button)
            {
                if (button.DataContext is SelectComboBoxContainerItem item)
                {
                    SelectedOriginalValue = item;
                    OnPropertyChanged(nameof(SelectedOriginalValue));

                    // A null padding cell is recorded as SelectedOriginalValue but leaves
                    // SelectedValueItem and SelectedKey unchanged.
                    if (item.SelectedValue != null)
                    {
                        SelectedValueItem = item.SelectedValue;
                        OnPropertyChanged(nameof(SelectedValueItem));

                        // Key 찾기
                        var key = DictionaryItems.FirstOrDefault(g => g.Value.Any(h => h.Equals(SelectedValueItem)));

                        // This takes the first entry whose list holds an Equals match, so a value
                        // listed under several keys resolves to the earliest key. If no list holds
                        // it, the default pair gives a null key.
                        SelectedKey = key.Key;
                        OnPropertyChanged(nameof(SelectedKey));
                    }
                }
            }
        }
        public event RoutedEventHandler SelectedValueChanged;
        #endregion

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string prop = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        #endregion

        #region SelectedKey
        /// <summary>
        /// Binds two-way with a PropertyChanged trigger, so a bound source updates as soon as a key
        /// is selected.
        /// </summary>
        public static readonly DependencyProperty SelectedKeyProperty
            = DependencyProperty.Register(nameof(SelectedKey), typeof(object), typeof(ExTabComboBox),
                new FrameworkPropertyMetadata()
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
        #endregion
        #region SelectedValue
        public RoutedCommand SelectedValueCommand
        {
            get => (RoutedCommand)GetValue(SelectedValueCommandProperty);
            set => SetValue(SelectedValueCommandProperty, value);
        }
        public static readonly DependencyProperty SelectedValueCommandProperty
            = DependencyProperty.Register(nameof(SelectedValueCommand), typeof(RoutedCommand), typeof(ExTabComboBox),
                new FrameworkPropertyMetadata(new RoutedCommand(nameof(SelectedValueCommand), typeof(ExTabComboBox)))
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
        #endregion

        #region SizeChanged
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must contain a Grid named MainContentGrid and a Popup named PART_Popup;
            // a new handler is attached each time a template is applied.
            var mainGrid = (Grid)Template.FindName("MainContentGrid", this);
            mainGrid.SizeChanged += (o, e) =>
            {
                var popupTemp = (Popup)Template.FindName("PART_Popup", this);
                var offset = VisualTreeHelper.GetOffset(mainGrid);
                // GetOffset gives the grid's offset within its visual parent, and that point is
                // applied to the popup on each resize.
                popupTemp.SetOffset(new Point(offset.X, offset.Y));
            };
        }
        #endregion
    }
}
