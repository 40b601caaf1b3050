/*
 * Plain data shapes for banner records and a versioned banner list, filled from JSON with
 * Newtonsoft.Json. Banners exposes its version through the derived BannerVer property, which both
 * the JSON and the SQLite attributes leave out.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace LORRADEX.CoreShared
{
    public class BannerRecord {
        public int id;
        public string screen;
        public int sort;
        public string target;
        public string targetLabel;
        public bool webview;
        public string visible_until;
        public string img_smartphone;
        public string img_tablet;
        public int img_smartphone_h;
        public int img_smartphone_w;
        public int img_tablet_h;
        public int img_tablet_w;
    }

    public class BannerVer
    {
        public int ver;

    }
    public class Banners
    {
        public BannerVer status { get; set; }

        [JsonIgnore]
        [Ignore]
        public int BannerVer 
        {
            get {
                // A missing status object gives version 0, so callers can compare versions without
                // a null check; status {ver: 3} gives 3.
                if (status != null)
                    return status.ver;
                return 0;
            }
        }

        public List<BannerRecord> banners;
    }

}
