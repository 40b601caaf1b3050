using System.Linq;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LORRADEX.Tests
{
    public class UserDataTests
    {
        public UserDataTests() => TestDevice.Fresh();

        [Fact]
        public void FavouriteAddressIsAddedListedRenamedAndRemoved()
        {
            DataFavouriteAddressesController.InsertFavouriteAddresses(new FavouriteAddresses { Descr = "Via Roma 1", Lat = 45.46, Lon = 9.19, Home = true });
            var saved = Assert.Single(DataFavouriteAddressesController.GetFavouriteAddresses());
            Assert.Single(DataFavouriteAddressesController.GetFavouriteAddressesInHome());

            saved.DescrUtente = "Casa";
            DataFavouriteAddressesController.UpdateFavouriteAddresses(saved);
            Assert.Equal("Casa", DataFavouriteAddressesController.GetByIDAddresses(saved.Id).DescrUtente);

            Assert.True(DataFavouriteAddressesController.DeleteFavouriteAddresses(saved.Id));
            Assert.Empty(DataFavouriteAddressesController.GetFavouriteAddresses());
        }

        [Fact]
        public void FavouriteStopIsFoundByStopAndLine()
        {
            DataFavouriteStopsController.InsertFavouriteStops(new FavouriteStops("10101", 1, 10, false));
            Assert.True(DataFavouriteStopsController.IsFavouriteStop(10101, 1));
            Assert.False(DataFavouriteStopsController.IsFavouriteStop(10101, 2));
            Assert.True(DataFavouriteStopsController.DeleteFavouriteStopsByPoiId(10101));
            Assert.Empty(DataFavouriteStopsController.GetFavouriteStops());
        }

        [Fact]
        public void RecentPlaceIsAddedFoundAndRemoved()
        {
            DataRecentiController.InsertRecenti(new Recenti { descr = "Piazza Centrale", idPoi = 101 });
            var recent = DataRecentiController.GetRecentiByDescr("piazza centrale");
            Assert.NotNull(recent);
            Assert.True(DataRecentiController.DeleteRecenti(recent.id));
            Assert.Empty(DataRecentiController.GetRecentis());
        }

        [Fact]
        public void RecentJourneyIsUpdatedNotDuplicated()
        {
            var trip = new RecentiPercorso { descStart = "A", descEnd = "B", option = "0", transportMean = "0" };
            DataRecentiPercorsoController.InsertOrUpdateRecentiPercorso(trip);
            DataRecentiPercorsoController.InsertOrUpdateRecentiPercorso(new RecentiPercorso { descStart = "A", descEnd = "B", option = "0", transportMean = "0" });
            Assert.Single(DataRecentiPercorsoController.GetRecentiPercorsos());
        }
    }
}
