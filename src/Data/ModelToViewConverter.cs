/*
 * Turns a navigation page model into its view by reflection, building a type name from the page's
 * No and instantiating it from the assembly holding MainWindow.
 */
using System;
using System.Windows.Data;
using SVIUpdate.M;
using System.Reflection;

namespace SVIUpdate.Data
{
	public sealed class ModelToViewConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// For No = 3 this builds "SVIUpdate.V.Page3"; a null or non-NavigationPage value
			// throws here.
			var typeString = "SVIUpdate.V.Page" + (value as NavigationPage).No;
			var assembly = Assembly.GetAssembly(typeof(SVIUpdate.V.MainWindow));
			// No matching type gives a null view.
			return assembly.CreateInstance(typeString) as System.Windows.FrameworkElement;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotImplementedException();
		}

		#endregion
	}
}
