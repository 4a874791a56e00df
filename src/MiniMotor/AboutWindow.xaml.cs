/*
 * Window whose one button passes a fixed web address to Process.Start so the address is opened.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiniMotor
{
	public partial class AboutWindow : Window
	{
		public AboutWindow()
		{
			InitializeComponent();
		}
		private void buttonWeb_Click(object sender, RoutedEventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.motorhobby.example/arduino/index.html");
		}
	}
}
