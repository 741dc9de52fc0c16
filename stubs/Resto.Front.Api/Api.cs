// Stand-in for the iikoFront API (Resto.Front.Api): only the types and members that the Clover plugin calls.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Print;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
	public interface IFrontPlugin : IDisposable { }

	public interface ILog
	{
		void Info(string message);
		void Error(string message);
	}

	/// <summary>
	/// Settable here so that IikoFront.Install can fill it, while in iikoFront the host supplies
	/// these and plugins only read them.
	/// </summary>
	public static class PluginContext
	{
		public static ILog Log { get; set; }
		public static IOperationService Operations { get; set; }
	}

	public interface IOperationService
	{
		IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor);
		void AddWarningMessage(string message, string title);
		IEnumerable<IDonationType> GetDonationTypesCompatibleWith(IOrder order);
		void AddDonation(IOrder order, IDonationType donationType, IPaymentType paymentType, object additionalData, bool isProcessedExternally, decimal sum, ICredentials credentials);
		ICredentials AuthenticateByPin(string pin);
		IPrinterRef GetReportPrinter();
		void Print(IPrinterRef printer, Document document);
	}

	public interface IPaymentProcessor
	{
		string PaymentSystemKey { get; }
		string PaymentSystemName { get; }
		void CollectData(Guid orderId, Guid paymentTypeId, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
		void Pay(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
		void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
		void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
		void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
		bool OnPreliminaryPaymentEditing(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
		void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager);
		void PaySilently(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context);
		void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context);
		bool CanPaySilently(decimal sum, Guid? orderId, Guid paymentTypeId, IPaymentDataContext context);
		void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context);
		void OnPaymentDeleting(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
	}
}

namespace Resto.Front.Api.Data.Orders
{
	public interface IOrder
	{
		Guid Id { get; }
		IUser Cashier { get; }
		IUser Waiter { get; }
	}

	public interface IPaymentItem { }
}

namespace Resto.Front.Api.Data.Organization
{
	public interface IPointOfSale { }
}

namespace Resto.Front.Api.Data.Payments
{
	/// <summary>
	/// Only External here; iikoFront's PaymentTypeKind also has cash, card and other kinds.
	/// </summary>
	public enum PaymentTypeKind { External }

	public interface IPaymentType
	{
		PaymentTypeKind Kind { get; }
		string Name { get; }
	}

	public interface IDonationType
	{
		IEnumerable<IPaymentType> PaymentTypes { get; }
	}

	public interface IPaymentDataContext
	{
		string GetRollbackData();
	}
}

namespace Resto.Front.Api.Data.Print
{
	public interface IReceiptPrinter { }

	public interface IPrinterRef { }

	public class Document
	{
		public XElement Markup { get; set; }
	}
}

namespace Resto.Front.Api.Data.Security
{
	public interface IUser
	{
		string Name { get; }
	}

	public interface ICredentials { }
}

namespace Resto.Front.Api.Exceptions
{
	public class PaymentActionFailedException : Exception
	{
		public PaymentActionFailedException(string message, bool retry) : base(message) { }
	}
}

namespace Resto.Front.Api.UI
{
	public interface IViewManager { }
}
