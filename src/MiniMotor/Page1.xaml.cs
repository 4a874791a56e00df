/*
 * Page whose Show method reruns InitializeComponent, shows a message box, and returns 0.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiniMotor
{
	public partial class Page1 : Page
	{
		public Page1()
		{
			InitializeComponent();
		}

		public int Show()
		{
			InitializeComponent();
			MessageBox.Show("Page1 show");
			return 0;
		}
	}
}
