/*
 * Plain text fields for a ticket: description, price and message.
 */
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
    public class SMSTicket
    {
        public string descr { get; set; }
        public string price { get; set; }
        public string message { get; set; }
    }
}
