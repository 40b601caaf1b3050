/*
 * Tracks the device position and turns coordinates into a street label. InitLocation checks Play
 * services and fine-location permission, then starts fused updates with a single lazily created
 * callback that stores each reported fix in _UserLocation. StopUpdatingLocation removes that same
 * callback, so it only works after InitLocation has set LocationProvider. UserLocation reads the
 * stored fix or a fixed default. GetReverseLocationAsync uses the platform geocoder and does not
 * touch the tracked state.
 */
using System;
using Android.Gms.Location;
using Android.Gms.Maps.Model;
using Android.Gms.Common;
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;
using Xamarin.Essentials;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;

namespace LORRADEX.CoreShared.Utils
{
    public static class LocationManager
    {
        static internal LatLng _UserLocation;
        public static LatLng UserLocation
        {
            get
            {
                // A stored fix with zero latitude or zero longitude counts as missing, as does
                // having no fix yet; either case returns a fresh default LatLng.
                if (_UserLocation != null && _UserLocation.Latitude != 0 && _UserLocation.Longitude != 0)
                    return _UserLocation;

                return GetDefaultLatLng();
            }
        }

        public static LatLng GetDefaultLatLng()
        {
            return new LatLng(45.464228, 9.190017);
        }
        public static FusedLocationProviderClient LocationProvider;
        public static LocationRequest locationRequest = LocationRequest.Create().SetPriority(LocationRequest.PriorityBalancedPowerAccuracy);
        
        static internal LocationCallback _locationCallback;

        #region Metodi pubblici per start stop aggiornamento
        /// <summary>
        /// The callback is created once and reused, so removing updates targets the callback that
        /// was registered. The handler is attached after the field is set, so the nested call
        /// returns the new instance and the handler is added only once.
        /// </summary>
        public static LocationCallback GetlocationCallback()
        {
            if (_locationCallback == null) {
                _locationCallback = new LocationCallback();
                GetlocationCallback().LocationResult += LocationManagerLocationsUpdated;
            }
            return _locationCallback;
        }

        public static void InitLocation(Activity context)
        {
            Console.WriteLine("LocationManager - InitLocation");
            try
            {
                if (LocationAuthorized(context)!=false)
                {
                    LocationProvider = LocationServices.GetFusedLocationProviderClient(context);
                    LocationProvider.RequestLocationUpdatesAsync(locationRequest,GetlocationCallback(), null);
                }
                else
                {
                    Console.WriteLine("Location services not enabled, please enable this in your Settings");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("LocationManager - InitLocation Exception: ", ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns true only when Play services are available and fine location is granted; a
        /// user-resolvable services error is logged, and every failure path returns false.
        /// </summary>
        static internal bool LocationAuthorized(Activity context)
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(context);

            if (resultCode== ConnectionResult.Success)
            {

                return ContextCompat.CheckSelfPermission(context, Android.Manifest.Permission.AccessFineLocation) == Permission.Granted;
            }
            else if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
            {
                var errorString = GoogleApiAvailability.Instance.GetErrorString(resultCode);
                Console.WriteLine(context.Class.Name, "There is a problem with Google Play Services on this device: {0} - {1}", resultCode, errorString);                    
            }

            return false;
        }

        static internal void LocationManagerLocationsUpdated(object sender, LocationCallbackResultEventArgs e)
        {
            // A batch may hold several fixes; each overwrites the previous one, so the last in the
            // list wins.
            foreach (Android.Locations.Location location in e.Result.Locations)
            {
                _UserLocation = new LatLng(location.Latitude, location.Longitude);
            }
            Console.WriteLine("LocationManager - LocationManagerLocationsUpdated: {0}",UserLocation );
        }

        public static void StopUpdatingLocation()
        {
            Console.WriteLine("LocationManager - StopUpdatingLocation");
            try
            {
                // If InitLocation never set LocationProvider, this throws and the catch only logs
                // it.
                LocationProvider.RemoveLocationUpdatesAsync(GetlocationCallback());
            }
            catch (Exception ex)
            {
                Console.WriteLine("LocationManager - StopUpdatingLocation Exception: ", ex.StackTrace);
            }
        }

        public static async Task<string> GetReverseLocationAsync(double latitude, double longitude, CancellationToken cancellationToken = default)
        {
            string addressName = null;
            try
            {
                // Cancellation is checked only after the geocoder returns; a cancelled call still
                // waits for it and then yields null.
                var placemarks = await Geocoding.GetPlacemarksAsync(latitude, longitude);
                // If the cancellation token has requested a cancel, then return null
                if (cancellationToken.IsCancellationRequested)
                    return null;

                var placemark = placemarks?.FirstOrDefault();
                if (placemark != null)
                {
                   // Builds "street, number locality": Thoroughfare Main St, SubThoroughfare 5 and
                   // Locality Torino give "Main St, 5 Torino". A Locality of Milano is left out,
                   // and when nothing was appended FeatureName is used instead.
                   string add = string.Empty;
                    if (placemark.Thoroughfare != null )
                    {                        
                        add += placemark.Thoroughfare;
                    }
                    if (placemark.SubThoroughfare != null)
                    {
                        add += ", " + placemark.SubThoroughfare;
                    }
                    if (placemark.Locality != null && !placemark.Locality.Equals("Milano"))
                    {
                        add += " " + placemark.Locality;
                    }
                    addressName = add.Equals("")?placemark.FeatureName:add;
                }
            }
            catch (Exception ex)
            {
                // Any geocoder failure is logged and the method returns null, the same as when
                // there is no placemark.
                Console.WriteLine(ex.Message);
            }

            return addressName;
        }

        #endregion

    }
}
