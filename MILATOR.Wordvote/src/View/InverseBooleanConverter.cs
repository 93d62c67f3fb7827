using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MILATOR.Wordvote.View
{
    /// <summary>
    /// Converts a boolean to a visibility, collapsed when true
    /// </summary>
    internal class InverseBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Convert a boolean to a visibility
        /// </summary>
        /// <param name="value">
        /// The value
        /// </param>
        /// <param name="targetType">
        /// The target type
        /// </param>
        /// <param name="parameter">
        /// The parameter
        /// </param>
        /// <param name="culture">
        /// The culture
        /// </param>
        /// <returns>
        /// Collapsed if the value is true, visible otherwise
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a boolean, including null, shows the element.
            bool isTrue = false;
            if (value is bool)
            {
                isTrue = (bool)value;
            }
            else if (value is bool?)
            {
                // A boxed nullable bool arrives as a plain bool or null, so this branch only adds
                // a guard.
                isTrue = ((bool?)value).Value;
            }

            return isTrue ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Convert a visibility back to a boolean
        /// </summary>
        /// <param name="value">
        /// The value
        /// </param>
        /// <param name="targetType">
        /// The target type
        /// </param>
        /// <param name="parameter">
        /// The parameter
        /// </param>
        /// <param name="culture">
        /// The culture
        /// </param>
        /// <returns>
        /// True if the value is collapsed
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Collapsed maps back to true; Hidden and Visible both give false.
            return value is Visibility && (Visibility)value == Visibility.Collapsed;
        }
    }
}
