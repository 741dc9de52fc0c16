// Stand-in for iikoFront itself: the operations the Clover plugin calls, keeping what it is given
// (registered payment systems, warnings, donations, printed documents, log lines) for the host example and the tests to read.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Print;
using Resto.Front.Api.Data.Security;

namespace Resto.Front.Api
{
	public sealed class IikoFront : IOperationService, ILog
	{
		public List<IPaymentProcessor> Processors { get; } = new List<IPaymentProcessor>();
		public List<string> Warnings { get; } = new List<string>();
		public List<decimal> Donations { get; } = new List<decimal>();
		public List<Document> Printed { get; } = new List<Document>();
		public List<string> LogLines { get; } = new List<string>();

		public static IikoFront Install()
		{
			var front = new IikoFront();
			PluginContext.Log = front;
			PluginContext.Operations = front;
			return front;
		}

		public IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor)
		{
			Processors.Add(paymentProcessor);
			return new Registration(() => Processors.Remove(paymentProcessor));
		}

		/// <summary>
		/// Records the message and writes it to the console instead of showing the cashier a
		/// notification.
		/// </summary>
		public void AddWarningMessage(string message, string title)
		{
			Warnings.Add(message);
			Console.WriteLine("WARNING [" + title + "] " + message);
		}

		/// <summary>
		/// Always empty, so no donation type is ever offered; iikoFront returns the types
		/// configured for the order.
		/// </summary>
		public IEnumerable<IDonationType> GetDonationTypesCompatibleWith(IOrder order)
		{
			return new List<IDonationType>();
		}

		public void AddDonation(IOrder order, IDonationType donationType, IPaymentType paymentType, object additionalData, bool isProcessedExternally, decimal sum, ICredentials credentials)
		{
			Donations.Add(sum);
		}

		public ICredentials AuthenticateByPin(string pin)
		{
			return new Credentials();
		}

		public IPrinterRef GetReportPrinter()
		{
			return new Printer();
		}

		/// <summary>
		/// Records the document instead of printing it.
		/// </summary>
		public void Print(IPrinterRef printer, Document document)
		{
			Printed.Add(document);
		}

		public void Info(string message)
		{
			Write("INFO " + message);
		}

		public void Error(string message)
		{
			Write("ERROR " + message);
		}

		private void Write(string line)
		{
			lock (LogLines) LogLines.Add(line);
			Console.WriteLine(line);
		}

		private sealed class Registration : IDisposable
		{
			private readonly Action unregister;
			public Registration(Action unregister) { this.unregister = unregister; }
			public void Dispose() { unregister(); }
		}

		private sealed class Credentials : ICredentials { }

		private sealed class Printer : IPrinterRef { }
	}
}
