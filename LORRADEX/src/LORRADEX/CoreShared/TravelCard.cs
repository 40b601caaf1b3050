/*
 * Models travel cards as JSON. SimpleCard carries the three identifiers that deserialization
 * requires, and derives a validity check and a lookup key from them. ExtendedCard adds holder,
 * expiry and contract data, and CardsList ties a user id to a list of extended cards. ExtendedCard
 * also fetches the card photo from the travel card service as base64 and stores it as a file named
 * by its Key, so later calls read the file instead of the network.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using LORRADEX.CoreShared.Utils;

namespace LORRADEX.CoreShared
{
	/// <summary>
	/// Class to Hold information about card
	/// </summary>
	public class SimpleCard
	{
		/// <summary>
		/// Identificativo rivenditore.
		/// </summary>
		[JsonProperty("saleDevice", Required = Required.Always)]
		public string SaleDevice { get; set; }

		/// <summary>
		/// Numero di serie stampato fronte tessera.
		/// </summary>
		[JsonProperty("serialNo", Required = Required.Always)]
		public string SerialNo { get; set; }

		/// <summary>
		/// Codice fiscale dell'intestatario.
		/// </summary>
		[JsonProperty("fiscalCode", Required = Required.Always)]
		public string FiscalCode { get; set; }


		public bool IsValid
		{
			get
			{
				// Valid only when all three identifiers are present, SaleDevice is non-empty,
				// SerialNo has exactly 9 characters and FiscalCode exactly 16; for example, an
				// 8-character serial fails.
				return (SaleDevice != null && SerialNo != null && FiscalCode != null && SaleDevice.Length >= 1 && SerialNo.Length - 0 == 9 && FiscalCode.Length == 16);
			}
		}

		public string CardKey
		{
			get
			{
				return $"{SaleDevice}|{SerialNo}|{FiscalCode}";
			}
		}

		public override string ToString()
		{
			return $"SaleDevice: {SaleDevice}, SerialNo: {SerialNo}, FiscalCode: {FiscalCode}";
		}
	}

	public class CardsList
	{
		[JsonProperty("UserId")]
		public Guid UserId { get; set; }

		[JsonProperty("Cards")]
		public List<ExtendedCard> Cards { get; set; }
	}

	public class ExtendedCard : SimpleCard
	{
		public string Key
		{
			get
			{
				// Version and the app language are part of the file name, so a new card version or
				// a language switch misses the cached file and leads to a fresh download.
				return $"card_{SaleDevice}_{SerialNo}_{FiscalCode}_{Version}_{AppPreferences.LanguageApp}.png";
			}
		}

		public SimpleCard Card
		{
			get
			{
				// Returns a new SimpleCard that holds only the identifiers, without the extended
				// fields.
				return new SimpleCard() { SaleDevice = this.SaleDevice, SerialNo = this.SerialNo, FiscalCode = this.FiscalCode };
			}
		}

		/// <summary>
		/// Versione.
		/// </summary>
		[JsonProperty("version")]
		public int Version { get; set; }

		/// <summary>
		/// Cognome intestatario.
		/// </summary>
		[JsonProperty("cognome")]
		public string Cognome { get; set; }

		/// <summary>
		/// Nome intestatario.
		/// </summary>
		[JsonProperty("nome")]
		public string Nome { get; set; }

		/// <summary>
		/// Data di scadenza della tessera.
		/// </summary>
		[JsonProperty("dataScadenza")]
		public string DataScadenza { get; set; }

		/// <summary>
		/// Tipo di supporto.
		/// </summary>
		[JsonProperty("holderProfileName")]
		public string HolderProfileName { get; set; }

		/// <summary>
		/// Indica se la tessera è ricaricabile
		/// </summary>
		[JsonProperty("codeNotRechargeble")]
		public CodeRechargeble CodeRechargeble { get; set; }

		/// <summary>
		/// Indica se è possibile ricaricare la tessera.
		/// </summary>
		[JsonProperty("isCurrentlyRechargeable")]
		public bool IsCurrentlyRechargeable { get; set; }

		/// <summary>
		/// Ultimi 3 abbonamenti/bigliettazioni
		/// </summary>
		[JsonProperty("contractHistory")]
		public List<Contract> ContractHistory { get; set; }

		/// <summary>
		/// Controllo ricarica attiva
		/// </summary>
		[JsonProperty("recharge")]
		public Contract Recharge { get; set; }

		public Contract LastContract
		{
			get
			{
				// Prefers the active recharge, then the first history entry; the result is null
				// when neither exists or the history is empty.
				return this.Recharge ?? this.ContractHistory?.FirstOrDefault() ?? null;
			}
		}

		public bool ShowContractInfo
		{
			get
			{
				// True for a recharge whose status is the string "0", or for a card that is
				// currently rechargeable and has at least one past contract.
				return (Recharge != null && Recharge.RechargeStatus == "0")  || (IsCurrentlyRechargeable && ContractHistory != null && ContractHistory.Count > 0);
			}
		}

		public async System.Threading.Tasks.Task<String> DownloadCardPhoto()
		{
			string path = System.IO.Path.Combine(FileSystem.CacheDirectory, Key);
			if (System.IO.File.Exists(path))
			{
				return path;
			}
			if (AppPreferences.IsUserLogged && SharedUtility.IsConnectionAvailable())
			{
				string r;
				try
				{
					r = await new WsTravelCardController().GetTravelCardPhoto(this);
					Console.WriteLine("Downloaded image in path: {0}", path);
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
					// On a service error nothing is written and the caller gets an empty string,
					// the same result as when offline or logged out.
					return string.Empty;
				}
				byte[] bytes = System.Convert.FromBase64String(r);
				System.IO.File.WriteAllBytes(path, bytes);
				return path;
			}
			return string.Empty;
		}
	}
}
