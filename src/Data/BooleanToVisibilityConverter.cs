/*
 * Maps a bound bool to WPF visibility: only a boxed true shows the element, and anything else,
 * including null or a non-bool, hides it while it keeps its layout space.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace SVIUpdate.Data
{
	[ValueConversion(typeof(bool), typeof(Visibility))]
	public sealed class BooleanToVisibilityConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if(value is bool && (bool)value)
			{
				return Visibility.Visible;
			}
			else
			{
				return Visibility.Hidden;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The direct cast throws on a non-Visibility value, and Collapsed converts back to
			// false.
			if ((Visibility)value == Visibility.Visible)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion
	}
}
