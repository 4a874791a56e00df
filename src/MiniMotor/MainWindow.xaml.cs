/*
 * Sends short text commands over a serial port, each a letter followed by 100 plus a value, such
 * as l108 for a value of 8. The constructor reads a saved port name from the current user's
 * registry, using com3 when there is none. It then sets 115200 baud 8N1 with 500 ms timeouts,
 * opens the port and sends a start-up sequence. Click and mouse handlers change left, right and
 * duty-cycle values held in text boxes and send the new value. Other handlers start, stop, open,
 * close and choose the port, and all of them check the shared ComIsOpen flag before writing.
 */
using Microsoft.Win32;
using System;
using System.IO.Ports;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiniMotor
{
	public partial class MainWindow : Window
	{
		private static bool _continue;
		/// <summary>
		/// Static, so it is shared by every MainWindow instance, and each constructor call replaces
		/// it with a new port.
		/// </summary>
		private static SerialPort _serialPort;
		/// <summary>
		/// Open flag: 1.0 after a successful open and 0.0 after a failed open or a close. Handlers
		/// compare it with 1.0 rather than asking the port.
		/// </summary>
		public double ComIsOpen;
		public MainWindow()
		{
			InitializeComponent();
			// When the window closes with the flag set, sends s110 and waits one second before
			// closing the port.
			Closed += delegate
			{
				if (ComIsOpen == 1.0)
				{
					WriteString("s110");
					Thread.Sleep(1000);
					_serialPort.Close();
				}
			};
			_serialPort = new SerialPort();
			// OpenSubKey returns null when the key is absent, which takes the else branch and uses
			// com3.
			RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("Software\\MiniMotor");
			string name = "Port";
			if (registryKey != null)
			{
				object value = registryKey.GetValue(name);
				// Only a string or expandable-string value sets PortName; every other kind is just
				// printed to the console and leaves PortName unchanged.
				switch (registryKey.GetValueKind(name))
				{
				case RegistryValueKind.ExpandString:
				case RegistryValueKind.String:
					_serialPort.PortName = value.ToString();
					break;
				case RegistryValueKind.Binary:
					byte[] bytes = (byte[])value;
					foreach (byte b in bytes)
					{
						Console.Write("{0:x2} ", b);
					}
					Console.WriteLine();
					break;
				case RegistryValueKind.DWord:
					Console.WriteLine("Value = " + Convert.ToString((int)value));
					break;
				case RegistryValueKind.QWord:
					Console.WriteLine("Value = " + Convert.ToString((long)value));
					break;
				case RegistryValueKind.MultiString:
				{
					string[] strings = (string[])value;
					foreach (string item in strings)
					{
						Console.Write("[{0:s}], ", item);
					}
					Console.WriteLine();
					break;
				}
				default:
					Console.WriteLine("Value = (Unknown)");
					break;
				}
				// Reads a value with a fallback string and prints it to the console; this has no
				// effect on the port.
				string text = (string)registryKey.GetValue("notavalue", "The default to return");
				Console.WriteLine();
				Console.WriteLine(text);
				registryKey.Close();
			}
			else
			{
				_serialPort.PortName = "com3";
			}
			// Shows every port name the system reports, one per line, before the port is
			// configured.
			string message = "";
			string[] portNames = SerialPort.GetPortNames();
			foreach (string port in portNames)
			{
				message += port;
				message += "\n";
			}
			MessageBox.Show(message);
			_serialPort.BaudRate = 115200;
			_serialPort.Parity = Parity.None;
			_serialPort.DataBits = 8;
			_serialPort.StopBits = StopBits.One;
			_serialPort.ReadTimeout = 500;
			_serialPort.WriteTimeout = 500;
			// The flag is set before Open and cleared in each catch, so it stays 1.0 only if Open
			// and the first write both succeed.
			ComIsOpen = 1.0;
			try
			{
				// After opening, waits 100 ms, sends s110, then waits one second before anything
				// else is sent.
				_serialPort.Open();
				Thread.Sleep(100);
				WriteString("s110");
				Thread.Sleep(1000);
			}
			catch (UnauthorizedAccessException)
			{
				ComIsOpen = 0.0;
				message = "Com port UnauthorizedAccessException";
				MessageBox.Show(message);
			}
			catch (ArgumentOutOfRangeException)
			{
				// ArgumentOutOfRangeException derives from ArgumentException, so its catch has to
				// come first; the reverse order is a build error.
				ComIsOpen = 0.0;
				message = "Com port ArgumentOutOfRangeException";
				MessageBox.Show(message);
			}
			catch (ArgumentException)
			{
				ComIsOpen = 0.0;
				message = "Com port ArgumentException, name does not start with com";
				MessageBox.Show(message);
			}
			catch (InvalidOperationException)
			{
				ComIsOpen = 0.0;
				message = "Com port InvalidOperationException, \nThe specified port on the current instance of the SerialPort is already open.";
				MessageBox.Show(message);
			}
			catch (Exception)
			{
				ComIsOpen = 0.0;
				message = "Com port other Exception";
				MessageBox.Show(message);
			}
			Thread.Sleep(200);
			// Start-up burst with 100 ms gaps, sent only after a successful open. By the 100-plus
			// encoding, l110, r110 and y110 each carry a value of 10, and the burst ends with
			// s120, the same command as the start button.
			if (ComIsOpen == 1.0)
			{
				WriteString("m100");
				Thread.Sleep(100);
				WriteString("o100");
				Thread.Sleep(100);
				WriteString("l110");
				Thread.Sleep(100);
				WriteString("r110");
				Thread.Sleep(100);
				WriteString("y110");
				Thread.Sleep(100);
				WriteString("s120");
				Thread.Sleep(100);
			}
			_continue = true;
		}

		/// <summary>
		/// Writes the text with no terminator, and only when the port is open and the text is
		/// non-empty. A closed port shows a message instead of throwing. Write can still throw
		/// TimeoutException after the 500 ms write timeout.
		/// </summary>
		private void WriteString(string TextOut)
		{
			if (_serialPort.IsOpen)
			{
				if (TextOut.Length > 0)
				{
					_serialPort.Write(TextOut);
				}
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Adds 1 to the left count and sends it, so 7 becomes 8 and l108 is sent. Text that does
		/// not parse counts as 0, because TryParse leaves num at 0.
		/// </summary>
		private void button1_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_LeftCount.Text, out double num);
			num += 1.0;
			textBox_LeftCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				// The 100 offset keeps whole counts from 0 to 899 at three digits; a count of 0
				// sends l100.
				string TextOut = "l" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Subtracts 1 but only from a positive count, so a count of 0 or a negative count is sent
		/// unchanged.
		/// </summary>
		private void buttondown_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_LeftCount.Text, out double num);
			if (num > 0.0)
			{
				num -= 1.0;
			}
			textBox_LeftCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "l" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Adds 5 to the left count, so 3 becomes 8 and l108 is sent.
		/// </summary>
		private void button3_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_LeftCount.Text, out double num);
			num += 5.0;
			textBox_LeftCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "l" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Subtracts 5 with a floor of 0: counts above 4 drop by 5, so 7 gives 2 while 4 gives 0.
		/// </summary>
		private void button4_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_LeftCount.Text, out double num);
			if (num > 4.0)
			{
				num -= 5.0;
			}
			else
			{
				num = 0.0;
			}
			textBox_LeftCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "l" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Right-side minus 5 with a floor of 0: 12 gives 7 and sends r107, while 3 gives 0 and
		/// sends r100.
		/// </summary>
		private void button8_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_RightCount.Text, out double num);
			if (num > 4.0)
			{
				num -= 5.0;
			}
			else
			{
				num = 0.0;
			}
			textBox_RightCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "r" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Adds 5 to the right count, so 0 becomes 5 and r105 is sent.
		/// </summary>
		private void button7_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_RightCount.Text, out double num);
			num += 5.0;
			textBox_RightCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "r" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Adds 1 to the right count and sends r followed by 100 plus the count.
		/// </summary>
		private void button6_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_RightCount.Text, out double num);
			num += 1.0;
			textBox_RightCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "r" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Subtracts 1 from a positive right count; 0 or below is sent unchanged.
		/// </summary>
		private void button5_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_RightCount.Text, out double num);
			if (num > 0.0)
			{
				num -= 1.0;
			}
			textBox_RightCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "r" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Raises the duty cycle by 1 up to a ceiling of 100, so 100 stays 100 and sends y200.
		/// </summary>
		private void button_Dutycycle_Up_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_Dutycycle.Text, out double num);
			if (num < 100.0)
			{
				num += 1.0;
			}
			textBox_Dutycycle.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "y" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Lowers the duty cycle by 1, stopping at 0, which sends y100.
		/// </summary>
		private void button_Dutycycle_Down_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_Dutycycle.Text, out double num);
			if (num > 0.0)
			{
				num -= 1.0;
			}
			textBox_Dutycycle.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "y" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Adds 5 while the value is below 96 and otherwise sets 100, so 95 gives 100 by addition
		/// and 96 to 99 jump straight to 100.
		/// </summary>
		private void button_Dutycycle_Multi_Up_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_Dutycycle.Text, out double num);
			if (num < 96.0)
			{
				num += 5.0;
			}
			else
			{
				num = 100.0;
			}
			textBox_Dutycycle.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "y" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Subtracts 5 above 5 and otherwise sets 0, so 6 gives 1 while 5 gives 0.
		/// </summary>
		private void button_Dutycycle_Multi_Down_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_Dutycycle.Text, out double num);
			if (num > 5.0)
			{
				num -= 5.0;
			}
			else
			{
				num = 0.0;
			}
			textBox_Dutycycle.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "y" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Sends s120, the same command that ends the constructor's start-up burst.
		/// </summary>
		private void buttonStart_Click(object sender, RoutedEventArgs e)
		{
			if (ComIsOpen == 1.0)
			{
				WriteString("s120");
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Sends s110, the same command sent before every close and right after every open.
		/// </summary>
		private void buttonStop_Click(object sender, RoutedEventArgs e)
		{
			if (ComIsOpen == 1.0)
			{
				WriteString("s110");
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Adds 5 to both counts, right first and then left, as two separate commands; with the
		/// port closed the user sees two messages.
		/// </summary>
		private void buttonDoubleRight_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_RightCount.Text, out double num);
			num += 5.0;
			textBox_RightCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "r" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
			double.TryParse(textBox_LeftCount.Text, out num);
			num += 5.0;
			textBox_LeftCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "l" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Adds 1 to both counts, sending the r command before the l command.
		/// </summary>
		private void buttonDoubleLeft_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_RightCount.Text, out double num);
			num += 1.0;
			textBox_RightCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "r" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
			double.TryParse(textBox_LeftCount.Text, out num);
			num += 1.0;
			textBox_LeftCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "l" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Subtracts 1 from both counts. Unlike the single-side minus 1 buttons, the else branch
		/// also resets a negative count to 0.
		/// </summary>
		private void buttonDoubleLeftDown_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_RightCount.Text, out double num);
			if (num > 0.0)
			{
				num -= 1.0;
			}
			else
			{
				num = 0.0;
			}
			textBox_RightCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "r" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
			double.TryParse(textBox_LeftCount.Text, out num);
			if (num > 0.0)
			{
				num -= 1.0;
			}
			else
			{
				num = 0.0;
			}
			textBox_LeftCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "l" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Subtracts 5 from both counts with a floor of 0 each, right then left, so right 3 and
		/// left 9 become 0 and 4.
		/// </summary>
		private void buttonDoubleRightDown_Click(object sender, RoutedEventArgs e)
		{
			double.TryParse(textBox_RightCount.Text, out double num);
			if (num > 4.0)
			{
				num -= 5.0;
			}
			else
			{
				num = 0.0;
			}
			textBox_RightCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "r" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
			double.TryParse(textBox_LeftCount.Text, out num);
			if (num > 4.0)
			{
				num -= 5.0;
			}
			else
			{
				num = 0.0;
			}
			textBox_LeftCount.Text = num.ToString();
			if (ComIsOpen == 1.0)
			{
				string TextOut = "l" + (100.0 + num);
				WriteString(TextOut);
			}
			else
			{
				MessageBox.Show("The comm port is not open");
			}
		}

		/// <summary>
		/// Fills the combo box with the port names available when the control is initialized; the
		/// list is not refreshed afterwards.
		/// </summary>
		private void comboBox_Initialized(object sender, EventArgs e)
		{
			foreach (string item in SerialPort.GetPortNames())
			{
				comboBox.Items.Add(item);
			}
		}

		/// <summary>
		/// Uses the combo text as the port name only while the port is closed, because PortName
		/// cannot be changed on an open port. It then opens with the constructor's 100 ms, s110,
		/// one-second sequence but without the start-up burst.
		/// </summary>
		private void buttonOpenPort_Click(object sender, RoutedEventArgs e)
		{
			string text = comboBox.Text;
			if (text.Length > 0 && !_serialPort.IsOpen)
			{
				_serialPort.PortName = text;
			}
			ComIsOpen = 1.0;
			try
			{
				_serialPort.Open();
				Thread.Sleep(100);
				WriteString("s110");
				Thread.Sleep(1000);
			}
			catch (UnauthorizedAccessException)
			{
				ComIsOpen = 0.0;
				text = "Com port UnauthorizedAccessException";
				MessageBox.Show(text);
			}
			catch (ArgumentOutOfRangeException)
			{
				ComIsOpen = 0.0;
				text = "Com port ArgumentOutOfRangeException";
				MessageBox.Show(text);
			}
			catch (ArgumentException)
			{
				ComIsOpen = 0.0;
				text = "Com port ArgumentException, name does not start with com";
				MessageBox.Show(text);
			}
			catch (InvalidOperationException)
			{
				// Here the flag follows IsOpen, so pressing Open on a port that is already open
				// keeps writes working.
				ComIsOpen = _serialPort.IsOpen ? 1.0 : 0.0;
				text = "Com port InvalidOperationException, \nThe specified port on the current instance of the SerialPort is already open.";
				MessageBox.Show(text);
			}
			catch (Exception)
			{
				ComIsOpen = 0.0;
				text = "Com port other Exception";
				MessageBox.Show(text);
			}
		}

		/// <summary>
		/// Acts only when the flag is set: sends s110, waits one second, closes the port and clears
		/// the flag.
		/// </summary>
		private void buttonClosePort_Click(object sender, RoutedEventArgs e)
		{
			if (ComIsOpen == 1.0)
			{
				WriteString("s110");
				Thread.Sleep(1000);
				_serialPort.Close();
				ComIsOpen = 0.0;
			}
		}

		/// <summary>
		/// Each click creates a new modeless About window, so several can be open at once.
		/// </summary>
		private void buttonAbout_Click(object sender, RoutedEventArgs e)
		{
			AboutWindow aboutWindow = new AboutWindow();
			aboutWindow.Show();
		}

		/// <summary>
		/// Choosing a port closes any open port, sending s110 first if the flag is set, then sets
		/// and stores the new name. It does not reopen the port, so Open has to be pressed
		/// afterwards.
		/// </summary>
		private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (comboBox.SelectedIndex != -1)
			{
				int selectedIndex = comboBox.SelectedIndex;
				if (ComIsOpen == 1.0)
				{
					WriteString("s110");
					Thread.Sleep(100);
					_serialPort.Close();
					ComIsOpen = 0.0;
				}
				// Also closes a port that is open while the flag says closed, since PortName
				// cannot be set on an open port.
				if (_serialPort.IsOpen)
				{
					_serialPort.Close();
					ComIsOpen = 0.0;
				}
				string text = comboBox.Items[selectedIndex].ToString();
				if (text.Length > 0)
				{
					_serialPort.PortName = text;
					// CreateSubKey opens the key or creates it if missing. The constructor reads
					// this value back as Port on the next start; registry value names are
					// case-insensitive.
					RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Software\\MiniMotor");
					registryKey?.SetValue("port", _serialPort.PortName, RegistryValueKind.String);
				}
			}
		}

		/// <summary>
		/// Mouse side buttons act on both counts: XButton1 works like the double minus 5 button and
		/// XButton2 like the double plus 5 button.
		/// </summary>
		private void Window_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.XButton1 == MouseButtonState.Pressed)
			{
				double.TryParse(textBox_RightCount.Text, out double num);
				if (num > 4.0)
				{
					num -= 5.0;
				}
				else
				{
					num = 0.0;
				}
				textBox_RightCount.Text = num.ToString();
				if (ComIsOpen == 1.0)
				{
					string TextOut = "r" + (100.0 + num);
					WriteString(TextOut);
				}
				else
				{
					MessageBox.Show("The comm port is not open");
				}
				double.TryParse(textBox_LeftCount.Text, out num);
				if (num > 4.0)
				{
					num -= 5.0;
				}
				else
				{
					num = 0.0;
				}
				textBox_LeftCount.Text = num.ToString();
				if (ComIsOpen == 1.0)
				{
					string TextOut = "l" + (100.0 + num);
					WriteString(TextOut);
				}
				else
				{
					MessageBox.Show("The comm port is not open");
				}
			}
			// This check is independent of the one above, so with both side buttons down a count
			// of 7 drops to 2 and rises back to 7, sending four commands.
			if (e.XButton2 == MouseButtonState.Pressed)
			{
				double.TryParse(textBox_RightCount.Text, out double num);
				num += 5.0;
				textBox_RightCount.Text = num.ToString();
				if (ComIsOpen == 1.0)
				{
					string TextOut = "r" + (100.0 + num);
					WriteString(TextOut);
				}
				else
				{
					MessageBox.Show("The comm port is not open");
				}
				double.TryParse(textBox_LeftCount.Text, out num);
				num += 5.0;
				textBox_LeftCount.Text = num.ToString();
				if (ComIsOpen == 1.0)
				{
					string TextOut = "l" + (100.0 + num);
					WriteString(TextOut);
				}
				else
				{
					MessageBox.Show("The comm port is not open");
				}
			}
		}
	}
}
