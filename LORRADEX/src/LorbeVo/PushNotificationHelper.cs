/*
 * Registers this device with an Azure Notification Hub for the tags that Utility reports as
 * active. Register builds the hub from SharedUtility's hub name and listen connection string. It
 * removes every registration for Utility.DeviceToken, then registers that token again with the
 * tags. Both network calls run on their own threads, and each logs and swallows its own
 * exceptions, because exceptions thrown on those threads would not reach the outer catch.
 */
using LORRADEX.CoreShared.Utils;
using Android.Content;
using System;
using System.Collections.Generic;
using System.Threading;
using WindowsAzure.Messaging;


namespace LorbeVo
{
    /// <summary>
    ///     Handles Registration with NotificationHubs.
    /// </summary>
    public static class PushNotificationHelper
    {
        /// <summary>
        ///     Register, or reregister this device's templates.
        /// </summary>
        /// <param name="context">The application or activity context.</param>
        public static void Register(Context context)
        {
            try
            {
                var hubs = new NotificationHub(SharedUtility.Instance().PushNotificationHubName, SharedUtility.Instance().PushConnectionStringListen, context);
                var tags = new List<string>();
                tags.AddRange(Utility.GetNotificationTagsActive());


                var unregisterThread = new Thread(() =>
                {
                    try
                    {
                        hubs.UnregisterAll(Utility.DeviceToken);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Errore NotificationHub UnRegisterAll "+ex.Message);
                        // Registration still runs after a failed unregister, because Join returns
                        // either way.
                        return;
                    }
                });
                
                var registerThread = new Thread(() =>
                {
                    try
                    {
                        var registration = hubs.Register(Utility.DeviceToken, tags.ToArray());
                        if (string.IsNullOrEmpty(registration.RegistrationId))
                        {
                            // There was an error during registration
                            Console.WriteLine("Errore durante la registrazione ad azure");
                        }
                        else
                        {
                            Console.WriteLine("Registrazione ad azure completata");
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        return;
                    }
                    
                });

                unregisterThread.Start();
                // Join makes the unregister finish before registering starts, so it cannot remove
                // the new registration. The register thread is not joined, so Register returns
                // before that call completes.
                unregisterThread.Join();
                registerThread.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine( ex.Message);
            }
        }

    }
}
