/*
 * Pairs a caption with the adapter that fills that section. FindLinesSectionedListAdapter shows
 * the caption in the header row and picks the header icons by matching it exactly.
 */
namespace LorbeVo.Adapters
{
    using Android.Widget;

    public class FindLinesListSection
    {
        protected string m_caption;
        protected BaseAdapter m_adapter;

        public FindLinesListSection(string caption, BaseAdapter adapter)
        {
            m_caption = caption;
            m_adapter = adapter;
        }

        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; }
        }

        public BaseAdapter Adapter
        {
            get { return m_adapter; }
            set { m_adapter = value; }
        }
    }
}
