/*
 * Ticket storage access with expiry handling on top. TickedInUsed and DeleteTicketExpired both
 * load every stored ticket and parse its ExpirationTimeStamp. They convert it to UTC and compare
 * it with the current UTC time. InsertOrUpdateTicket merges an incoming ticket into the stored one
 * found by mobile ID, or inserts it if none is found. It retries up to 20 times while the provider
 * reports zero rows written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORRADEX.BL.Entity;

namespace LORRADEX.Core.BusinessLayer.Controller.Data
{
    public class DataTicketController
    {
        static DAL.Synchronous.DataTicketProvider TicketData => DAL.DataFactory.TicketData();

        /// <summary>
        /// True as soon as one stored ticket expires strictly after now; any exception, for example
        /// an unparseable timestamp, makes it false instead of propagating.
        /// </summary>
        public static bool TickedInUsed
        {
            get
            {
                try
                {
                    var tikets = GetTickets().ToList();
                    // ConvertTimeToUtc interprets the parsed value by its DateTimeKind, so a
                    // timestamp string without zone information is treated as local time.
                    var tikectSelected = tikets.Where(x => DateTime.UtcNow <
                        TimeZoneInfo.ConvertTimeToUtc(Convert.ToDateTime(x.ExpirationTimeStamp))).ToList();
                    if (tikectSelected!=null)
                    {
                        if (tikectSelected.Count>0)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        public static int InsertOrReplaceAllTicket(IEnumerable<Ticket> item)
        {
            return TicketData.InsertOrReplaceAll(item);
        }

        public static IEnumerable<Ticket> GetTickets()
        {
            return TicketData.GetAll();
        }

        public static Ticket GetTicketByMobileID(Ticket ticket)
        {
            return TicketData.GetByMobileID(ticket);
        }
        /// <summary>
        /// Example: if the first Insert returns 0, the loop runs again and re-reads by mobile ID,
        /// so a row that now exists is updated instead of inserted twice. After 20 zero results the
        /// method returns 0.
        /// </summary>
        public static int InsertOrUpdateTicket(Ticket item)
        {
            var count = 0;
            var ret = 0;
            while (ret == 0 && count < 20)
            {
                count++;
                var ticket = TicketData.GetByMobileID(item);
                if (ticket == null)
                { ret = TicketData.Insert(item); }
                else
                {
                    // Only these six fields are copied onto the stored ticket; every other stored
                    // field, including its id, is kept, so the replace overwrites that row.
                    ticket.QrCodeData = item.QrCodeData;
                    ticket.ExpirationTimeStamp = item.ExpirationTimeStamp;
                    ticket.ValidationTimeStamp = item.ValidationTimeStamp;
                    ticket.ValidationGuid = item.ValidationGuid;
                    ticket.EventTotalJourney = item.EventTotalJourney;
                    ticket.LastValidationTimeStamp = item.LastValidationTimeStamp;
                    ret = TicketData.InsertOrReplaceAll(new List<Ticket> { ticket });
                }
            }
            return ret;
        }

        public static void ClearAllQRCodeData()
        {
            TicketData.ClearAllQRCodeData();
        }

        /// <summary>
        /// A ticket whose expiry equals the current instant counts neither as in use nor as
        /// expired. Unlike TickedInUsed, a parse error here is not caught and reaches the caller.
        /// </summary>
        public static void DeleteTicketExpired()
        {
            var tikets = GetTickets().ToList();
            var tikectSelected = tikets.Where(x => DateTime.UtcNow >
                            TimeZoneInfo.ConvertTimeToUtc(Convert.ToDateTime(x.ExpirationTimeStamp))).ToList();
            foreach (Ticket ticket in tikectSelected)
            {
                TicketData.Delete(ticket.id);
            }
        }

        public static int DeleteAll()
        {
            return TicketData.DeleteAll();
        }
    }
}
