using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using LORRADEX.CoreShared;
using Newtonsoft.Json;

namespace LorbeVo
{
    /// <summary>
    /// The advertising banner of a screen, taken from banners.json as the home banners are: the
    /// first one for that screen that is still visible and has an image for this kind of device.
    /// </summary>
    public class BannerClass
    {
        /// <summary>
        /// Suggested height in pixels: the given width at the image's aspect ratio.
        /// </summary>
        public int suggest;

        private readonly Activity m_context;
        private readonly ImageView m_image;
        private readonly BannerRecord m_banner;
        private readonly string m_imageUrl;

        public BannerClass(Activity context, string screen, ImageView image, int width)
        {
            m_context = context;
            m_image = image;
            try
            {
                if (File.Exists(Inizializzazione.BannersJsonFilePath))
                {
                    var banners = JsonConvert.DeserializeObject<Banners>(File.ReadAllText(Inizializzazione.BannersJsonFilePath));
                    bool tablet = LORRADEX.CoreShared.Utils.ViewUtility.IsTabletDevice;
                    m_banner = banners?.banners?.FirstOrDefault(b => b.screen == screen
                        && DateTimeOffset.Parse(b.visible_until, CultureInfo.InvariantCulture) > DateTime.UtcNow
                        && !string.IsNullOrEmpty(tablet ? b.img_tablet : b.img_smartphone));
                    if (m_banner != null)
                    {
                        m_imageUrl = AppSettings.ServerUrl + (tablet ? m_banner.img_tablet : m_banner.img_smartphone);
                        int w = tablet ? m_banner.img_tablet_w : m_banner.img_smartphone_w;
                        int h = tablet ? m_banner.img_tablet_h : m_banner.img_smartphone_h;
                        suggest = w > 0 ? width * h / w : 0;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("BannerClass " + e.Message);
            }
        }

        /// <summary>
        /// Loads the banner into the image and makes it open the banner's target; null when the
        /// screen has no banner.
        /// </summary>
        public View GetViewForADV()
        {
            if (m_banner == null || m_image == null)
                return null;

            ImageService.Instance.LoadUrl(m_imageUrl).Into(m_image);
            if (m_banner.target != null)
            {
                m_image.Click += async (sender, e) =>
                {
                    var intent = await Utility.BannerUrlManagerAsync(m_context, m_banner.id, m_banner.target, m_banner.webview, m_banner.targetLabel, CancellationToken.None);
                    if (intent != null)
                        m_context.StartActivity(intent);
                };
            }
            return m_image;
        }
    }
}
