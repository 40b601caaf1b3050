/*
 * Tests the favourite stop controller without the UI, on a new data folder that the constructor
 * makes before each test. The assembly attribute runs all the test classes one at a time, so no
 * two tests use the device state or the web service at once.
 */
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
        public void FavouriteStopIsFoundByStopAndLine()
        {
            DataFavouriteStopsController.InsertFavouriteStops(new FavouriteStops("10101", 1, 10, false));
            Assert.True(DataFavouriteStopsController.IsFavouriteStop(10101, 1));
            // A favourite is matched on stop and line together, so the same stop with another line
            // is not found.
            Assert.False(DataFavouriteStopsController.IsFavouriteStop(10101, 2));
            // Deleting by stop id reports success and leaves the list empty.
            Assert.True(DataFavouriteStopsController.DeleteFavouriteStopsByPoiId(10101));
            Assert.Empty(DataFavouriteStopsController.GetFavouriteStops());
        }
    }
}
