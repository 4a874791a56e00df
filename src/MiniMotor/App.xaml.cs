using System.Windows;

namespace MiniMotor
{
	public partial class App : Application
	{
	}
}
