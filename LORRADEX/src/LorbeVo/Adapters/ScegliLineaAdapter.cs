/*
 * Shows each LinesResultData as a one-line row in the platform's SimpleListItem1 layout, with
 * Descr as the text. Rows recycle convertView, and a row's id is its position.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using LORRADEX.CoreShared;

namespace LorbeVo.Adapters
{
    public class ScegliLineaAdapter : BaseAdapter<LinesResultData>
    {
        protected Activity context;
        /// <summary>
        /// The caller's list, kept by reference.
        /// </summary>
        protected List<LinesResultData> linesResultDatas;

        public ScegliLineaAdapter(Activity context, List<LinesResultData> linesResultDatas) : base()
        {
            this.context = context;
            this.linesResultDatas = linesResultDatas;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override LinesResultData this[int position]
        {
            get { return linesResultDatas[position]; }
        }

        public override int Count
        {
            get { return linesResultDatas.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            // A recycled convertView is reused as it is; only its single text field is replaced.
            if (view == null) 
            {
                view = context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null);
            }

            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = linesResultDatas[position].Descr;

            return view;
        }
    }
}
