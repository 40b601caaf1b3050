using Android.Content;

namespace LorbeVo.Adapters
{
    /// <summary>
    /// Icon of a POI type: the drawable named "icon" + type id (icon10, icon11, ...), 0 if the app
    /// has none.
    /// </summary>
    public class PoiTypeIcons
    {
        private readonly Context m_context;

        public PoiTypeIcons(Context context)
        {
            m_context = context;
        }

        public int GetResId(int poiType)
        {
            return m_context.Resources.GetIdentifier("icon" + poiType, "drawable", m_context.PackageName);
        }
    }
}
