/*
 * Code-behind for the Page5 view; the constructor only builds the XAML-defined content.
 */
using System.Windows.Controls;

namespace SVIUpdate.V
{
    /// <summary>
    /// Page5.xaml の相互作用ロジック
    /// </summary>
    public partial class Page5 : UserControl
    {
        public Page5()
        {
            InitializeComponent();
        }
    }
}
