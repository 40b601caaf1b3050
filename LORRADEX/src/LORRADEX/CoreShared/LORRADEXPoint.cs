/*
 * Defines the JSON data contracts for a queue and booking service, mapped by Newtonsoft.Json
 * attributes. A status reply holds branches, each branch holds services, and each service holds
 * sub-services identified by Key. AvailableSlots and Slot describe the free time ranges,
 * BookRequest carries a chosen range and sub-service key, and Reservation describes a booking the
 * service returns. Properties marked JsonIgnore are computed from the deserialized fields for
 * display or decisions and are not written back to JSON. Every date is formatted in the device's
 * local time with culture-dependent patterns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORRADEX.Core.BusinessLayer.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LORRADEX.CoreShared
{
    /// <summary>
    /// Branches is null if the reply omits it, so check before iterating.
    /// </summary>
    public class LORRADEXPointStatus
    {
        [JsonProperty("ViewDescription")]
        public string ViewDescription { get; set; }
        [JsonProperty("Branches")]
        public List<Branch> Branches { get; set; }
    }

    /// <summary>
    /// One branch in the status reply; its DailyTicketCount feeds LongDescription.
    /// </summary>
    public class Branch
    {
        [JsonProperty("Id")]
        public int Id { get; set; }
        [JsonProperty("ViewDescription")]
        public string ViewDescription { get; set; }
        [JsonProperty("SequenceId")]
        public int SequenceId { get; set; }
        [JsonProperty("Name")]
        public string Name { get; set; }
        [JsonProperty("Description")]
        public string Description { get; set; }
        [JsonProperty("Services")]
        public List<Service> Services { get; set; }
        [JsonProperty("DailyTicketCount")]
        public int DailyTicketCount { get; set; }

        /// <summary>
        /// Adds a second line with the served-users count only when it is non-zero, e.g. 12 gives
        /// the description, a newline, then the format filled with 12.
        /// </summary>
        public string LongDescription
        {
            get {
                if (DailyTicketCount == 0) return Description;
                // The localized resource is itself a format string whose placeholder receives the
                // count, so the count appears only where that resource contains one.
                return string.Format("{0}\n{1}", Description, string.Format(LocalizedString.LorradexPointUtentiServiti, DailyTicketCount));
            }
        }
    }

    /// <summary>
    /// Used both inside Branch.Services and as the Service of a Reservation; the branch fields
    /// repeat the owning branch's data for the second use.
    /// </summary>
    public class Service
    {
        [JsonProperty("Id")]
        public int Id { get; set; }
        [JsonProperty("Name")]
        public string Name { get; set; }
        [JsonProperty("Description")]
        public string Description { get; set; }
        [JsonProperty("SequenceId")]
        public int SequenceId { get; set; }
        [JsonProperty("BranchId")]
        public int BranchId { get; set; }
        [JsonProperty("BranchName")]
        public string BranchName { get; set; }
        [JsonProperty("BranchDescription")]
        public string BranchDescription { get; set; }
        [JsonProperty("Bookable")]
        public Boolean Bookable { get; set; }
        /// <summary>
        /// The property is named Services but holds the JSON "Subservices" array;
        /// Reservation.ServiceDescription looks up entries here by Subservice.Key.
        /// </summary>
        [JsonProperty("Subservices")]
        public List<Subservice> Services { get; set; }
        [JsonProperty("LastTicketCode")]
        public string LastTicketCode { get; set; }
    }

    /// <summary>
    /// Key is the number matched against BookRequest.SubService and Reservation.SubService; Descr
    /// is the text shown for it.
    /// </summary>
    public class Subservice
    {
        [JsonProperty("Key")]
        public int Key { get; set; }
        [JsonProperty("Descr")]
        public string Descr { get; set; }
    }

    /// <summary>
    /// One date with its list of free time ranges.
    /// </summary>
    public class AvailableSlots
    {
        [JsonProperty("Date")]
        public DateTimeOffset Date { get; set; }
        [JsonProperty("Slots")]
        public List<Slot> Slots { get; set; }

        /// <summary>
        /// Shows only the date in short form, converted to the device's local time.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}", Date.ToLocalTime().ToString("d"));
        }
    }

    public class Slot
    {
        [JsonProperty("StartTime")]
        public DateTimeOffset StartTime { get; set; }
        [JsonProperty("EndTime")]
        public DateTimeOffset EndTime { get; set; }

        public override string ToString()
        {
            // "t" is the culture's short time pattern, so the result looks like "09:00 - 09:15" or
            // "9:00 AM - 9:15 AM" depending on the device.
            return string.Format("{0} - {1}", StartTime.ToLocalTime().ToString("t"), EndTime.ToLocalTime().ToString("t"));
        }

        public string ToStringExtended()
        {
            // Weekday, day and month come only from StartTime, so a slot that crosses midnight
            // shows the start day with both times.
            return string.Format("{0} {1} - {2}", StartTime.ToLocalTime().ToString("dddd, dd MMMM"), StartTime.ToLocalTime().ToString("t"), EndTime.ToLocalTime().ToString("t"));
        }
    }

    /// <summary>
    /// Request body for a booking: a time range and the Key of the chosen sub-service.
    /// </summary>
    public class BookRequest
    {
        [JsonProperty("BookingDateFrom")]
        public DateTimeOffset BookingDateFrom { get; set; }
        [JsonProperty("BookingDateTo")]
        public DateTimeOffset BookingDateTo { get; set; }
        [JsonProperty("SubService")]
        public int SubService { get; set; }
    }

    /// <summary>
    /// A booking as returned by the service; the JsonIgnore members below derive flags and display
    /// text from these fields.
    /// </summary>
    public class Reservation
    {
        [JsonProperty("Id")]
        public string Id { get; set; }
        [JsonProperty("PrinterCode")]
        public string PrinterCode { get; set; }
        [JsonProperty("BookingDate")]
        public DateTimeOffset BookingDate { get; set; }
        [JsonProperty("BookingDateTo")]
        public DateTimeOffset BookingDateTo { get; set; }
        [JsonProperty("State")]
        public string State { get; set; }
        [JsonProperty("QueueLength")]
        public int QueueLength { get; set; }
        [JsonProperty("Service")]
        public Service Service { get; set; }
        [JsonProperty("SubService")]
        public int SubService { get; set; }

        /// <summary>
        /// Compares calendar days in UTC, so near midnight the answer can differ from the rider's
        /// local date.
        /// </summary>
        [JsonIgnore]
        public bool BookingDateToday
        {
            // Both sides use the same pattern, so the strings are equal exactly when year, month
            // and day match.
            get { return BookingDate.ToUniversalTime().ToString("yyyy/MM/dd") == DateTime.UtcNow.ToString("yyyy/MM/dd"); }
        }

        [JsonIgnore]
        public bool Called
        {
            // Only the exact state text "CHIUSO" counts as called; the match is case-sensitive.
            get { return State == "CHIUSO"; }
        }

        [JsonIgnore]
        public bool IsReservationCancellable
        {
            // A booking can be cancelled until 30 minutes before it starts, e.g. a 10:00 slot
            // until 09:30.
            get { return DateTimeOffset.UtcNow < BookingDate.ToUniversalTime().AddMinutes(-30); }
        }

        [JsonIgnore]
        public string ServiceDescription
        {
            get
            {
                // Returns an empty string when Service or its sub-service list is null, or when no
                // sub-service has the key.
                try
                {
                    // FirstOrDefault yields null when no key matches, so reading Descr then throws
                    // and the catch below turns it into the empty string; a null Service or list
                    // fails the same way.
                    return Service.Services.Where(x => x.Key == SubService).FirstOrDefault().Descr;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        [JsonIgnore]
        public string BookingDateToString
        {
            get
            {
                // Shows only the start, e.g. a weekday, day and month name, then " - " and the
                // short local time.
                return BookingDate.ToLocalTime().ToString("dddd, dd MMMM") + " - " + BookingDate.ToLocalTime().ToString("t");
            }
        }

        [JsonIgnore]
        public string BookingDateSlotToString
        {
            get
            {
                // Same day text as BookingDateToString, then the start and end times; the day
                // comes from BookingDate alone.
                return BookingDate.ToLocalTime().ToString("dddd, dd MMMM") + " " + BookingDate.ToLocalTime().ToString("t") + " - " + BookingDateTo.ToLocalTime().ToString("t");
            }
        }
    }

    /// <summary>
    /// Shape of an error reply: a code and a readable description.
    /// </summary>
    public class LORRADEXPointError
    {
        [JsonProperty("ErrorCode")]
        public string ErrorCode { get; set; }
        [JsonProperty("ErrorDescription")]
        public string ErrorDescription { get; set; }
    }
}
