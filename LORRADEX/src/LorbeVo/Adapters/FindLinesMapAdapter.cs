/*
 * Lists lines for a map view; each row shows the line's descr and an icon looked up by drawable
 * resource name. GetImageId builds the icon name by finding the line id in the colour list passed
 * to the constructor.
 */
namespace LorbeVo.Adapters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.App;
    using Android.Views;
    using Android.Widget;
    using LORRADEX.BL.Entity;
    using LORRADEX.CoreShared;

    public class FindLinesMapAdapter : BaseAdapter<Linee>
    {
        protected List<Linee> m_items;
        protected List<Color> m_linesColor;
        protected Activity m_context;

        public FindLinesMapAdapter(Activity context, List<Linee> items, List<Color> linesColor)
        {
            m_context = context;
            m_items = items;
            m_linesColor = linesColor;
        }

        /// <summary>
        /// Returns the position itself, converted to a Java object, rather than the line.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override Linee this[int position] => m_items[position];

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count => m_items.Count;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new row is inflated on every call with no parent, so convertView is not reused.
            View row = m_context.LayoutInflater.Inflate(Resource.Layout.rlmaplinesclick, null);

            Linee line = m_items[position];

            TextView labelLineName = row.FindViewById<TextView>(Resource.Id.title);
            labelLineName.Text = line.descr;

            ImageView imageView1 = row.FindViewById<ImageView>(Resource.Id.imgLines);
            // GetIdentifier turns the name into a drawable id within this package; Android returns
            // 0 when no drawable has that name.
            imageView1.SetImageResource(((Activity)m_context).ApplicationContext.Resources.GetIdentifier(GetImageId(line.name, line.id), "drawable", ((Activity)m_context).PackageName));

            return row;
        }

        /// <summary>
        /// A matching entry gives "icon" plus its icon string without the last four characters, so
        /// "abcdefgh" gives "iconabcd". No match gives "bus". A duplicate id, a null icon or an
        /// icon shorter than four characters throws, and the method then returns the fixed name
        /// below.
        /// </summary>
        protected string GetImageId(string name, int id)
        {
            try
            {
                Color myResult = m_linesColor.SingleOrDefault(x => x.id == id);
                return myResult != null ? "icon" + myResult.icon.Substring(0, myResult.icon.Length - 4) : "bus";
            }
            catch (Exception)
            {
                return "icon63_14_225";
            }
        }
    }
}
