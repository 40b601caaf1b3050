/*
 * Groups line adapters into captioned sections within one list, each section being a header row
 * followed by its child's rows. Every position-based override walks m_sections in order,
 * subtracting each section's size (the child's Count plus one) until the position lands on a
 * header or on a child item. A child item is then handed to the child with position minus one.
 * View type 0 is the header, and each section's child types follow in a block sized by its
 * ViewTypeCount. Ticks in the children are forwarded as OnFindLinesSelected.
 */
namespace LorbeVo.Adapters
{
    using System;
    using System.Collections.Generic;
    using Android.Content;
    using Android.Views;
    using Android.Widget;

    public class FindLinesSectionedListAdapter : BaseAdapter<FindLinesListSection>
    {
        protected const int TYPE_SECTION_HEADER = 0;

        protected Context m_context;
        protected List<FindLinesListSection> m_sections;
        protected LayoutInflater m_inflater;

        public event EventHandler OnFindLinesSelected;

        public FindLinesSectionedListAdapter(Context context)
        {
            m_context = context;
            m_sections = new List<FindLinesListSection>();
            m_inflater = LayoutInflater.From(m_context);
        }

        public List<FindLinesListSection> Sections
        {
            get { return m_sections; }
            set { m_sections = value; }
        }

        /// <summary>
        /// Adds the section without hooking its adapter's checkbox event.
        /// </summary>
        public void AddSection(FindLinesListSection section)
        {
            m_sections.Add(section);
        }

        /// <summary>
        /// The adapter must be a FindLinesItemsListAdapter. Any other type makes the cast throw
        /// InvalidCastException, and by then the section has already been added.
        /// </summary>
        public void AddSection(string caption, BaseAdapter adapter)
        {
            m_sections.Add(new FindLinesListSection(caption, adapter));

            ((FindLinesItemsListAdapter)adapter).OnSingleLineChecked += (sender, e) =>
            {
                // The subscriber is looked up when the tick happens, so handlers attached later
                // still receive it. Adding the same adapter twice forwards each tick twice.
                if (OnFindLinesSelected != null)
                {
                    OnFindLinesSelected(sender, e);
                }
            };
        }

        public override FindLinesListSection this[int index] => m_sections[index];

        /// <summary>
        /// Example: sections of 4 and 0 lines give 5 + 1 = 6 rows, because an empty section still
        /// has its header.
        /// </summary>
        public override int Count
        {
            get
            {
                int total = 0;

                foreach (FindLinesListSection section in m_sections)
                {
                    total += section.Adapter.Count + 1; // Add number of items in section and remember 1 for section header
                }

                return total;
            }
        }

        /// <summary>
        /// The header type plus each child's count. Two children with one type each give 3, so the
        /// valid types are 0 to 2.
        /// </summary>
        public override int ViewTypeCount
        {
            get
            {
                int total = 1; // Start with one for section headers

                foreach (FindLinesListSection section in m_sections)
                {
                    total += section.Adapter.ViewTypeCount;
                }

                return total;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override bool AreAllItemsEnabled()
        {
            return false;
        }

        /// <summary>
        /// Example with sections of 4 and 2 lines: position 5 is the second header (type 0).
        /// Position 6 is that section's first line and returns 1 + the first child's ViewTypeCount
        /// + the child's type. -1 means the position lies past every section.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            int typeOffset = TYPE_SECTION_HEADER + 1; // Start counting from header type

            foreach (FindLinesListSection section in m_sections)
            {
                if (position == 0) // First position in the list is a section header, so...
                {
                    return TYPE_SECTION_HEADER;
                }

                int size = section.Adapter.Count + 1;

                // Check if position inside this section
                if (position < size)
                {
                    return typeOffset + section.Adapter.GetItemViewType(position - 1);
                }

                // Otherwise jump into next section
                position -= size;
                typeOffset += section.Adapter.ViewTypeCount;
            }

            return -1;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            foreach (FindLinesListSection section in m_sections)
            {
                // Check if position inside this section
                if (position == 0)
                {
                    // A LinearLayout convertView is reused for the header; any other view is
                    // replaced with a new header row.
                    if (view == null || !(view is LinearLayout))
                    {
                        view = m_inflater.Inflate(Resource.Layout.rlfindlistitemforsection, parent, false);
                    }

                    view.Clickable = true;

                    TextView textview = view.FindViewById<TextView>(Resource.Id.title);

                    ImageView imageIcon1 = view.FindViewById<ImageView>(Resource.Id.imageViewIcon1);
                    ImageView imageIcon2 = view.FindViewById<ImageView>(Resource.Id.imageViewIcon2);
                    ImageView imageIcon3 = view.FindViewById<ImageView>(Resource.Id.imageViewIcon3);

                    textview.Text = section.Caption;

                    // Only these four captions set icons, and the match is case-sensitive. Any
                    // other caption keeps whatever icons and visibility the reused view already
                    // had.
                    switch (section.Caption)
                    {
                        case "Metro":
                            imageIcon1.SetImageResource(Resource.Drawable.img_metro);
                            imageIcon2.Visibility = ViewStates.Invisible;
                            imageIcon3.Visibility = ViewStates.Invisible;
                            break;
                        case "Urbane":
                            imageIcon1.SetImageResource(Resource.Drawable.img_bus);
                            imageIcon2.Visibility = ViewStates.Visible;
                            imageIcon3.Visibility = ViewStates.Visible;
                            break;
                        case "Interurbane":
                            imageIcon1.SetImageResource(Resource.Drawable.img_bus_explus);
                            imageIcon2.Visibility = ViewStates.Visible;
                            imageIcon3.Visibility = ViewStates.Visible;
                            break;
                        case "Radiobus":
                            imageIcon1.SetImageResource(Resource.Drawable.img_radiobus);
                            imageIcon2.Visibility = ViewStates.Invisible;
                            imageIcon3.Visibility = ViewStates.Invisible;
                            break;
                    }

                    return view;
                }

                int size = section.Adapter.Count + 1;

                if (position < size)
                {
                    // convertView is passed to the child unchanged, so the child may receive a
                    // header view and must decide whether to reuse it.
                    return section.Adapter.GetView(position - 1, convertView, parent);
                }

                // Otherwise jump into next section
                position -= size;
            }

            return null;
        }

        /// <summary>
        /// Headers and positions past the end return null.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            foreach (FindLinesListSection section in m_sections)
            {
                if (position == 0) // Section header
                {
                    return null;
                }

                int size = section.Adapter.Count + 1;

                if (position < size)
                {
                    return section.Adapter.GetItem(position - 1);
                }

                position -= size;
            }

            return null;
        }
    }
}
