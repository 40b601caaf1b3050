using Android.App;
using Android.Content;
using Android.Provider;
using Android.Views;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.Core.ServiceLayer;
using LORRADEX.CoreShared.Utils;
using LORRADEX.DAL;
using Firebase;
using Firebase.Messaging;
using FFImageLoading;
using FFImageLoading.Config;
using Java.Net;
using Java.Security;
using Java.Util.Concurrent;
using Javax.Net.Ssl;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Uri = Android.Net.Uri;
using Xamarin.Android.Net;
using Stream = System.IO.Stream;

namespace LORRADEX.CoreShared
{
	/// <summary>
	/// Startup sequence and local database lifecycle: copying the bundled database, schema
	/// migration, downloading updates and swapping in the downloaded file.
	/// </summary>
	public static class Inizializzazione
	{
		private const string TAG = "Inizializzazione - ";

		public const string NameDB = "ATMDB";

		public const string FolderDB = "DB";

		public const int DBSchemaVersion = 5;

		private static readonly object UpdateLock = new object();

		public static string DatabaseFilePath
		{
			get
			{
				return Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "ATMDB.db");
			}
		}

		public static string UserDatabaseFilePath
		{
			get
			{
				return Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "ATMDBUser.db");
			}
		}

		public static string BannersJsonFilePath
		{
			get
			{
				return Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "banners.json");
			}
		}

		/// <summary>
		/// Order matters: old preferences are migrated before the language, first-start and file
		/// checks read them, and the schema check runs only after a possible fresh copy.
		/// </summary>
		public static async System.Threading.Tasks.Task PrepareStartup(Context context)
		{
			// reset TLS handshake errors
			try
			{
				SSLContext mySSLContext = SSLContext.GetInstance("TLSv1.2");
				mySSLContext.Init(null, null, new SecureRandom());
			}
			catch (Exception e1)
			{
				Console.WriteLine(e1.Message);
			}

			// A null preference counts as consent, so tracking and Firebase start on a fresh
			// install until the user opts out.
			if (AppPreferences.CanTrackActivity ?? true)
			{
				Microsoft.AppCenter.AppCenter.Start("<APP_CENTER_SECRET>",
					typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));
				Xamarin.Essentials.VersionTracking.Track();
				FirebaseApp.InitializeApp(context);
			}

			ImageService.Instance.Initialize(new Configuration
			{
				MaxMemoryCacheSize = 100 * 1024 * 1024, // 100Mb
				HttpHeadersTimeout = 10,
				HttpReadTimeout = 30,
				ExecuteCallbacksOnUIThread = true,
				HttpClient = new System.Net.Http.HttpClient(new AndroidClientHandler())
			});

			// Stored as "width|height|density", for example "1080|2340|2.75".
			AppPreferences.DisplayInfo = string.Format("{0}|{1}|{2}", Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width, Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Height, Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density);

			try
			{
				//Prendo l'id dispositivo usato da Firme per associare ai sondaggi
				AppPreferences.IdentifierForVendor = Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);
			}
			catch (Exception ex)
			{
				FirebaseAnalyticsManager.TrackError(context, TAG + ex.Message);
			}

			//Copio le properties della shared preferences dalla vecchia applicazione
			await Inizializzazione.MigrateShareConfig();

			// The bundled database is recopied on a language change, on first start or when the
			// file is missing, but never while a ticket is in use, so ticket data is not
			// overwritten mid-use.
			if (AppPreferences.LanguageApp != AppPreferences.GetCurrentLanguage()
				|| AppPreferences.StartAppFirst != 1
				|| !File.Exists(DatabaseFilePath))
			{
				if (!DataTicketController.TickedInUsed)
				{
					await SetupDB(null);
					RemoveBannersJson();
					PushNotificationsManager.ResetPushNotification();
				}
			}

			// These are set even when the copy was skipped, so a skipped reset is not retried on
			// the next launch.
			AppPreferences.StartAppFirst = 1;
			AppPreferences.LanguageApp = AppPreferences.GetCurrentLanguage();
			AppPreferences.DBVersion = await EnsureDBSchemaIsUpToDateAsync(AppPreferences.DBVersion);

			SharedUtility.DoWhenIsConnectionAvailable(async () =>
			{
				await new WsMembershipController().GetUserNonceAsync();
			});
		}


		/** 
		* Se il DB è sottoposto ad update struttura, effettua l'update
		* @param version = versione del DB attuale, 0 se il parametro è nullo
		* @return int = versione  del DB aggiornata al numero più alto disponibile
		*/
		public static async Task<int> EnsureDBSchemaIsUpToDateAsync(int version)
		{
			bool reset = false;
			int versionEnsured = version;
			System.Console.WriteLine(TAG + DatabaseFilePath);
			if (File.Exists(DatabaseFilePath))
			{
				try
				{
					SQLiteConnection dB = new SQLiteConnection(DatabaseFilePath, storeDateTimeAsTicks: true);

					//Cambio percorso temp
					dB.Execute("PRAGMA temp_store_directory = '" + Path.GetDirectoryName(DatabaseFilePath) + "'");

					//Aggiunta pk a PoiLinea (senza sarebbe stata creata in quox.class che da problemi se esiste già)
					if (version < 1)
					{
						try
						{
							// The copy-drop-rename sequence rebuilds PoiLinea with an integer
							// primary key, because SQLite cannot add a primary key to an existing
							// table.
							dB.BeginTransaction();
							dB.Execute(@"CREATE TABLE PoiLineaPK (id integer primary key, line_id integer, poi_id integer, sort integer, lorradex_stop_id varchar);");
							dB.Execute(@"INSERT INTO PoiLineaPK (id,line_id,poi_id,sort,lorradex_stop_id) SELECT id,line_id,poi_id,sort,lorradex_stop_id FROM PoiLinea;");
							dB.Execute(@"DROP TABLE PoiLinea;");
							dB.Execute(@"ALTER TABLE PoiLineaPK RENAME TO PoiLinea;");
							dB.Execute("CREATE INDEX \"PoiLinea_line_id\" on PoiLinea(line_id);");
							dB.Execute("CREATE INDEX \"PoiLinea_poi_id\" on PoiLinea(poi_id);");
							dB.Commit();
						}
						catch (Exception e1)
						{
							dB.Rollback();
							System.Console.WriteLine(TAG + e1.Message);
						}
						finally
						{
							versionEnsured = 1;
						}
					}

					//Spostamento Ticket, Recenti, RecentiPercorso e Preferiti dal DB in Sqlite
					if (version < 2)
					{
						//Copio i dati dal vecchio RealM DB a Sqlite
						DataPreferitiController.InsertOrReplaceAllPreferiti(DataFactory.OldPreferitiData().GetAll());
						DataTicketController.InsertOrReplaceAllTicket(DataFactory.OldTicketData().GetAll());
						DataRecentiController.InsertOrReplaceAllRecenti(DataFactory.OldRecentiData().GetAll());
						DataRecentiPercorsoController.InsertOrReplaceAllRecentiPercorso(DataFactory.OldRecentiPercorsoData().GetAll());

						//Cancello le tabelle dalla struttura
						try
						{
							dB.Execute(@"DROP TABLE Ticket;");
							dB.Execute(@"DROP TABLE Preferiti;");
							dB.Execute(@"DROP TABLE Recenti;");
							dB.Execute(@"DROP TABLE RecentiPercorso;");

						}
						catch (Exception e2)
						{
							System.Console.WriteLine(TAG + e2.Message);
						}
						finally
						{
							versionEnsured = 2;
						}
					}

					// Update DB preferiti in FavouritePois, FavouriteStops e FavouriteAddresses 
					if (version < 3)
					{
						try
						{
							// The bundled database is copied again before the migration, so the
							// lookups below run against fresh Poi and PoiLinea data.
							await Inizializzazione.SetupDB();

							List<BL.Entity.Preferiti> pref = DataPreferitiController.GetPreferitis().ToList();

							foreach (BL.Entity.Preferiti p in pref)
							{
								try
								{
								if (p.indFermata)
								{
									// Se il tipo di preferito è 10 (Fermate Bus), 11 (Fermate Tram) o 27 (Fermate Misto) utilizzo il nodo Fermata
									if (p.id_PoiType == (int)AppConstants.NodeType.FermateBus || p.id_PoiType == (int)AppConstants.NodeType.FermateTram || p.id_PoiType == (int)AppConstants.NodeType.FermateMisto)
									{
										BL.Entity.Poi fav = DataPoiController.GetPoiByPoiId(p.id_Poi);

										// Tram and mixed stops get one favourite per line serving
										// the stop. Bus stops get a single favourite with Line_id
										// 0.
										if (p.id_PoiType == (int)AppConstants.NodeType.FermateTram || p.id_PoiType == (int)AppConstants.NodeType.FermateMisto)
										{
											// Per ogni fermata presente ne bisogna risalire alla linea che la deve utilizzare.
											List<BL.Entity.Stop> fermate = DataPoiLineeController.GetItemsByPoiId(Convert.ToInt32(fav.id)).ToList();
											foreach (BL.Entity.Stop f in fermate)
											{
												DataFavouriteStopsController.InsertFavouriteStops(new BL.Entity.FavouriteStops()
												{
													Poi_id = Convert.ToInt32(fav.poi_object_id),
													Line_id = f.line_id,
													Poi_type = fav.poi_type,
													Home = true
												});
											}
										}
										else
										{
											DataFavouriteStopsController.InsertFavouriteStops(new BL.Entity.FavouriteStops()
											{
												Poi_id = Convert.ToInt32(fav.poi_object_id),
												Line_id = 0,
												Poi_type = fav.poi_type,
												Home = true
											});
										}
									}
									else // Se il preferito è una linea utilizzo il nodo quox Poi
									{
										BL.Entity.Poi p1 = DataPoiController.GetPoiByPoiId(p.id_Poi);

										DataFavouritePoisController.InsertFavouritePois(new BL.Entity.FavouritePois()
										{
											Poi_id = p1.poi_object_id,
											Poi_type = p1.poi_type,
											Home = DataPoiTypeController.GetPoiTypeInHome(p1.poi_type)
										});
									}
								}
								// altrimenti utilizzo un indirizzo
								else
								{
									DataFavouriteAddressesController.InsertFavouriteAddresses(new BL.Entity.FavouriteAddresses()
									{
										Descr = p.descr,
										DescrUtente = p.descrUtente,
										Lat = p.lat,
										Lon = p.lon,
										Home = true,
									});
								}
								}
								catch (Exception e4)
								{
									System.Console.WriteLine(TAG + e4.Message);
								}
							}
						}
						catch (Exception e3)
						{
							System.Console.WriteLine(TAG + e3.Message);
						}
						finally
						{
							versionEnsured = 3;
						}
					}
					if (version < 4)
					{
						// Clearing the token forces a fresh login after this step.
						AppPreferences.AccessToken = null;
						versionEnsured = 4;
					}

					//Forzo l'aggiornamento completo dei dati
					if (version < 5)
					{
						// Version 5 brings no schema change; it only forces a full data refresh
						// below.
						reset = true;
						versionEnsured = 5;
					}

					dB.Close();
					dB.Dispose();
				}
				catch (Exception e)
				{
					reset = true;
					version = 5;
					System.Console.WriteLine(TAG + e.Message);
				}
			}
			else
			{
				reset = true;
			}

			if (reset)
			{
				try
				{
					// Refresh all table
					await UpdateData();

					//Carico i tempi di percorrenza fra percorsi
					new SharedUtility();
				}
				catch (Exception e)
				{
					System.Console.WriteLine(TAG + e.Message);
				}
			}

			return versionEnsured;
		}

		public static DateTime GetDbLocalLastUpdate()
		{

			try
			{
				// last_Update strings are compared as text, so the maximum is correct only while
				// every value uses the same sortable ISO-like format. With no rows, or on a parse
				// failure, the result is DateTime.MinValue.
				return ((string)DataInfoTabelleController.GetInfoTabelles().Where(r => r.last_Update != null).Max(r => r.last_Update)).ToDateTime();

			}
			catch (Exception e)
			{
				System.Console.WriteLine(e.Message);
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// With no path, the bundled package database is copied over the local one. With a path,
		/// that file replaces the local database, and a .bak copy is kept so it can be rolled back
		/// if the copy fails.
		/// </summary>
		public static async System.Threading.Tasks.Task<bool> SetupDB(string unZippedFilePath = null)
		{
			bool setup = false;

			if (unZippedFilePath == null)
			{
				//Copio il db all'interno di assets/Db nella cartella data di sistema
				AppPreferences.LanguageApp = AppPreferences.GetCurrentLanguage();

				using (Stream fs = await Xamarin.Essentials.FileSystem.OpenAppPackageFileAsync("ATMDB.db"))
				{
					try
					{
						string dbFile = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "ATMDB.db");
						// Create truncates, so no bytes of a longer existing file remain.
						using (FileStream tempFileStream = new FileStream(dbFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
						{
							ReadWriteStream(fs, tempFileStream);
							tempFileStream.Close();
							tempFileStream.Dispose();

							if (System.IO.File.Exists(dbFile))
							{
								AppPreferences.DBVersion = DBSchemaVersion;

								// With English, every table date is pushed back so the next update
								// refetches all tables, because the bundled data holds the Italian
								// values.
								if (AppPreferences.LanguageApp == "en")
								{
									//Aggiorno la data di ogni tbl ad un valore minimo (richiesto solo a en perché it è il valore di default assegnato)
									List<BL.Entity.InfoTabelle> tbls = DataInfoTabelleController.GetInfoTabelles().ToList();
									foreach (BL.Entity.InfoTabelle tbl in tbls)
									{
										tbl.last_Update = "1997-01-01T00:00:00";
									}

									DataInfoTabelleController.InsertOrReplaceAllInfoTabelle(tbls);
								}
							}

							setup = System.IO.File.Exists(dbFile);
						}
					}
					catch (Exception ex)
					{
						FirebaseAnalyticsManager.TrackError(null, "Inizializzazione - SetupDB Exception" + ex.Message);
					}
					finally
					{
						fs.Dispose();
					}
				}
			}
			else
			{
				if (File.Exists(unZippedFilePath))
				{
					try // Evitiamo la cancellazione del DB huawei non caricato
					{
						// The backup is taken before overwriting so that a failed copy leaves the
						// previous database in place. The new file is moved in whole, so a loader
						// reading meanwhile never opens a half-written database.
						File.Copy(DatabaseFilePath, DatabaseFilePath + ".bak", true);
						File.Move(unZippedFilePath, DatabaseFilePath, true);
						setup = true;
					}
					catch (Exception e)
					{
						if (File.Exists(DatabaseFilePath + ".bak"))
							File.Move(DatabaseFilePath + ".bak", DatabaseFilePath);

						Console.WriteLine(e);
					}

					//Carico i tempi di percorrenza fra percorsi
					new SharedUtility();

					try
					{
						File.Delete(unZippedFilePath);
						File.Delete(DatabaseFilePath + ".bak");
					}
					catch (Exception e)
					{
						Console.WriteLine(e);
					}
				}
			}
			return setup;
		}

		/// <summary>
		/// Copies in 256-byte chunks and closes both streams, so callers must not use either stream
		/// afterwards.
		/// </summary>
		public static void ReadWriteStream(System.IO.Stream readStream, System.IO.Stream writeStream)
		{
			int Length = 256;
			Byte[] buffer = new Byte[Length];
			int bytesRead = readStream.Read(buffer, 0, Length);
			// write the required bytes
			while (bytesRead > 0)
			{
				writeStream.Write(buffer, 0, bytesRead);
				bytesRead = readStream.Read(buffer, 0, Length);
			}
			readStream.Close();
			writeStream.Close();
		}

		/// <summary>
		/// Applies a downloaded database if one is pending. The path is cleared only on success, so
		/// a failed swap is retried on the next call. This call is not awaited.
		/// </summary>
		private static void ReplaceDB()
		{
			if (string.IsNullOrEmpty(AppPreferences.UpdateServiceFileDownloadedPath))
				return;

			SetupDB(AppPreferences.UpdateServiceFileDownloadedPath).ContinueWith(ok =>
			{
				if (ok.Result)
				{
					AppPreferences.UpdateServiceFileDownloadedPath = string.Empty;
				}
			});
		}

		/// <summary>
		/// Cancella il DB utente, i file in cache e le preferenze, quindi ripristina il DB e avvia l'aggiornamento dei dati
		/// </summary>
		public static async Task ResetAPP()
		{
			try
			{
				if (File.Exists(UserDatabaseFilePath)) File.Delete(UserDatabaseFilePath);
			}
			catch (Exception ex) { System.Console.WriteLine(ex.Message); }

			var dir = new DirectoryInfo(Xamarin.Essentials.FileSystem.CacheDirectory);
			foreach (FileInfo file in dir.GetFiles()) file.Delete();
			foreach (DirectoryInfo subDirectory in dir.GetDirectories()) subDirectory.Delete(true);

			await AppPreferences.ClearAll();

			await SetupDB();
			await UpdateDBService(() => { });
		}

		/// <summary>
		/// Runs once: the migrated flag is set in finally, so a failure part-way through is not
		/// retried.
		/// </summary>
		private static async Task MigrateShareConfig()
		{
			try
			{
				//Se non esiste update neppure per le preferences
				if (!File.Exists(DatabaseFilePath))
					await AppPreferences.SetNonce(null);

				if (AppPreferences.PropertyMigrated)
					return;

				ISharedPreferences sharedPreferences = Application.Context.GetSharedPreferences("LORRADEX", Android.Content.FileCreationMode.Private);

				AppPreferences.StartAppFirst = int.Parse(MigratePreferences(sharedPreferences, "StartAppFirst", AppPreferences.StartAppFirst.ToString()));
				AppPreferences.DBVersion = int.Parse(MigratePreferences(sharedPreferences, "DBVersion", AppPreferences.DBVersion.ToString()));
				AppPreferences.UpdateBannersDateTime = MigratePreferences(sharedPreferences, "UpdateBannersDateTime", AppPreferences.UpdateBannersDateTime.ToString());
				AppPreferences.UpdateBannersVer = MigratePreferences(sharedPreferences, "UpdateBannersVer", AppPreferences.UpdateBannersVer.ToString());
				AppPreferences.LanguageApp = MigratePreferences(sharedPreferences, "LanguageApp", AppPreferences.LanguageApp.ToString());
				AppPreferences.AccodamiGuid = MigratePreferences(sharedPreferences, "AccodamiGuid", AppPreferences.AccodamiGuid.ToString());
				AppPreferences.AppValidationGuid = MigratePreferences(sharedPreferences, "AppValidationGuid", AppPreferences.AppValidationGuid.ToString());
				AppPreferences.DeviceToken = MigratePreferences(sharedPreferences, "DeviceToken", AppPreferences.DeviceToken.ToString());
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
			finally
			{
				AppPreferences.PropertyMigrated = true;
			}
		}

		/// <summary>
		/// Reads the old value as a string, then an int, then a bool, because the old store's type
		/// for each key is unknown. Falls back to the default when all three fail.
		/// </summary>
		private static string MigratePreferences(ISharedPreferences sharedPreferences, string old_key, string default_key)
		{
			try
			{
				return sharedPreferences.GetString(old_key, default_key.ToString());
			}
			catch
			{
				try
				{
					return sharedPreferences.GetInt(old_key, int.Parse(default_key)).ToString();
				}
				catch
				{
					try
					{
						return sharedPreferences.GetBoolean(old_key, bool.Parse(default_key)).ToString();
					}
					catch
					{
						return default_key;
					}
				}
			}
		}


		/// <summary>
		/// UpdateStatus is invoked on every exit path, and twice when an update runs (at the start
		/// and at the end), so callers must allow repeated calls.
		/// </summary>
		public static async System.Threading.Tasks.Task UpdateDBService(System.Action UpdateStatus)
		{
			ReplaceDB();

			// Controllo necessario per la possibile altenativa di scaricare il DB completo se l'update ha riscontrato problemi
			if (!SharedUtility.IsConnectionAvailable())
			{
				UpdateStatus.Invoke();
				return;
			}

			// Se in corso: termino
			// Se ultimo aggiornamento nella stessa ora: termino
			// Checked and set under a lock: the home screen starts two updates at once (OnViewCreated and OnResume).
			lock (UpdateLock)
			{
			if (AppPreferences.UpdateServiceIsRunning || AppPreferences.UpdateServiceLastCheck == DateTime.Now.ToString("yyyy-MM-dd HH"))
			{
				System.Console.WriteLine("Inizializzazione - Update cancelled: already running or already updated in the last 60 mins");
				UpdateStatus.Invoke();
				return;
			}

			AppPreferences.UpdateServiceIsRunning = true;
			}


			UpdateStatus.Invoke();

			try
			{
				//Aggiorna i dati
				if (await UpdateData())
				{
					FirebaseAnalyticsManager.TrackEvent(null, "task", "updated", "");
				}

				AppPreferences.UpdateServiceLastCheck = DateTime.Now.ToString("yyyy-MM-dd HH");

			}
			catch (Exception ex)
			{
				Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
				FirebaseAnalyticsManager.TrackEvent(null, "task", "eccezione", "");
			}
			finally
			{
				AppPreferences.UpdateServiceIsRunning = false;
				UpdateStatus.Invoke();
			}
		}

		/// <summary>
		/// Synchronize DataTable
		/// </summary>
		public static async Task<bool> UpdateData()
		{
			DateTime lastUpdated = AppPreferences.UpdateServiceLastUpdated;
			DateTime? av = await new WsUpdateDBController().GetUpdateStatusAsync(lastUpdated);

			if (av == null) return true;

			if (av == DateTime.MinValue)
			{
				Console.WriteLine("Throttled");
				return true;
			}

			return await UpdateDB((DateTime)av);
		}

		/// <summary>
		/// Downloads and unzips the update, records the extracted path as pending, then tries to
		/// swap it in. Returns false when no URL is returned or the download fails.
		/// </summary>
		public static async Task<bool> UpdateDB(DateTime availableUpdateTs)
		{
			bool upToDate = false;

			string downloadUrl = await new WsDBController().GetUrlAsync(availableUpdateTs);
			string zipedFilePath = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "db.zip");

			if (downloadUrl.Length > 0)
			{
				try
				{
					Console.WriteLine("Inizializzazione - UpdateDB DB sync");

					//Aggiorna la tabella scaricando nel path android
					string fileRelativePath = "db.zip";
					string fileToDownloadPath = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, fileRelativePath);

					//Cancellazione preventiva del .zip 
					if (File.Exists(zipedFilePath))
						File.Delete(zipedFilePath);

					// Scarico il file
					WebClient downloader = new WebClient();
					downloader.DownloadFile(downloadUrl, fileToDownloadPath);

					//Unzip dei file
					string unZippedFileDir = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "appdb");
					if (!Directory.Exists(unZippedFileDir))
						Directory.CreateDirectory(unZippedFileDir);


					//Eseguo l'unZip
					Zip unZip = new Zip();
					// The archive must contain ATMDB.db at its root, because the pending path is
					// built on that name.
					unZip.Unzip(zipedFilePath, unZippedFileDir);

					//Percorso del file sqlite aggiornato
					unZippedFileDir = Path.Combine(unZippedFileDir, "ATMDB.db");

					//Imposto che c'è un aggironamento da processare
					AppPreferences.UpdateServiceFileDownloadedPath = unZippedFileDir;

					//Al termine dichiaro l'esito del aggiornamento riuscito
					upToDate = true;
				}
				catch (Exception ex)
				{
					//L'update non è andato a buon fine, segnalo l'errore
					Console.WriteLine("Inizializzazione - UpdateDB Exception:  {0}", ex.Message);

				}
				finally
				{
					//Cancellazione dei file
					if (File.Exists(zipedFilePath))
						File.Delete(zipedFilePath);

					//Tento di modificare la configurazione del DB
					ReplaceDB();

					//Fine, resetto il messaggio di log di update che deve essere visibile solo mentre il processo è in esecuzione
					AppPreferences.UpdateServiceMessage = string.Empty;
				}
			}

			return upToDate;
		}

		public static bool SetUpBannersJson(string json)
		{
			try
			{
				string filePath = BannersJsonFilePath;
				File.WriteAllText(filePath, json);
				return File.Exists(filePath);
			}
			catch (Exception ex) { Console.WriteLine(ex.Message); }

			return false;
		}

		public static bool RemoveBannersJson()
		{
			try
			{
				string filePath = BannersJsonFilePath;
				if (File.Exists(filePath))
					File.Delete(filePath);
			}
			catch (Exception ex) { Console.WriteLine(ex.Message); }

			// Resetting the banner date and version forces the banners to be downloaded again.
			// This method always returns false.
			AppPreferences.UpdateBannersDateTime = "1997-01-01 00";
			AppPreferences.UpdateBannersVer = "0";

			return false;
		}
	}
}
