using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Resto.Front.Api.CloverPlugin
{
	/// <summary>
	/// a WPF window built in code, shown while the Clover device works; the cashier cancels by closing it.
	/// It holds its Window rather than deriving from it, so that CloverPaymentProcessor, which has a WaitWindow field, loads where WPF is missing.
	/// </summary>
	public class WaitWindow
	{
		private readonly Window window;

		public event CancelEventHandler Closing;

		public WaitWindow(string message)
		{
			window = new Window
			{
				Title = "Clover",
				Content = new TextBlock { Text = message, Margin = new Thickness(40, 30, 40, 30), FontSize = 18 },
				SizeToContent = SizeToContent.WidthAndHeight,
				WindowStartupLocation = WindowStartupLocation.CenterScreen,
				ResizeMode = ResizeMode.NoResize,
				Topmost = true
			};
			window.Closing += (sender, e) => Closing?.Invoke(this, e);
		}

		public void Show()
		{
			window.Show();
		}

		public void Close()
		{
			window.Close();
		}
	}
}
