/*
 * Shows one row per Impostazioni entry with a title and a switch, where the switch reflects a
 * preference stored as "1" or "0" under the entry's tag. Toggling the switch saves the new value
 * and registers push notifications again.
 */
using System.Collections.Generic;
using LORRADEX.CoreShared;
using LORRADEX.CoreShared.Utils;
using Android.App;
using Android.Views;
using Android.Widget;

namespace LorbeVo
{
    public class SetupAdapter : BaseAdapter<Impostazioni>
    {
        private Activity m_context;
        private List<Impostazioni> m_items;

        public SetupAdapter(Activity m_context, List<Impostazioni> m_items)
        {
            this.m_context = m_context;
            this.m_items = m_items;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Impostazioni this[int position] { get { return m_items[position]; } }

        public override int Count
        {
            get
            {
                return m_items.Count;
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new row is inflated on every call, so the handler below is always attached to a
            // new switch.
            View view = m_context.LayoutInflater.Inflate(Resource.Layout.setup_row, null);
            view.FindViewById<TextView>(Resource.Id.txtSetup).Text = m_items[position].title;

            var switchPush = view.FindViewById<AndroidX.AppCompat.Widget.SwitchCompat>(Resource.Id.switchPush);
            // With no connection the switch is disabled, because the change could not be
            // registered.
            switchPush.Enabled = SharedUtility.IsConnectionAvailable();
            switchPush.Checked = AppPreferences.GetPreference(m_items[position].tag, "0") == "1";
            switchPush.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e) {
                AppPreferences.SetPreference(m_items[position].tag, switchPush.Checked ? "1" : "0");
                PushNotificationsManager.Register(m_context);
            };
            return view;
        }
    }
}
