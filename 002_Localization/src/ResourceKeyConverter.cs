/*
 * A binding converter that wraps an enum value, or each item of a sequence of them, into a pair of
 * resource id and original value. A list can then show translated text while ConvertBack hands
 * back the underlying value. The text is looked up each time ToString runs, so it follows the
 * resources that are currently loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace PRIVALIN.Resources
{
    public class ResourceKeyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var collection = value as IEnumerable;
            if (collection != null)
            {
                var list = new List<object>();
                foreach (var item in collection)
                {
                    var pair = ProcessValue(item);
                    list.Add(pair);
                }

                return list.ToArray();
            }
            else
            {
                return ProcessValue(value);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that were never wrapped pass back unchanged.
            if (value is ResourceKeyValuePair valuePair)
            {
                return valuePair.Value;
            }

            return value;
        }

        private ResourceKeyValuePair ProcessValue(object value)
        {
            var attribute = ResourceKeyAttribute.GetAttribute(value);
            // Values without the attribute get an empty resource id.
            return new ResourceKeyValuePair(attribute?.ResourceId ?? string.Empty, value);
        }

        private class ResourceKeyValuePair : ComponentResourceKey
        {
            public ResourceKeyValuePair(string resourceId, object value) : base(typeof(ResourceKeyValuePair), resourceId)
            {
                Value = value;
            }

            public object Value { get; }

            public override string ToString()
            {
                var resource = Application.Current.TryFindResource(ResourceId);
                // TryFindResource returns null for a missing key instead of throwing, so a missing
                // translation shows as a fixed placeholder string.
                return resource == null ? "Resource NOT FOUND" : resource.ToString();
            }
        }
    }
}
