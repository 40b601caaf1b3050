/*
 * Response wrapper pairing a token with a parent ID and a list of trip IDs.
 */
using System.Collections.Generic;

namespace LORRADEX.CoreShared
{
    public class ReservationDataResult
    {
        public string Token { get; set; }
        public ReservationDataResultData Data { get; set; }
    }

    public class ReservationDataResultData
    {
        public int ParentID { get; set; }
        public List<int> TripIDs { get; set; }
    }
}
