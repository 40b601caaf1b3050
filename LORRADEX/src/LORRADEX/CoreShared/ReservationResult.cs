/*
 * Reservation response models: a token with a list of reservation records, each carrying stops,
 * service, times, seats and a status string that six predicates sort into groups.
 */
using System;
using System.Collections.Generic;

namespace LORRADEX.CoreShared
{
    public class ReservationResult
    {
        public string Token { get; set; }
        public List<ReservationResultData> Data { get; set; }
    }

    public class ReservationResultData
    {
        /// <summary>
        /// Status values as sent in Status; comparisons are exact and case-sensitive, and each
        /// constant belongs to exactly one predicate below, so at most one predicate is true.
        /// </summary>
        public const string DAPIANIFICARE = "DAPIANIFICARE";
        public const string DAINSERIRE = "DAINSERIRE";
        public const string PIANIFICATA_OK = "PIANIFICATA_OK";
        public const string INSERITA = "INSERITA";
        public const string ELABORATA = "ELABORATA";
        public const string CONFERMATA = "CONFERMATA";
        public const string PIANIFICATA_KO = "PIANIFICATA_KO";
        public const string NONINSERITA = "NONINSERITA";
        public const string RIFIUTATA = "RIFIUTATA";
        public const string NONCONFERMATA = "NONCONFERMATA";
        /// <summary>
        /// The field name and its string value differ; matching uses the value MANCATOAPPUNTAMENTO.
        /// </summary>
        public const string NOSHOW = "MANCATOAPPUNTAMENTO";
        public const string CANCELLATA = "CANCELLATA";

        public ServiceStopResult DropOff { get; set; }
        public int MaxSeats { get; set; }
        public ServiceStopResult Pickup { get; set; }
        public DateTime PickupTime { get; set; }
        public int Seats { get; set; }
        public ServiceResult Service { get; set; }
        public string Status { get; set; }
        public string VehicleName { get; set; }
        public bool Wheelchairs { get; set; }
        public DateTime Date { get; set; }
        public int ParentID { get; set; }
        public int TripID { get; set; }

        /// <summary>
        /// Nested DropOff, Pickup and Service print through their own ToString, which
        /// ServiceStopResult and ServiceResult do not override.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[ReservationResultData: DropOff={0}, MaxSeats={1}, Pickup={2}, PickupTime={3}, Seats={4}, Service={5}, Status={6}, VehicleName={7}, Wheelchairs={8}, Date={9}, ParentID={10}, TripID={11}]", DropOff, MaxSeats, Pickup, PickupTime, Seats, Service, Status, VehicleName, Wheelchairs, Date, ParentID, TripID);
        }

        public string ServiceTrimmed()
        {
            // Removes every "RDQ-" occurrence, not only a leading one, so "RDQ-12" gives "12"; a
            // null Service or Name throws.
            return this.Service.Name.Replace("RDQ-", "");
        }
		/// <summary>
		/// A Status outside the constants, or null, makes all six predicates return false.
		/// </summary>
		public bool IsDaPianificare()
		{
			return this.Status == ReservationResultData.DAPIANIFICARE || this.Status == ReservationResultData.DAINSERIRE;
		}
		public bool IsInserita()
		{
			return this.Status == ReservationResultData.PIANIFICATA_OK ||
				this.Status == ReservationResultData.INSERITA ||
				this.Status == ReservationResultData.ELABORATA ||
				this.Status == ReservationResultData.CONFERMATA;
		}

		public bool IsNonInserita()
		{
			return this.Status == ReservationResultData.PIANIFICATA_KO || this.Status == ReservationResultData.NONINSERITA;
		}

		public bool IsRifiutata()
		{
			return this.Status == ReservationResultData.RIFIUTATA || this.Status == ReservationResultData.NONCONFERMATA;
		}

		public bool IsMancatoAppuntamento()
		{
			return this.Status == ReservationResultData.NOSHOW;
		}

		public bool IsCancellata()
		{
			return this.Status == ReservationResultData.CANCELLATA;
		}

	}

    /// <summary>
    /// ID is a string here while the stop IDs in ServiceStopResult are ints.
    /// </summary>
    public class ServiceResult
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }

    public class ServiceStopResult
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
