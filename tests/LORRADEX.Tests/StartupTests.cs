/*
 * Checks what startup does to the local databases. PrepareStartup copies the bundled network
 * database on a first start and after a language change. It leaves the copy alone on a plain
 * restart or while a ticket is still valid. The constructor gives each test a fresh device set to
 * Italian.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using LORRADEX.CoreShared;
using Xunit;

namespace LORRADEX.Tests
{
    public class StartupTests
    {
        public StartupTests()
        {
            TestDevice.Fresh();
            Device.Language = "it";
        }

        /// <summary>
        /// Blocks on the async startup so that the assertions see its finished result.
        /// </summary>
        static void Start() => Inizializzazione.PrepareStartup(Application.Context).Wait();

        [Fact]
        public void FirstStartCopiesTheNetworkAndServesItsLinesAndStops()
        {
            Start();
            Assert.True(File.Exists(Inizializzazione.DatabaseFilePath));
            Assert.Empty(DataFavouriteStopsController.GetFavouriteStops());
            Assert.True(File.Exists(Inizializzazione.UserDatabaseFilePath));

            Assert.Equal(new[] { "M1", "M2", "M3" }, DataLineeController.GetItemsByLineType((int)Linee.LineType.Metro).Select(l => l.name));
            var stops = DataPoiLineeController.GetPoisLinea(1).ToList();
            Assert.True(stops.Count > 2);
            Assert.Equal(stops.OrderBy(s => s.sort).Select(s => s.id), stops.Select(s => s.id));
            Assert.All(stops, s => Assert.NotNull(DataPoiController.GetPoiById(s.poi_id)));

            // a second start keeps the copied file
            DataLineeController.DeleteAllLinee();
            Start();
            // Lines deleted before the restart stay gone, so the file was not copied again.
            Assert.Empty(DataLineeController.GetLinees());
        }

        [Fact]
        public void LanguageChangeRecopiesTheNetworkUnlessATicketIsInUse()
        {
            Start();
            DataLineeController.DeleteAllLinee();
            // A ticket that expires an hour from now counts as in use.
            DataTicketController.InsertOrUpdateTicket(new Ticket { MobileTicketId = "T1", ExpirationTimeStamp = DateTime.Now.AddHours(1).ToString("s") });
            Device.Language = "en";
            Start();
            // The language changed, yet the deleted lines stay gone because the ticket blocks the
            // recopy.
            Assert.Empty(DataLineeController.GetLinees());

            DataTicketController.DeleteAll();
            Device.Language = "it";
            // The copy leaves nothing of a local database that had grown longer than the bundled one.
            File.AppendAllText(Inizializzazione.DatabaseFilePath, new string('x', 4096));
            Start();
            Assert.NotEmpty(DataLineeController.GetLinees());
            Assert.Equal(new FileInfo(Path.Combine(Device.AssetsDir, "ATMDB.db")).Length, new FileInfo(Inizializzazione.DatabaseFilePath).Length);
        }
    }
}
