// Stand-in for a Clover card device behind ICloverConnector: it computes each response from the request
// and tells every listener, at once, on the caller's thread.
using System;
using System.Collections.Generic;
using System.Linq;
using com.clover.remotepay.transport;
using com.clover.sdk.v3.payments;

namespace com.clover.remotepay.sdk
{
	public class CloverDevice : ICloverConnector
	{
		private readonly List<ICloverConnectorListener> listeners = new List<ICloverConnectorListener>();
		private readonly List<Payment> payments = new List<Payment>();
		private SaleRequest waitingRequest;
		private Payment waiting;

		/// <summary>The card the customer presents; null when none is presented.</summary>
		public CardTransaction Card { get; set; } = new CardTransaction
		{
			cardType = CardType.VISA,
			entryType = CardEntryType.EMV_CONTACT,
			last4 = "1111",
			extra = { ["authorizingNetworkName"] = "VISA", ["applicationIdentifier"] = "A0000000031010" }
		};

		/// <summary>The tip the customer adds on the device, in cents.</summary>
		public long? Tip { get; set; }

		public void AddCloverConnectorListener(ICloverConnectorListener listener)
		{
			listeners.Add(listener);
		}

		/// <summary>
		/// Reports a connected, ready device with an empty MerchantInfo and no device attached; the
		/// SDK's connector waits for a USB device to connect.
		/// </summary>
		public void InitializeConnection()
		{
			Tell(l => l.OnDeviceConnected());
			Tell(l => l.OnDeviceReady(new MerchantInfo()));
		}

		public void Sale(SaleRequest request)
		{
			// With no card the sale fails at once, while a real device waits for the customer to
			// present one.
			if (Card == null)
			{
				Tell(l => l.OnSaleResponse(new SaleResponse { Success = false, Message = "No card presented" }));
				return;
			}
			var payment = new Payment
			{
				id = NewId(),
				externalPaymentId = request.ExternalId,
				order = new Reference { id = NewId() },
				amount = request.Amount,
				tipAmount = Tip,
				taxAmount = 0,
				offline = false,
				createdTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				tender = new Tender { label = Card.cardType.ToString() },
				cardTransaction = new CardTransaction
				{
					cardType = Card.cardType,
					entryType = Card.entryType,
					last4 = Card.last4,
					extra = new Dictionary<string, string>(Card.extra),
					authCode = NewId().Substring(0, 6),
					referenceId = NewId(),
					transactionNo = NewId()
				}
			};
			if (!request.DisableDuplicateChecking && payments.Any(p => p.amount == request.Amount))
			{
				waitingRequest = request;
				waiting = payment;
				var challenge = new Challenge { type = ChallengeType.DUPLICATE_CHALLENGE };
				Tell(l => l.OnConfirmPaymentRequest(new ConfirmPaymentRequest { Payment = payment, Challenges = new List<Challenge> { challenge } }));
				return;
			}
			Sign(request, payment);
		}

		public void AcceptPayment(Payment payment)
		{
			if (waiting == null || waiting.id != payment.id) return;
			waiting = null;
			Sign(waitingRequest, payment);
		}

		public void RefundPayment(RefundPaymentRequest request)
		{
			var payment = payments.FirstOrDefault(p => p.order.id == request.OrderId && p.id == request.PaymentId);
			if (payment == null)
			{
				Tell(l => l.OnRefundPaymentResponse(new RefundPaymentResponse { Success = false, PaymentId = request.PaymentId, Message = "Payment " + request.PaymentId + " not found" }));
				return;
			}
			payments.Remove(payment);
			var refund = new Refund { id = NewId(), amount = request.FullRefund ? payment.amount : request.Amount };
			Tell(l => l.OnRefundPaymentResponse(new RefundPaymentResponse { Success = true, PaymentId = payment.id, Refund = refund }));
		}

		public void ManualRefund(ManualRefundRequest request)
		{
			var credit = new Credit { id = NewId(), amount = request.Amount };
			Tell(l => l.OnManualRefundResponse(new ManualRefundResponse { Success = true, Credit = credit }));
		}

		public void InvokeInputOption(InputOption io)
		{
			if (io.keyPress == KeyPress.ESC) EndWaitingSale();
		}

		/// <summary>
		/// Only ends a sale that awaits duplicate confirmation and sends no closeout response,
		/// while the SDK closes out the merchant's batch.
		/// </summary>
		public void Closeout(CloseoutRequest request)
		{
			EndWaitingSale();
		}

		public void ResetDevice()
		{
			EndWaitingSale();
		}

		public void Dispose()
		{
			Tell(l => l.OnDeviceDisconnected());
		}

		private void Sign(SaleRequest request, Payment payment)
		{
			if (request.AutoAcceptSignature) Complete(payment);
			else Tell(l => l.OnVerifySignatureRequest(new VerifySignatureRequest(() => Complete(payment))));
		}

		private void Complete(Payment payment)
		{
			payments.Add(payment);
			Tell(l => l.OnSaleResponse(new SaleResponse { Success = true, Payment = payment }));
		}

		private void EndWaitingSale()
		{
			if (waiting == null) return;
			waiting = null;
			Tell(l => l.OnSaleResponse(new SaleResponse { Success = false, Message = "Payment canceled" }));
		}

		private void Tell(Action<ICloverConnectorListener> tell)
		{
			foreach (var listener in listeners.ToArray()) tell(listener);
		}

		private static string NewId()
		{
			return Guid.NewGuid().ToString("N").Substring(0, 13).ToUpperInvariant();
		}
	}
}
