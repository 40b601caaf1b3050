/*
 * Feeds the steps of one Journey to an Android list, turning each Action in Journey.Actions into a
 * row whose layout, icons and extra texts depend on its Type string. GetView picks a layout for
 * each type. It reuses a recycled cell only when that cell carries a holder tagged under the same
 * layout id, and otherwise inflates a fresh cell and caches its child views in a ViewHolder. Most
 * step rows alternate a shaded and a white background by position. After the type-specific work,
 * one shared step writes the action's ActionF text into the description view, except for separator
 * and footer rows, which have no text.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;
using AndroidX.Core.Content;
using System;
using static Android.Provider.CalendarContract.Colors;
using Action = LORRADEX.CoreShared.Action;

namespace LorbeVo.Adapters
{
    /// <summary>
    /// Rows are read straight from Journey.Actions and the adapter keeps no list of its own, so
    /// Count and the indexer reflect whatever that list holds at the moment they are called.
    /// </summary>
    public class ListActionsAdapter : Android.Widget.BaseAdapter<Action>
    {
        /// <summary>
        /// Activity used for its LayoutInflater and as the context for ContextCompat.GetColor when
        /// shading rows.
        /// </summary>
        private Android.App.Activity Context;
        private RequestPercorso RequestPercorso;
        /// <summary>
        /// Source of every row: Actions supplies the steps, and TicketInfo drives the BUY_TICKET
        /// row.
        /// </summary>
        private Journey Journey;

        #region Calls
        /// <summary>
        /// Only stores the references it is given; nothing is read from them until the list asks
        /// for rows.
        /// </summary>
        public ListActionsAdapter(Android.App.Activity Context, Journey Journey, RequestPercorso RequestPercorso)
        {
            this.Context = Context;
            this.Journey = Journey;
            this.RequestPercorso = RequestPercorso;
        }

        /// <summary>
        /// Row ids are the positions themselves, so an id names a slot rather than a particular
        /// Action; inserting a step shifts the ids of all later rows.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override Action this[int position]
        {
            get { return Journey.Actions[position]; }
        }

        public override int Count
        {
            get { return Journey.Actions.Count; }
        }
        #endregion

        #region Adapater View

        /// <summary>
        /// A field rather than a local: each case of GetView assigns it, and the description step
        /// after the switch reads it, so it holds whatever the switch chose for the row currently
        /// being built and is overwritten on every call.
        /// </summary>
        private ViewHolder Holder;

        /// <summary>
        /// convertView is the cell Android offers for reuse, and it may have been built for a
        /// different Type. Each case asks it for a holder stored under its own layout id via
        /// GetTag; a cell inflated from another layout has nothing under that key, so the null
        /// result triggers a fresh inflate. Example: a recycled GO_TO_STOP cell offered to a WALK
        /// row returns null for the cell_only_image_and_text_with_back_line key, so WALK inflates
        /// its own layout.
        /// </summary>
        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            Android.Views.View view = convertView;

            Action action = Journey.Actions[position];

            // Type is a plain string compared case-sensitively; any value outside the listed
            // cases, including the same word in different casing, falls to default.
            switch (action.Type)
            {
                //START TO BEGIN JOURNEY
                case "START":
                    {
                        // Reuse check: because the tag key is the layout id, only a cell built
                        // from this very layout yields a holder.
                        Holder = view != null ? (ViewHolder)view.GetTag(Resource.Layout.cell_only_image_and_text_with_back_line) : null;
                        if (Holder == null)
                        {
                            // parent supplies the layout params, while false keeps the inflater
                            // from attaching the cell, since the list adds it itself.
                            view = Context.LayoutInflater.Inflate(Resource.Layout.cell_only_image_and_text_with_back_line, parent, false);
                            Holder = new ViewHolder();
                            Holder.viewTopLine = view.FindViewById<Android.Views.View>(Resource.Id.viewTopLine);
                            Holder.imageView1 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.actionImageView);
                            Holder.imageView2 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.imageView2);
                            Holder.textDescription = view.FindViewById<Android.Widget.TextView>(Resource.Id.mainTextView);
                            // Tagging under the layout id lets later calls for any case that uses
                            // this layout find the cached views.
                            view.SetTag(Resource.Layout.cell_only_image_and_text_with_back_line, Holder);
                        }

                        // START shows no action icon; Invisible keeps the icon's space, so the
                        // text sits at the same offset as in WALK rows, which show one.
                        Holder.imageView1.Visibility = Android.Views.ViewStates.Invisible;
                        // The flag drawable marks the start of the journey; END uses the same one.
                        Holder.imageView2.SetImageResource(Resource.Drawable.routes_path_equalizer_flag_blue_labels);
                        // Even positions get the shaded colour and odd ones get white: position 4
                        // gives 4 % 2 == 0 and is shaded, while position 5 is white. Both branches
                        // set a colour, so a recycled cell never keeps the shade of the row it
                        // last showed.
                        if (position % 2 == 0)
                        {
                            // ContextCompat.GetColor resolves the colour resource to an ARGB int,
                            // which is wrapped in a Color for SetBackgroundColor.
                            Holder.textDescription.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.lorradex_ombretto_0)));
                        }
                        else
                        {
                            Holder.textDescription.SetBackgroundColor(Android.Graphics.Color.White);
                        }
                    }
                    break;
                //WALK
                case "WALK":
                    {
                        Holder = view != null ? (ViewHolder)view.GetTag(Resource.Layout.cell_only_image_and_text_with_back_line) : null;
                        if (Holder == null)
                        {
                            view = Context.LayoutInflater.Inflate(Resource.Layout.cell_only_image_and_text_with_back_line, parent, false);
                            Holder = new ViewHolder();
                            Holder.imageView1 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.actionImageView);
                            Holder.imageView2 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.imageView2);
                            Holder.textDescription = view.FindViewById<Android.Widget.TextView>(Resource.Id.mainTextView);
                            view.SetTag(Resource.Layout.cell_only_image_and_text_with_back_line, Holder);
                        }

                        // WALK sets the icon and makes it Visible explicitly, because a recycled
                        // cell of the same layout may come from a START, GET_OFF_AT, END or
                        // default row that hid it.
                        Holder.imageView1.SetImageResource(Resource.Drawable.more_path_walk_blue);
                        Holder.imageView1.Visibility = Android.Views.ViewStates.Visible;
                        // Apart from these two images and the icon's visibility, WALK is drawn
                        // exactly like START.
                        Holder.imageView2.SetImageResource(Resource.Drawable.more_path_line_blue);
                        if (position % 2 == 0)
                        {
                            Holder.textDescription.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.lorradex_ombretto_0)));
                        }
                        else
                        {
                            Holder.textDescription.SetBackgroundColor(Android.Graphics.Color.White);
                        }
                    }
                    break;
                //GO TO STOP
                case "GO_TO_STOP":
                    {
                        // GO_TO_STOP has its own layout, with real-time and frequency texts and a
                        // third image for the alert.
                        Holder = view != null ? (ViewHolder)view.GetTag(Resource.Layout.cell_action_go_to_stop) : null;
                        if (Holder == null)
                        {
                            view = Context.LayoutInflater.Inflate(Resource.Layout.cell_action_go_to_stop, parent, false);
                            Holder = new ViewHolder();
                            Holder.imageView2 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.imageView2);
                            Holder.imageView3 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.imageView3);
                            Holder.textDescription = view.FindViewById<Android.Widget.TextView>(Resource.Id.mainTextView);
                            Holder.textRealTime = view.FindViewById<Android.Widget.TextView>(Resource.Id.realTimetextView);
                            Holder.textFreq = view.FindViewById<Android.Widget.TextView>(Resource.Id.textFreq);
                            view.SetTag(Resource.Layout.cell_action_go_to_stop, Holder);
                        }

                        Holder.imageView2.SetImageResource(Resource.Drawable.path_btn_with_stop);
                        // Alert is nullable, and the alert image is shown only when it has a value
                        // and that value is true; null and false skip this block.
                        if (action.Alert.HasValue)
                        {
                            if ((bool)action.Alert)
                            {
                                Holder.imageView3.Visibility = Android.Views.ViewStates.Visible;
                                Holder.imageView3.SetImageResource(Resource.Drawable.path_btn_alert);
                            }
                        }

                        // The right-hand container is looked up on every call rather than kept in
                        // the holder. It receives the same row colour as the text and the alert
                        // image, so the whole row shades evenly.
                        var layout = view.FindViewById<Android.Widget.LinearLayout>(Resource.Id.right_array_container);
                        Holder.textFreq.Text = action.Frequency;
                        Holder.textRealTime.Text = action.RealTime;
                        // Null or empty real-time and frequency texts become Gone, so they take no
                        // space, and the visibility is reset on every call for recycled cells.
                        // Example: RealTime null with Frequency "10 min" hides the real-time view
                        // and shows the frequency.
                        Holder.textRealTime.Visibility = String.IsNullOrEmpty(action.RealTime) ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
                        Holder.textFreq.Visibility = String.IsNullOrEmpty(action.Frequency) ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
                        // Here the alternating shade is applied to three views (text, right
                        // container, alert image), not just the text.
                        if (position % 2 == 0)
                        {
                            Holder.textDescription.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.lorradex_ombretto_0)));
                            layout.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.lorradex_ombretto_0)));
                            Holder.imageView3.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.lorradex_ombretto_0)));
                        }
                        else
                        {
                            Holder.textDescription.SetBackgroundColor(Android.Graphics.Color.White);
                            layout.SetBackgroundColor(Android.Graphics.Color.White);
                            Holder.imageView3.SetBackgroundColor(Android.Graphics.Color.White);
                        }
                    }
                    break;
                //TAKE METRO/BUS/TRAM/TRAIN
                case "TAKE_MEAN":
                    {
                        // TAKE_MEAN has its own layout, with a secondary text for the line id.
                        Holder = view != null ? (ViewHolder)view.GetTag(Resource.Layout.cell_action_bus) : null;
                        if (Holder == null)
                        {
                            view = Context.LayoutInflater.Inflate(Resource.Layout.cell_action_bus, parent, false);
                            Holder = new ViewHolder();
                            Holder.imageView1 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.actionImageView);
                            Holder.imageView2 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.imageView2);
                            Holder.textDescription = view.FindViewById<Android.Widget.TextView>(Resource.Id.mainTextView);
                            Holder.textBusNumber = view.FindViewById<Android.Widget.TextView>(Resource.Id.secondaryTextView);
                            view.SetTag(Resource.Layout.cell_action_bus, Holder);
                        }

                        // The line type is lower-cased and searched in a fixed order: metro, tram,
                        // train, then the bus icon for anything else. The order matters for names
                        // that hold more than one of these words: "Tram-Train" contains "tram", so
                        // it gets the tram icon.
                        if (action.LineType.ToLower().Contains("metro"))//metro
                        {
                            Holder.imageView1.SetImageResource(Resource.Drawable.ic_list_metro);
                        }
                        else if (action.LineType.ToLower().Contains("tram"))//tram
                        {
                            Holder.imageView1.SetImageResource(Resource.Drawable.ic_list_tram);
                        }
                        else if (action.LineType.ToLower().Contains("train"))//train
                        {
                            Holder.imageView1.SetImageResource(Resource.Drawable.ic_list_train);
                        }
                        else//bus
                        {
                            Holder.imageView1.SetImageResource(Resource.Drawable.ic_bus);
                        }

                        Holder.imageView1.Visibility = Android.Views.ViewStates.Visible;
                        Holder.imageView2.SetImageResource(Resource.Drawable.path_swap);
                        // The line id goes into the secondary text and is rewritten on every call,
                        // so a recycled bus cell never shows a previous line.
                        Holder.textBusNumber.Text = action.LineID;
                        if (position % 2 == 0)
                        {
                            Holder.textDescription.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.lorradex_ombretto_0)));
                        }
                        else
                        {
                            Holder.textDescription.SetBackgroundColor(Android.Graphics.Color.White);
                        }
                    }
                    break;
                //GET OFF AT STOP X
                case "GET_OFF_AT":
                    {
                        // Same layout and steps as START, except that the stop drawable used by
                        // GO_TO_STOP replaces the flag.
                        Holder = view != null ? (ViewHolder)view.GetTag(Resource.Layout.cell_only_image_and_text_with_back_line) : null;
                        if (Holder == null)
                        {
                            view = Context.LayoutInflater.Inflate(Resource.Layout.cell_only_image_and_text_with_back_line, parent, false);
                            Holder = new ViewHolder();
                            Holder.imageView1 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.actionImageView);
                            Holder.imageView2 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.imageView2);
                            Holder.textDescription = view.FindViewById<Android.Widget.TextView>(Resource.Id.mainTextView);
                            view.SetTag(Resource.Layout.cell_only_image_and_text_with_back_line, Holder);
                        }

                        Holder.imageView1.Visibility = Android.Views.ViewStates.Invisible;
                        Holder.imageView2.SetImageResource(Resource.Drawable.path_btn_with_stop);
                        if (position % 2 == 0)
                        {
                            Holder.textDescription.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.lorradex_ombretto_0)));
                        }
                        else
                        {
                            Holder.textDescription.SetBackgroundColor(Android.Graphics.Color.White);
                        }
                    }
                    break;
                //END JOURNEY
                case "END":
                    {
                        // Drawn exactly like START, flag drawable included, so the journey opens
                        // and closes with the same marker.
                        Holder = view != null ? (ViewHolder)view.GetTag(Resource.Layout.cell_only_image_and_text_with_back_line) : null;
                        if (Holder == null)
                        {
                            view = Context.LayoutInflater.Inflate(Resource.Layout.cell_only_image_and_text_with_back_line, parent, false);
                            Holder = new ViewHolder();
                            Holder.imageView1 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.actionImageView);
                            Holder.imageView2 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.imageView2);
                            Holder.textDescription = view.FindViewById<Android.Widget.TextView>(Resource.Id.mainTextView);
                            view.SetTag(Resource.Layout.cell_only_image_and_text_with_back_line, Holder);
                        }

                        Holder.imageView1.Visibility = Android.Views.ViewStates.Invisible;
                        Holder.imageView2.SetImageResource(Resource.Drawable.routes_path_equalizer_flag_blue_labels);
                        if (position % 2 == 0)
                        {
                            Holder.textDescription.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.lorradex_ombretto_0)));
                        }
                        else
                        {
                            Holder.textDescription.SetBackgroundColor(Android.Graphics.Color.White);
                        }
                    }
                    break;
                //SEPARATOR
                case "SEPARATOR":
                    {
                        // A separator cell has no child views to cache. An empty holder is tagged
                        // only so the reuse check can recognise the layout, and no text is written
                        // for it after the switch.
                        Holder = view != null ? (ViewHolder)view.GetTag(Resource.Layout.cell_separator_empty) : null;
                        if (Holder == null)
                        {
                            view = Context.LayoutInflater.Inflate(Resource.Layout.cell_separator_empty, parent, false);
                            Holder = new ViewHolder();
                            view.SetTag(Resource.Layout.cell_separator_empty, Holder);
                        }
                    }
                    break;
                //BUY TICKET
                case "BUY_TICKET":
                    {
                        // Everything in this case, including the label and the price text, is set
                        // only when a new cell is inflated and TicketInfo.CanBuy is true; a
                        // recycled buy-ticket cell keeps the texts it was built with.
                        Holder = view != null ? (ViewHolder)view.GetTag(Resource.Layout.cell_action_buy_ticket) : null;
                        if (Holder == null)
                        {
                            // Compared with true, so only a true value enters this block.
                            if (Journey.TicketInfo.CanBuy == true)
                            {
                                // Overwrites ActionF on the Action held in Journey.Actions, so the
                                // description step after the switch shows the localized purchase
                                // label instead of the step's own text.
                                action.ActionF = LocalizedString.Acquista;

                                view = Context.LayoutInflater.Inflate(Resource.Layout.cell_action_buy_ticket, parent, false);
                                Holder = new ViewHolder();
                                Holder.imageView1 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.actionBuyTicketImageView);
                                Holder.textDescription = view.FindViewById<Android.Widget.TextView>(Resource.Id.mainTextView);
                                Holder.textTicketDescription = view.FindViewById<Android.Widget.TextView>(Resource.Id.textTicketDescription);
                                Holder.textTicketEuro = view.FindViewById<Android.Widget.TextView>(Resource.Id.textTicketEuro);
                                view.SetTag(Resource.Layout.cell_action_buy_ticket, Holder);

                                // The euro view is cleared and the price goes into the ticket
                                // description instead: the description, a colon, the euro sign and
                                // the price as string concatenation renders it.
                                Holder.textTicketEuro.Text = "";
                                Holder.textTicketDescription.Text = Journey.TicketInfo.Description + ": € " + Journey.TicketInfo.Price;
                            }
                        }
                    }
                    break;
                //INFO TARIFF
                case "INFO_TARIFF":
                    {
                        // The icon and its 6-pixel padding are set once, when the cell is made; a
                        // reused cell of this layout keeps them.
                        Holder = view != null ? (ViewHolder)view.GetTag(Resource.Layout.cell_action_info_tariff) : null;
                        if (Holder == null)
                        {
                            view = Context.LayoutInflater.Inflate(Resource.Layout.cell_action_info_tariff, parent, false);
                            Holder = new ViewHolder();
                            Holder.imageView1 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.actionImageView);
                            Holder.textDescription = view.FindViewById<Android.Widget.TextView>(Resource.Id.mainTextView);
                            Holder.textTicketEuro = view.FindViewById<Android.Widget.TextView>(Resource.Id.textTicketEuro);

                            Holder.imageView1.SetImageResource(Resource.Drawable.more_ticket_type_summary_single_outline_green);
                            Holder.imageView1.SetPadding(6, 6, 6, 6);

                            view.SetTag(Resource.Layout.cell_action_info_tariff, Holder);
                        }
                    }
                    break;
                //INFO RADIOBUS
                case "INFO_RADIOBUS":
                    {
                        // Shares the info_tariff layout, and therefore its tag key, with
                        // INFO_TARIFF and BOOK_RADIOBUS, so a cell made by any one of the three is
                        // reused by the others.
                        Holder = view != null ? (ViewHolder)view.GetTag(Resource.Layout.cell_action_info_tariff) : null;
                        if (Holder == null)
                        {
                            // The label is written into the Action only when a new cell is
                            // inflated; the description step after the switch then shows ActionF.
                            action.ActionF = LocalizedString.InfoRadiobus;

                            view = Context.LayoutInflater.Inflate(Resource.Layout.cell_action_info_tariff, parent, false);
                            Holder = new ViewHolder();
                            Holder.imageView1 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.actionImageView);
                            Holder.textDescription = view.FindViewById<Android.Widget.TextView>(Resource.Id.mainTextView);
                            Holder.textTicketEuro = view.FindViewById<Android.Widget.TextView>(Resource.Id.textTicketEuro);

                            Holder.imageView1.SetImageResource(Resource.Drawable.more_ticket_type_summary_single_outline_green);
                            Holder.imageView1.SetPadding(6, 6, 6, 6);

                            view.SetTag(Resource.Layout.cell_action_info_tariff, Holder);
                        }
                    }
                    break;
                //BOOK RADIOBUS
                case "BOOK_RADIOBUS":
                    {
                        Holder = view != null ? (ViewHolder)view.GetTag(Resource.Layout.cell_action_info_tariff) : null;
                        if (Holder == null)
                        {
                            view = Context.LayoutInflater.Inflate(Resource.Layout.cell_action_info_tariff, parent, false);
                            Holder = new ViewHolder();
                            Holder.imageView1 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.actionImageView);
                            Holder.textDescription = view.FindViewById<Android.Widget.TextView>(Resource.Id.mainTextView);
                            Holder.textTicketEuro = view.FindViewById<Android.Widget.TextView>(Resource.Id.textTicketEuro);

                            // BOOK_RADIOBUS uses the phone icon and, unlike the other two info
                            // rows, sets no padding.
                            Holder.imageView1.SetImageResource(Resource.Drawable.ic_phone);

                            view.SetTag(Resource.Layout.cell_action_info_tariff, Holder);
                        }
                    }
                    break;
                //RETURN
                case "RETURN":
                    {
                        Holder = view != null ? (ViewHolder)view.GetTag(Resource.Layout.cell_action_return) : null;
                        if (Holder == null)
                        {
                            view = Context.LayoutInflater.Inflate(Resource.Layout.cell_action_return, parent, false);
                            Holder = new ViewHolder();
                            Holder.imageView1 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.actionImageView);
                            Holder.textDescription = view.FindViewById<Android.Widget.TextView>(Resource.Id.mainTextView);

                            view.SetTag(Resource.Layout.cell_action_return, Holder);
                        }

                        // RETURN does no position shading, so its description keeps the layout's
                        // own background.
                        Holder.imageView1.SetImageResource(Resource.Drawable.return_won);
                        Holder.imageView1.Visibility = Android.Views.ViewStates.Visible;
                    }
                    break;
                // Like SEPARATOR, the footer caches no child views and gets no description.
                case "FOOTER":
                    {
                        Holder = view != null ? (ViewHolder)view.GetTag(Resource.Layout.cell_action_footer) : null;
                        if (Holder == null)
                        {
                            view = Context.LayoutInflater.Inflate(Resource.Layout.cell_action_footer, parent, false);
                            Holder = new ViewHolder();
                            view.SetTag(Resource.Layout.cell_action_footer, Holder);
                        }
                    }
                    break;
                // Any Type not listed above gets the image-and-text layout with the day-change
                // drawable and no row shading.
                default:
                    {
                        Holder = view != null ? (ViewHolder)view.GetTag(Resource.Layout.cell_only_image_and_text_with_back_line) : null;
                        if (Holder == null)
                        {
                            view = Context.LayoutInflater.Inflate(Resource.Layout.cell_only_image_and_text_with_back_line, parent, false);
                            Holder = new ViewHolder();
                            Holder.imageView1 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.actionImageView);
                            Holder.imageView2 = view.FindViewById<Android.Widget.ImageView>(Resource.Id.imageView2);
                            Holder.textDescription = view.FindViewById<Android.Widget.TextView>(Resource.Id.mainTextView);
                            view.SetTag(Resource.Layout.cell_only_image_and_text_with_back_line, Holder);
                        }

                        Holder.imageView1.Visibility = Android.Views.ViewStates.Invisible;
                        Holder.imageView2.SetImageResource(Resource.Drawable.path_day_changed);
                    }
                    break;
            }

            //Description
            if (action.Type != "SEPARATOR" && action.Type != "FOOTER")
            {
                // Shared final step: the description comes from ActionF for every type except
                // SEPARATOR and FOOTER, whose holders have no text view. For BUY_TICKET and
                // INFO_RADIOBUS the text may be the label written earlier in this same call.
                Holder.textDescription.Text = action.ActionF;
            }

            // Returns the reused or newly inflated cell; the tag on it lets a later call for the
            // same layout skip the inflate.
            return view;
        }
        #endregion
    }
}
