/*
 * A plain record of two Guid and two string identifiers, with no logic of its own.
 */
using System;

namespace Resto.Front.Api.CloverPlugin
{
    public class CloverData
    {
        public Guid Id { get; set; }
        public Guid Transaction { get; set; }
        public string OrderId { get; set; }
        public string PaymentId { get; set; }
    }
}
