/*
 * Holds one tariff contract as read from JSON: price, validity and issuing dates, activity and
 * recharge state, sale device, serial number and a receipt reference. Several JSON keys differ
 * from the property names (contractActive feeds Active), so the attributes, not the properties,
 * fix the wire format.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace LORRADEX.CoreShared
{
	public class Contract
    {

        [JsonProperty("TariffID")]
        public int TariffID { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("Price")]
        public double Price { get; set; }

        [JsonProperty("ValidityStartDate")]
        public DateTimeOffset ValidityStartDate { get; set; }

        [JsonProperty("ValidityEndDate")]
        public DateTimeOffset ValidityEndDate { get; set; }

        [JsonProperty("IssuingDate")]
        public DateTimeOffset IssuingDate { get; set; }

        [JsonProperty("contractActive")]
        public bool Active { get; set; }

        [JsonProperty("rechargeStatus")]
        public string RechargeStatus { get; set; }

        [JsonProperty("contractSaleDevice")]
        public string ContractSaleDevice { get; set; }

        [JsonProperty("contractSerialNo")]
        public string ContractSerialNo { get; set; }

        [JsonProperty("receiptUrl")]
        public string ReceiptUrl { get; set; }



        /// <summary>
        /// Null or empty ReceiptUrl returns an empty string with no service call; otherwise a fresh
        /// travel card controller resolves it, and that call also yields an empty string when the
        /// response is invalid or unreadable.
        /// </summary>
        public async Task<string> RealReceiptUrl()
        {
            if (string.IsNullOrEmpty(ReceiptUrl)) return string.Empty;

            return await new WsTravelCardController().GetReceiptUrlCard(ReceiptUrl);
        }
    }
}
