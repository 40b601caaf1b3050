// Stand-in for Android.Resource and Android.Manifest (Mono.Android): the platform ids and permissions the app names.
namespace Android
{
    public partial class Resource
    {
        public partial class Id
        {
            /// <summary>
            /// Platform resource ids and manifest permission names are kept as plain constants for
            /// the app to use and compare with.
            /// </summary>
            public const int Message = 16908299, Home = 16908332, Text1 = 16908308, Text2 = 16908309, Content = 16908290, List = 16908298, Empty = 16908292;
        }
        public partial class Layout
        {
            public const int SimpleListItem1 = 17367043, SimpleListItem2 = 17367044, SimpleSpinnerItem = 17367048, SimpleSpinnerDropDownItem = 17367049;
        }
        public partial class Color
        {
            public const int Black = 17170444, White = 17170443, DarkerGray = 17170432, HoloRedDark = 17170455, Transparent = 17170445;
        }
        public partial class Attribute
        {
            public const int AlertDialogIcon = 16843605;
        }
    }

    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION",
                AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION", Camera = "android.permission.CAMERA",
                AccessLocationExtraCommands = "android.permission.ACCESS_LOCATION_EXTRA_COMMANDS", AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE",
                AccessWifiState = "android.permission.ACCESS_WIFI_STATE", BindInputMethod = "android.permission.BIND_INPUT_METHOD",
                ControlLocationUpdates = "android.permission.CONTROL_LOCATION_UPDATES", ExpandStatusBar = "android.permission.EXPAND_STATUS_BAR",
                InstallLocationProvider = "android.permission.INSTALL_LOCATION_PROVIDER", Internet = "android.permission.INTERNET",
                ReceiveBootCompleted = "android.permission.RECEIVE_BOOT_COMPLETED", WakeLock = "android.permission.WAKE_LOCK",
                WriteGservices = "android.permission.WRITE_GSERVICES";
        }
    }
}
