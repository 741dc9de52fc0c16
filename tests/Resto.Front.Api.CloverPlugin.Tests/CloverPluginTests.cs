using System;
using com.clover.remotepay.sdk;
using Resto.Front.Api.Exceptions;
using Xunit;

namespace Resto.Front.Api.CloverPlugin.Tests
{
	public class CloverPluginTests
	{
		private readonly IikoFront front = IikoFront.Install();
		private readonly CloverPaymentProcessor processor = new CloverPaymentProcessor();

		// joined as CloverPlugin joins them
		private CloverDevice Join()
		{
			var connector = CloverConnectorFactory.createICloverConnector(new USBCloverDeviceConfiguration("tests"));
			var listener = new Clover(connector);
			connector.AddCloverConnectorListener(listener);
			// Wired in the same order as the plugin: the listener is attached and handed to the
			// processor before InitializeConnection.
			processor.SetConnectors(listener, connector);
			connector.InitializeConnection();
			return (CloverDevice)connector;
		}

		private string NewId()
		{
			// The processor files each response under its current id, so a fresh id must be set
			// before every request and used as the lookup key afterwards.
			return processor.id = Guid.NewGuid().ToString().Replace("-", "");
		}

		private SaleResponse Sell(CloverDevice device, long amount)
		{
			var id = NewId();
			device.Sale(new SaleRequest { ExternalId = id, Amount = amount, AutoAcceptSignature = true });
			return processor.responses[id].Response;
		}

		[Fact]
		public void StartRegistersAndConnectsAndDisposeUndoesIt()
		{
			// Construction alone registers the processor and connects the device.
			var plugin = new CloverPlugin();

			Assert.Equal("Clover", Assert.Single(front.Processors).PaymentSystemKey);
			Assert.Contains("INFO Connected and available to process requests", front.LogLines);

			plugin.Dispose();

			Assert.Empty(front.Processors);
			Assert.Contains("Clover device is disconnected", front.Warnings);
		}

		[Fact]
		public void SaleLandsInResponsesAndDuplicateCompletesWhenProcessorAccepts()
		{
			var device = Join();

			var payment = Sell(device, 1250).Payment;
			Assert.Equal(1250, payment.amount);
			Assert.Equal(processor.id, payment.externalPaymentId);

			// The same amount again raises a duplicate challenge; success here means the processor
			// accepted it, giving a second, distinct payment.
			var duplicate = Sell(device, 1250);
			Assert.Contains("INFO Received a challenge: DUPLICATE_CHALLENGE", front.LogLines);
			Assert.True(duplicate.Success);
			Assert.NotEqual(payment.id, duplicate.Payment.id);
		}

		[Fact]
		public void FailedSaleWarnsTheCashier()
		{
			var device = Join();
			// With no card, the sale fails and the cashier is warned.
			device.Card = null;

			Assert.False(Sell(device, 500).Success);
			Assert.Contains("No card presented", front.Warnings);
		}

		[Fact]
		public void RefundOfStoredPaymentLandsAndUnknownPaymentWarns()
		{
			var device = Join();
			var payment = Sell(device, 700).Payment;

			// Refund requests carry no external id, so the id set here is the only key their
			// response lands under.
			var id = NewId();
			device.RefundPayment(new RefundPaymentRequest { Amount = 700, OrderId = payment.order.id, PaymentId = payment.id, FullRefund = true });
			Assert.Equal(700, processor.responses[id].RefundResponse.Refund.amount);

			id = NewId();
			device.RefundPayment(new RefundPaymentRequest { Amount = 700, OrderId = payment.order.id, PaymentId = "UNKNOWN", FullRefund = true });
			Assert.False(processor.responses[id].RefundResponse.Success);
			Assert.Contains("Refund: Payment UNKNOWN not found", front.Warnings);
		}

		[Fact]
		public void ManualRefundLandsWithCredit()
		{
			var device = Join();

			var id = NewId();
			device.ManualRefund(new ManualRefundRequest { Amount = 300, ExternalId = id, AutoAcceptPaymentConfirmations = true, DisableDuplicateChecking = true });

			Assert.Equal(300, processor.responses[id].ManualRefundResponse.Credit.amount);
		}

		[Fact]
		public void StorageFindsRecordByOrderAndTransactionOnly()
		{
			var data = new CloverData { Id = Guid.NewGuid(), Transaction = Guid.NewGuid(), OrderId = "ORDER", PaymentId = "PAYMENT" };
			Storage.AddData(data);

			Assert.Equal("PAYMENT", Storage.GetData(data.Id, data.Transaction).PaymentId);
			// Both keys must match: the right Id with another transaction finds nothing.
			Assert.Null(Storage.GetData(data.Id, Guid.NewGuid()));
		}

		[Fact]
		public void SilentActionsAndDeletingAreRefused()
		{
			Assert.False(processor.CanPaySilently(10m, null, Guid.Empty, null));
			Assert.False(processor.OnPreliminaryPaymentEditing(null, null, null, null, null, null, null));
			Action[] refused =
			{
				() => processor.PaySilently(10m, null, null, Guid.Empty, null, null, null, null),
				() => processor.EmergencyCancelPaymentSilently(10m, null, Guid.Empty, Guid.Empty, null, null, null, null),
				() => processor.ReturnPaymentSilently(10m, null, Guid.Empty, Guid.Empty, null, null, null, null),
				() => processor.OnPaymentDeleting(null, null, null, null, null, null, null)
			};
			// Each refused action must throw this exception with exactly this message.
			foreach (var action in refused)
				Assert.Equal("Not supported action", Assert.Throws<PaymentActionFailedException>(action).Message);
		}
	}
}
