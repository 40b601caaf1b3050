/*
 * Lists transit lines, optionally with a checkbox on each row, and writes each checkbox's state
 * back into the line's Selected flag. m_selectIsOn is fixed at construction and selects the layout
 * with or without a checkbox. Ticking a box raises OnSingleLineChecked, which
 * FindLinesSectionedListAdapter forwards as OnFindLinesSelected.
 */
namespace LorbeVo.Adapters
{
    using System;
    using System.Collections.Generic;
    using Android.App;
    using Android.Views;
    using Android.Widget;
    using LORRADEX.BL.Entity;
    using LorbeVo.Fragments;

    public class FindLinesItemsListAdapter : BaseAdapter<Linee>
    {
        private MainActivity m_context;
        private FindLinesFragment m_parent;
        private List<Linee> m_items;

        private bool m_selectIsOn;

        public event EventHandler OnSingleLineChecked;

        public FindLinesItemsListAdapter(FindLinesFragment parent, MainActivity context,  List<Linee> items, bool selectIsOn)
        {
            m_context = context;
            m_parent = parent;
            m_items = items;
            m_selectIsOn = selectIsOn;
        }

        public override Linee this[int index] => m_items[index];

        public override int Count => m_items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public List<Linee> GetListLines()
        {
            return m_items;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            Linee line = this[position];

            // Any LinearLayout convertView is reused as it is, so its layout is taken to match
            // this adapter's checkbox setting.
            if (view == null || !(view is LinearLayout))
            {
                if (m_selectIsOn)
                {
                    view = ((Activity)m_context).LayoutInflater.Inflate(Resource.Layout.rlfindlinessearcheditemwithcheckbox, parent, false);
                }
                else
                {
                    view = ((Activity)m_context).LayoutInflater.Inflate(Resource.Layout.rlfindlinessearcheditemnoheader, parent, false);
                }
            }

            TextView title = view.FindViewById<TextView>(Resource.Id.title);
            title.Text = line.descr;

            CheckBox cbStop = view.FindViewById<CheckBox>(Resource.Id.cbFav);

            // Null when the inflated layout has no cbFav view, in which case no click handling is
            // wired up.
            if (cbStop != null)
            {
                // The tag holds this adapter's own position. Inside a sectioned list that is
                // already the section-local index, so checkBox_Click can index m_items directly.
                cbStop.Tag = position;
                cbStop.Checked = line.Selected;
                // The handler is removed before it is added, so a recycled checkbox carries only
                // one copy and each click raises the event once.
                cbStop.Click -= checkBox_Click;
                cbStop.Click += checkBox_Click;
            }

            return view;
        }

        /// <summary>
        /// Unticking updates Selected but raises no event; only a tick is reported.
        /// </summary>
        private void checkBox_Click(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            m_items[(int)cb.Tag].Selected = cb.Checked;

            if (OnSingleLineChecked != null && cb.Checked)
            {
                OnSingleLineChecked(sender, e);
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            if (position < m_items.Count)
            {
                return new JavaObjectHandler(m_items[position]);
            }

            return null;
        }
    }
}
