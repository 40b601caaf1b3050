/*
 * Pairs a section header with the adapter that fills that section; FavouritesSectionedListAdapter
 * stores these pairs.
 */
namespace LorbeVo.Adapters
{
    using Android.Widget;

    public class FavouritesListSection
    {
        private string m_header;
        private BaseAdapter m_adapter;

        public FavouritesListSection(string header, BaseAdapter adapter)
        {
            m_header = header;
            m_adapter = adapter;
        }

        /// <summary>
        /// Leaves the header null. The sectioned adapter still gives the section a header row but
        /// makes that row invisible.
        /// </summary>
        public FavouritesListSection(BaseAdapter adapter)
        {
            m_adapter = adapter;
        }

        public string Header
        {
            get { return m_header; }
            set { m_header = value; }
        }

        public BaseAdapter Adapter
        {
            get { return m_adapter; }
            set { m_adapter = value; }
        }
    }
}
