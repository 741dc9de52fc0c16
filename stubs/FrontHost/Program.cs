// Stand-in for iikoFront's plugin host: installs the stand-in iikoFront, starts the Clover plugin as iikoFront does,
// makes the host calls that run without WPF, then stops the plugin.
using System;
using System.Linq;
using Resto.Front.Api;
using Resto.Front.Api.Exceptions;

internal static class Program
{
	private static void Main()
	{
		var front = IikoFront.Install();
		var plugin = new Resto.Front.Api.CloverPlugin.CloverPlugin();
		foreach (var registered in front.Processors)
			Console.WriteLine("Registered payment system: " + registered.PaymentSystemKey + " (" + registered.PaymentSystemName + ")");

		var processor = front.Processors.Single();
		Console.WriteLine("CanPaySilently: " + processor.CanPaySilently(10m, Guid.NewGuid(), Guid.NewGuid(), null));
		Refused("PaySilently", () => processor.PaySilently(10m, null, null, Guid.NewGuid(), null, null, null, null));
		Refused("ReturnPaymentSilently", () => processor.ReturnPaymentSilently(10m, Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), null, null, null, null));

		plugin.Dispose();
		foreach (var warning in front.Warnings)
			Console.WriteLine("Warning to the cashier: " + warning);
	}

	private static void Refused(string call, Action action)
	{
		try
		{
			action();
		}
		catch (PaymentActionFailedException e)
		{
			Console.WriteLine(call + " refused: " + e.Message);
		}
	}
}
