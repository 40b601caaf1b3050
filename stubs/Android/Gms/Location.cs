// Stand-in for Android.Gms.Location and Android.Gms.Common (Play Services bindings): location comes from the device setting.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Android.Gms.Location
{
    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityBalancedPowerAccuracy = 102;
        public int Priority { get; private set; }
        public static LocationRequest Create() => new LocationRequest();
        public LocationRequest SetPriority(int p) { Priority = p; return this; }
    }

    public class LocationResult : Java.Lang.Object
    {
        public IList<Android.Locations.Location> Locations { get; init; }
    }

    public class LocationCallbackResultEventArgs : EventArgs
    {
        public LocationCallbackResultEventArgs(LocationResult result) { Result = result; }
        public LocationResult Result { get; }
    }

    public class LocationCallback : Java.Lang.Object
    {
        public event EventHandler<LocationCallbackResultEventArgs> LocationResult;
        public virtual void OnLocationResult(LocationResult result) => LocationResult?.Invoke(this, new LocationCallbackResultEventArgs(result));
    }

    /// <summary>Delivers the device's location (Device.Latitude/Longitude) to the registered callbacks, now and on each change.</summary>
    public class FusedLocationProviderClient : Java.Lang.Object
    {
        /// <summary>
        /// The request's priority and the looper are ignored: the callback gets the device's
        /// current place right away and again on each Device.SetLocation, not at the request's
        /// intervals.
        /// </summary>
        public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Android.OS.Looper looper)
        {
            Device.LocationCallbacks.Add(callback);
            Device.Post(() => callback.OnLocationResult(new LocationResult { Locations = new[] { Device.CurrentLocation() } }));
            return Task.CompletedTask;
        }
        public Task RemoveLocationUpdatesAsync(LocationCallback callback) { Device.LocationCallbacks.Remove(callback); return Task.CompletedTask; }
    }

    public static class LocationServices
    {
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) => new FusedLocationProviderClient();
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    /// <summary>Play Services answer available.</summary>
    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        /// <summary>
        /// Play Services always counts as available here, while the real call reports the device's
        /// actual state, such as missing or outdated services.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        public bool IsUserResolvableError(int code) => code != ConnectionResult.Success;
        public string GetErrorString(int code) => code == 0 ? "SUCCESS" : "SERVICE_MISSING";
    }
}

namespace Android.App
{
    public static partial class Device
    {
        public static readonly List<Android.Gms.Location.LocationCallback> LocationCallbacks = new();
        public static Android.Locations.Location CurrentLocation() => new("fused") { Latitude = Latitude, Longitude = Longitude };

        /// <summary>Moves the phone: the new place goes to every location callback on the main thread.</summary>
        public static void SetLocation(double latitude, double longitude)
        {
            Latitude = latitude; Longitude = longitude;
            foreach (var c in LocationCallbacks.ToArray())
                Post(() => c.OnLocationResult(new Android.Gms.Location.LocationResult { Locations = new[] { CurrentLocation() } }));
        }
    }
}
