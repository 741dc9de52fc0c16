// Stand-in for the Clover Windows SDK (CloverConnector): the types the Clover plugin calls, with the members it reads and writes.
using System;
using System.Collections.Generic;
using com.clover.remotepay.transport;
using com.clover.sdk.v3.payments;

namespace com.clover.remotepay.sdk
{
	public interface ICloverConnector : IDisposable
	{
		void AddCloverConnectorListener(ICloverConnectorListener listener);
		void InitializeConnection();
		void Sale(SaleRequest request);
		void AcceptPayment(Payment payment);
		void RefundPayment(RefundPaymentRequest request);
		void ManualRefund(ManualRefundRequest request);
		void InvokeInputOption(InputOption io);
		void Closeout(CloseoutRequest request);
		void ResetDevice();
	}

	public interface ICloverConnectorListener
	{
		void OnDeviceConnected();
		void OnDeviceReady(MerchantInfo merchantInfo);
		void OnDeviceDisconnected();
		void OnConfirmPaymentRequest(ConfirmPaymentRequest request);
		void OnVerifySignatureRequest(VerifySignatureRequest request);
		void OnSaleResponse(SaleResponse response);
		void OnRefundPaymentResponse(RefundPaymentResponse response);
		void OnManualRefundResponse(ManualRefundResponse response);
	}

	public class DefaultCloverConnectorListener : ICloverConnectorListener
	{
		protected readonly ICloverConnector cloverConnector;

		public DefaultCloverConnectorListener(ICloverConnector cloverConnector)
		{
			this.cloverConnector = cloverConnector;
		}

		public virtual void OnDeviceConnected() { }
		public virtual void OnDeviceReady(MerchantInfo merchantInfo) { }
		public virtual void OnDeviceDisconnected() { }
		public virtual void OnConfirmPaymentRequest(ConfirmPaymentRequest request) { }
		public virtual void OnVerifySignatureRequest(VerifySignatureRequest request) { }
		public virtual void OnSaleResponse(SaleResponse response) { }
		public virtual void OnRefundPaymentResponse(RefundPaymentResponse response) { }
		public virtual void OnManualRefundResponse(ManualRefundResponse response) { }
	}

	public class USBCloverDeviceConfiguration
	{
		public USBCloverDeviceConfiguration(string remoteApplicationId)
		{
			RemoteApplicationId = remoteApplicationId;
		}

		public string RemoteApplicationId { get; }
	}

	public static class CloverConnectorFactory
	{
		/// <summary>
		/// Ignores the configuration and returns the in-process CloverDevice, while the SDK's
		/// factory returns a connector that talks to the device over USB.
		/// </summary>
		public static ICloverConnector createICloverConnector(USBCloverDeviceConfiguration configuration)
		{
			return new CloverDevice();
		}
	}

	/// <summary>
	/// Empty here, while the SDK's MerchantInfo carries merchant and device details.
	/// </summary>
	public class MerchantInfo { }

	public class SaleRequest
	{
		public string ExternalId { get; set; }
		public long Amount { get; set; }
		public bool AutoAcceptSignature { get; set; }
		public bool DisableDuplicateChecking { get; set; }
		public bool DisablePrinting { get; set; }
		public bool DisableReceiptSelection { get; set; }
	}

	public class RefundPaymentRequest
	{
		public long Amount { get; set; }
		public string OrderId { get; set; }
		public string PaymentId { get; set; }
		public bool FullRefund { get; set; }
	}

	public class ManualRefundRequest
	{
		public long Amount { get; set; }
		public string ExternalId { get; set; }
		public bool AutoAcceptPaymentConfirmations { get; set; }
		public bool DisableDuplicateChecking { get; set; }
	}

	public class CloseoutRequest
	{
		public bool AllowOpenTabs { get; set; }
		public string BatchId { get; set; }
	}

	public class BaseResponse
	{
		public bool Success { get; set; }
		public string Message { get; set; }
	}

	public class SaleResponse : BaseResponse
	{
		public Payment Payment { get; set; }
	}

	public class RefundPaymentResponse : BaseResponse
	{
		public string PaymentId { get; set; }
		public Refund Refund { get; set; }
	}

	public class ManualRefundResponse : BaseResponse
	{
		public Credit Credit { get; set; }
	}

	/// <summary>
	/// Only the duplicate challenge exists here; the SDK defines further challenge types.
	/// </summary>
	public enum ChallengeType { DUPLICATE_CHALLENGE }

	public class Challenge
	{
		public ChallengeType type { get; set; }
	}

	public class ConfirmPaymentRequest
	{
		public Payment Payment { get; set; }
		public List<Challenge> Challenges { get; set; }
	}

	public class VerifySignatureRequest
	{
		private readonly Action accept;

		public VerifySignatureRequest(Action accept)
		{
			this.accept = accept;
		}

		public void Accept()
		{
			accept();
		}
	}
}

namespace com.clover.remotepay.transport
{
	/// <summary>
	/// Only ESC here; the SDK's KeyPress also has other keys and buttons.
	/// </summary>
	public enum KeyPress { ESC }

	public class InputOption
	{
		public KeyPress keyPress { get; set; }
		public string description { get; set; }
	}
}

namespace com.clover.sdk.v3.payments
{
	/// <summary>
	/// Only VISA here; the SDK's CardType lists many card brands.
	/// </summary>
	public enum CardType { VISA }

	public enum CardEntryType { EMV_CONTACT }

	public class Reference
	{
		public string id { get; set; }
	}

	public class Tender
	{
		public string label { get; set; }
	}

	public class CardTransaction
	{
		public CardType cardType { get; set; }
		public CardEntryType entryType { get; set; }
		public string last4 { get; set; }
		public string authCode { get; set; }
		public string referenceId { get; set; }
		public string transactionNo { get; set; }
		public Dictionary<string, string> extra { get; set; } = new Dictionary<string, string>();
	}

	public class Payment
	{
		public string id { get; set; }
		public string externalPaymentId { get; set; }
		public Reference order { get; set; }
		public long amount { get; set; }
		public long? tipAmount { get; set; }
		public long? taxAmount { get; set; }
		public bool? offline { get; set; }
		public long createdTime { get; set; }
		public Tender tender { get; set; }
		public CardTransaction cardTransaction { get; set; }
	}

	public class Refund
	{
		public string id { get; set; }
		public long amount { get; set; }
	}

	public class Credit
	{
		public string id { get; set; }
		public long amount { get; set; }
	}
}
