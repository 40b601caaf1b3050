/*
 * Merges several child adapters into one list, with a header row before each one, and maps every
 * flat position either to a section header or to an item in one child adapter. Count,
 * GetItemViewType, GetView and GetItem all walk m_sections in order. Each subtracts every
 * section's size (the child's Count plus one header) until the position falls inside a section.
 * View type 0 is for headers, followed by one block per section sized by that child's
 * ViewTypeCount. AddSection also forwards the children's OnRemoveFavourite, so a caller only needs
 * to subscribe here.
 */
namespace LorbeVo.Adapters
{
    using System;
    using System.Collections.Generic;
    using Android.Content;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;

    public class FavouritesSectionedListAdapter : BaseAdapter<FavouritesListSection>
    {
        private const int TYPE_SECTION_HEADER = 0;

        private Context m_context;
        private List<FavouritesListSection> m_sections;
        private LayoutInflater m_inflater;

        public event EventHandler OnRemoveFavourite;

        /// <summary>
        /// The Xamarin runtime uses this constructor to wrap an existing Java instance; m_sections
        /// and the other fields stay unset.
        /// </summary>
        public FavouritesSectionedListAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public FavouritesSectionedListAdapter(Context context)
        {
            m_context = context;
            m_sections = new List<FavouritesListSection>();
            m_inflater = LayoutInflater.From(m_context);
        }

        public List<FavouritesListSection> Sections
        {
            get { return m_sections; }
            set { m_sections = value; }
        }

        /// <summary>
        /// Adds the section without forwarding any OnRemoveFavourite events, unlike the two
        /// overloads below.
        /// </summary>
        public void AddSection(FavouritesListSection section)
        {
            m_sections.Add(section);
        }

        public void AddSection(string header, BaseAdapter adapter)
        {
            m_sections.Add(new FavouritesListSection(header, adapter));

            // Each forwarding lambda checks for subscribers when the event is raised, so
            // subscribing to this adapter after sections are added still works. Adding the same
            // child adapter twice forwards each of its events twice.
            if (adapter is FavouritesItemsFermataAdapter)
            {
                ((FavouritesItemsFermataAdapter)adapter).OnRemoveFavourite += (sender, e) =>
                {
                    if (OnRemoveFavourite != null)
                    {
                        OnRemoveFavourite(sender, e);
                    }
                };
            }

            if (adapter is FavouriteItemsAddressesAdapter)
            {
                ((FavouriteItemsAddressesAdapter)adapter).OnRemoveFavourite += (sender, e) =>
                {
                    if (OnRemoveFavourite != null)
                    {
                        OnRemoveFavourite(sender, e);
                    }
                };
            }

            if (adapter is FavouritesItemsPercorsoAdapter)
            {
                ((FavouritesItemsPercorsoAdapter)adapter).OnRemoveFavourite += (sender, e) =>
                {
                    if (OnRemoveFavourite != null)
                    {
                        OnRemoveFavourite(sender, e);
                    }
                };
            }
        }

        public void AddSection(BaseAdapter adapter)
        {
            m_sections.Add(new FavouritesListSection(adapter));

            if (adapter is FavouritesItemsFermataAdapter)
            {
                ((FavouritesItemsFermataAdapter)adapter).OnRemoveFavourite += (sender, e) =>
                {
                    if (OnRemoveFavourite != null)
                    {
                        OnRemoveFavourite(sender, e);
                    }
                };
            }

            if (adapter is FavouriteItemsAddressesAdapter)
            {
                ((FavouriteItemsAddressesAdapter)adapter).OnRemoveFavourite += (sender, e) =>
                {
                    if (OnRemoveFavourite != null)
                    {
                        OnRemoveFavourite(sender, e);
                    }
                };
            }

            if (adapter is FavouritesItemsPercorsoAdapter)
            {
                ((FavouritesItemsPercorsoAdapter)adapter).OnRemoveFavourite += (sender, e) =>
                {
                    if (OnRemoveFavourite != null)
                    {
                        OnRemoveFavourite(sender, e);
                    }
                };
            }
        }

        /// <summary>
        /// Always false, so the list never treats this adapter as empty, even when it has no
        /// sections.
        /// </summary>
        public override bool IsEmpty => false;

        public override FavouritesListSection this[int index] => m_sections[index];

        /// <summary>
        /// Example: sections with 2 and 3 items give 3 + 4 = 7 rows. A null Sections list counts as
        /// 0.
        /// </summary>
        public override int Count
        {
            get
            {
                int total = 0;

                if (m_sections != null)
                {
                    foreach (FavouritesListSection section in m_sections)
                    {
                        total += section.Adapter.Count + 1; // Add number of items in section and remember 1 for section header
                    }
                }

                return total;
            }
        }

        /// <summary>
        /// Example: two sections whose adapters each report one view type give 1 + 1 + 1 = 3 types,
        /// numbered 0 to 2.
        /// </summary>
        public override int ViewTypeCount
        {
            get
            {
                int total = 1; // Start with one for section headers

                foreach (FavouritesListSection section in m_sections)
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

        /// <summary>
        /// Returning false makes the list ask, position by position, whether a row is enabled
        /// instead of assuming that all rows are.
        /// </summary>
        public override bool AreAllItemsEnabled()
        {
            return false;
        }

        /// <summary>
        /// Example with sections of 2 and 3 items: position 4 skips the first section (size 3) and
        /// becomes 1 in the second. It then returns a typeOffset of 2 plus the child's type for its
        /// item 0. Positions past the last section return -1, which Android treats as a row type it
        /// does not recycle.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            int typeOffset = TYPE_SECTION_HEADER + 1; // Start counting from header type

            foreach (FavouritesListSection section in m_sections)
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

        /// <summary>
        /// Uses the same walk as GetItemViewType. Position 0 within a section draws its header, and
        /// positions 1 to Count draw child item position - 1.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            foreach (FavouritesListSection section in m_sections)
            {
                // Check if position inside this section  
                if (position == 0)
                {
                    // A convertView that is a LinearLayout is reused as the header; any other view
                    // is replaced by a newly inflated list_header.
                    if (view == null || !(view is LinearLayout))
                    {
                        view = m_inflater.Inflate(Resource.Layout.list_header, parent, false);
                    }

                    view.Clickable = true;
                    TextView textview = view.FindViewById<TextView>(Resource.Id.listHeader);

                    if (section.Header != null)
                    {
                        textview.Text = section.Header;
                        view.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        // Invisible rather than Gone, so a section without a header still keeps
                        // the space of its header row.
                        view.Visibility = ViewStates.Invisible;
                    }

                    return view;
                }

                int size = section.Adapter.Count + 1;

                if (position < size)
                {
                    // The original convertView is passed on, so the child adapter decides whether
                    // it can reuse it.
                    return section.Adapter.GetView(position - 1, convertView, parent);
                }

                // Otherwise jump into next section
                position -= size;
            }

            return null;
        }

        /// <summary>
        /// Header rows and positions past the end give null; item rows return whatever the child's
        /// GetItem returns.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            foreach (FavouritesListSection section in m_sections)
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

        /// <summary>
        /// Empties the sections without notifying observers, so the list redraws only after
        /// NotifyDataSetChanged is called or a new adapter is set.
        /// </summary>
        public void RemoveAllData()
        {
            if (m_sections != null)
            {
                m_sections.Clear();
            }
        }
    }
}
