using System.Windows;
using System.Windows.Controls;
using SVIUpdate.M;

namespace SVIUpdate.V
{
    /// <summary>
    /// Page6.xaml の相互作用ロジック
    /// </summary>
    public partial class Page6 : UserControl
    {
        public Page6()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The DataContext is the file page itself, set by the main window's ContentControl.
        /// </summary>
        private void OnSelectFile(object sender, RoutedEventArgs e)
        {
            ((FileSelectionPage)DataContext).SelectFile();
        }
    }
}
