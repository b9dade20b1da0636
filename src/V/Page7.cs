/*
 * Code-behind for the Page7 view; the constructor only builds the XAML-defined content.
 */
using System.Windows.Controls;

namespace SVIUpdate.V
{
    /// <summary>
    /// Page7.xaml の相互作用ロジック
    /// </summary>
    public partial class Page7 : UserControl
    {
        public Page7()
        {
            InitializeComponent();
        }
    }
}
