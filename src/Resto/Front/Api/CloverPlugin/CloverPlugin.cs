/*
 * Sets the plugin up in one constructor and tears it down in Dispose. The processor is registered
 * with iikoFront, then given the Clover listener and connector, and only then is the connection
 * opened, so device events reach a processor that already holds both. Dispose closes the connector
 * before dropping the registration.
 */
using System;
using System.Threading;
using System.Windows;
using com.clover.remotepay.sdk;
using Resto.Front.Api.CloverPlugin.Properties;

namespace Resto.Front.Api.CloverPlugin
{
	/// <summary>
	/// the plugin iikoFront starts: a UI thread for the wait windows, the Clover payment system, and the connection to the Clover device
	/// </summary>
	public sealed class CloverPlugin : IFrontPlugin
	{
		private readonly IDisposable registration;
		private readonly ICloverConnector connector;

		public CloverPlugin()
		{
			var uiThread = new Thread(() =>
			{
				try
				{
					RunApplication();
				}
				catch (Exception e)
				{
					PluginContext.Log.Error(e.ToString());
				}
			});
			// WPF windows need an STA thread, and a background thread does not keep the process
			// alive on its own.
			uiThread.SetApartmentState(ApartmentState.STA);
			uiThread.IsBackground = true;
			uiThread.Start();

			var processor = new CloverPaymentProcessor();
			registration = PluginContext.Operations.RegisterPaymentSystem(processor);

			connector = CloverConnectorFactory.createICloverConnector(new USBCloverDeviceConfiguration(Settings.Default.RemoteApplicationId));
			var listener = new Clover(connector);
			listener.OnDisconnected += (sender, e) => PluginContext.Operations.AddWarningMessage("Clover device is disconnected", processor.PaymentSystemName);
			connector.AddCloverConnectorListener(listener);
			processor.SetConnectors(listener, connector);
			connector.InitializeConnection();
		}

		private static void RunApplication()
		{
			// OnExplicitShutdown keeps the dispatcher running while no window is open, so wait
			// windows can be shown and closed again and again.
			new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown }.Run();
		}

		public void Dispose()
		{
			connector.Dispose();
			registration.Dispose();
		}
	}
}
