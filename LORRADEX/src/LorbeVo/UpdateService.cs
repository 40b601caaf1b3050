/*
 * Android background service that refreshes app data. Each start command runs UpdateData on a new
 * thread, which then calls StopSelf. UpdateData returns early when there is no connection or when
 * another run holds Utility.UpdateServiceIsRunning. Otherwise it updates through Inizializzazione,
 * logs analytics and stores the hour of the run.
 */
using LORRADEX.CoreShared;
using Android.App;
using Android.Content;
using Android.OS;
using System;
using System.Threading;


namespace LorbeVo
{
    [Service]
    public class UpdateService : Service
    {
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            DoWork();
            // Sticky asks Android to recreate the service after it is killed.
            return StartCommandResult.Sticky;
        }

        public override IBinder OnBind(Intent intent)
        {
            // Null means clients cannot bind; the service can only be started.
            return null;
        }

        public void DoWork()
        {
            Thread thread = new Thread(() =>
            {
                this.UpdateData();
                // StopSelf runs after every UpdateData, early returns included.
                StopSelf();
            });

            thread.Start();
        }

        void UpdateData()
        {

            if (!Utility.IsConnectionAvailable()) return;
            if (Utility.UpdateServiceIsRunning) return; //esco se il servizio è in esecuzione da chiamate precedenti
            Utility.UpdateServiceIsRunning = true;
            try
            {
                 
                var inizializzazione = new Inizializzazione(Utility.GetLanguage());
                if (inizializzazione.UpdateData(Utility.DBVersion))
                {
                    FirebaseAnalyticsManager.TrackEvent(BaseContext, "task", "updated", "");
                }

                // Recorded only after a run without exceptions, with the time kept to the hour.
                Utility.SetValueForKey("UpdateService", DateTime.Now.ToString("yyyy-MM-dd HH"));
            }
            catch (Exception ex)
            {
                Console.WriteLine("Errore aggiornamento dati {0} ", ex.Message);
                FirebaseAnalyticsManager.TrackError(BaseContext,"UpdateService - UpdateData"+ex.Message);
            }
            finally
            {
                // Cleared in finally, so a failed run does not block later ones.
                Utility.UpdateServiceIsRunning = false;
            }
        }
    }
}
