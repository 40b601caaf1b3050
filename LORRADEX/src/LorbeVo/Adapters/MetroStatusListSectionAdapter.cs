using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Android.Views;
using LorbeVo.Fragments;
using Android.Content;
using Android.Icu.Lang;

namespace LorbeVo.Adapters
{
    /// <summary>
    /// Joins several child adapters into one list. Each section takes one header row followed by
    /// its child's rows.
    /// </summary>
    public class MetroStatusSectionedListAdapter : BaseAdapter<MetroStatusListSection>
    {
        const int TYPE_SECTION_HEADER = 0;

        Context m_context;
        List<MetroStatusListSection> m_sections;

        private LayoutInflater m_inflater;

        public MetroStatusSectionedListAdapter(Context context)
        {
            this.m_context = context;
            this.m_sections = new List<MetroStatusListSection>();
            this.m_inflater = LayoutInflater.From(m_context);
        }

        public List<MetroStatusListSection> Sections
        {
            get { return m_sections; }
            set { m_sections = value; }
        }

        public void AddSection(BaseAdapter adapter)
        {
            this.m_sections.Add(new MetroStatusListSection(adapter));
        }

        public void AddSection(BaseAdapter adapter, string caption)
        {
            this.m_sections.Add(new MetroStatusListSection(adapter, caption));
        }

        public void RemoveAllData()
        {
            if (m_sections != null)
            {
                m_sections.Clear();
            }
        }

        public override MetroStatusListSection this[int index]
        {
            get
            {
                return m_sections[index];
            }
        }

        public override int Count
        {
            get
            {
                int total = 0;

                //manipulate count for the section headers to headers.
                foreach (var adapter in this.m_sections)
                {
                    // Adds one row for each section's header. For example, sections with 2 and 3
                    // rows give 7.
                    total += adapter.Adapter.Count + 1;
                }

                return total;
            }
        }

        public override int ViewTypeCount
        {
            get
            {
                // View type 0 is kept for headers. Each child's types are shifted up past those of
                // the earlier sections.
                int total = 1; // Add an extra view type we'll be using for the captions

                foreach (var adapter in this.m_sections)
                {
                    total += adapter.Adapter.ViewTypeCount;
                }
                return total;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Header rows are not items, so the list must ask for each row whether it is enabled.
        /// </summary>
        public override bool AreAllItemsEnabled()
        {
            return false;
        }

        public override int GetItemViewType(int position)
        {
            int type = 1;
            foreach (var section in this.m_sections)
            {
                //if it is the first element in the section return the section type
                if (position == 0)
                    return TYPE_SECTION_HEADER;

                int size = section.Adapter.Count + 1;
                //we are iterating on this section , so retrieve its corresponding view type
                if (position < size)
                {
                    // For example, the first section's child type 0 maps to 1. The next section
                    // then starts at 1 plus the first section's ViewTypeCount.
                    return type + section.Adapter.GetItemViewType(position - 1);
                }

                //otherwise lets move pass this section, count is relative to this section, position is not
                position -= size; // remove the size of this group from the position
                type += section.Adapter.ViewTypeCount; // remove the view type count
            }
            // -1 is returned only for positions past the end of every section.
            return -1;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            foreach (MetroStatusListSection section in this.m_sections)
            {
                //if position is 0 return the section header
                if (position == 0)
                {
                    // A section with a header shows an image. Its drawable is looked up by the
                    // lower-cased header name, so the header must match a drawable resource name.
                    if (section.Header != null)
                    {
                        var view = m_inflater.Inflate(Resource.Layout.item_metro_line_status, parent, false);
                        // Making the header clickable stops its clicks from reaching the list's
                        // item click handler.
                        view.Clickable = true;

                        // GetIdentifier returns 0 when no drawable of that name exists.
                        view.FindViewById<ImageView>(Resource.Id.lineLogoImageView).SetImageResource(m_context.ApplicationContext.Resources.GetIdentifier(section.Header.ToLower(), "drawable", m_context.PackageName));
                        return view;
                    }
                    else
                    {
                        return m_inflater.Inflate(Resource.Layout.cell_metro_empty, parent, false);
                    }

                }

                int size = section.Adapter.Count + 1;

                //lets check if position is in this section
                if (position < size)
                {
                    // convertView came from this same view-type slot, so it matches the child's
                    // own types.
                    return section.Adapter.GetView(position - 1, convertView, parent);
                }

                position -= size; // remove the size of the group from position
            }
            return null;
        }

        /// <summary>
        /// Header rows and positions past the end give null.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            foreach (MetroStatusListSection section in this.m_sections)
            {

                //if position is 0 it is the section header
                if (position == 0)
                    return null;

                int size = section.Adapter.Count + 1;

                //lets check if position is in this section
                if (position < size)
                {
                    return section.Adapter.GetItem(position - 1);
                }

                position -= size; // remove the size of the group from position
            }
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// One child adapter plus an optional header caption. A null header shows the empty header
    /// cell.
    /// </summary>
    public class MetroStatusListSection
    {
        string m_header;
        BaseAdapter m_adapter;
        public MetroStatusListSection(BaseAdapter adapter)
        {
            this.m_adapter = adapter;
        }

        public MetroStatusListSection(BaseAdapter adapter, string header) : this(adapter)
        {
            this.m_header = header;
        }

        public string Header
        {
            get { return m_header; }
            set { this.m_header = value; }
        }

        public BaseAdapter Adapter
        {
            get { return m_adapter; }
            set { this.m_adapter = value; }
        }
    }
}
