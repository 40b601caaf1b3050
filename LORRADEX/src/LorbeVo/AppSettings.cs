using LORRADEX.Core.BusinessLayer.Service;

namespace LorbeVo
{
    public static class AppSettings
    {
        /// <summary>
        /// The web service's address, to which image paths are joined.
        /// </summary>
        public static string ServerUrl => new ServiceRequest().Url;
    }
}
