/*
 * WPF user control code-behind whose constructor builds its content from the paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Moose
{
	public partial class WPFTestControl : System.Windows.Controls.UserControl
    {
		public WPFTestControl()
		{
            // Elements named in the markup exist only after this call.
            InitializeComponent();
        }


		private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) 
        {
            
		}
	}
}
