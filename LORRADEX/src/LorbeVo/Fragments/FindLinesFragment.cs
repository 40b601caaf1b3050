/*
 * Shows the lines grouped into Metro, Urbana, Interurbana and Radiobus sections, filtered by the
 * text typed in the edit box. Tapping a line opens its details, and a selection mode lets the user
 * check several lines and open them together on a map in DetailsActivity. LoadAllAdapters rebuilds
 * every adapter whenever the filter or the selection mode changes, and the list is then pointed at
 * the new sectioned adapter. The menu item drives SelectLines, which flips FindLinesSelectOption,
 * shows or hides the Visualizza bar and sets multipleLinesSelected. That flag then decides whether
 * a tap opens one line or the map. The number of checked lines is held to maxLinesSelectable
 * twice: when a checkbox changes and again just before the map opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorbeVo.Adapters;

using LORRADEX.BL.Entity;
using LORRADEX.CoreShared.Utils;
using LORRADEX.CoreShared;

using Xamarin.Essentials;

using AndroidX.Fragment.App;

using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Content;

namespace LorbeVo.Fragments
{
	/// <summary>
	/// Bundles the fragment's root view with the chosen lines; it reaches DetailsActivity through
	/// the static DetailsActivity.linesParam field, not through the intent extras.
	/// </summary>
	public class FindLinesParameters
	{
		public View contentView;
		public List<Linee> lines;
	}
	public class FindLinesFragment : Fragment
	{
		protected ListView listLines;
		protected EditText filterEditText;
		protected ImageButton buttonCrossCancel;
		protected TextView textVisualizza;
		protected View mainView;
		protected LinearLayout layoutForListView;

		/// <summary>
		/// Wraps the four per-type adapters as sections; it is replaced, along with them, on every
		/// LoadAllAdapters call.
		/// </summary>
		protected FindLinesSectionedListAdapter linesAdapter;
		protected FindLinesItemsListAdapter metroAdapter;
		protected FindLinesItemsListAdapter urbaneAdapter;
		protected FindLinesItemsListAdapter interurbaneAdapter;
		protected FindLinesItemsListAdapter radiobusAdapter;

		protected MainActivity m_context;
		/// <summary>
		/// Height that HideDisplayOptionButton restores to layoutForListView after selection mode
		/// shrank it.
		/// </summary>
		protected int listLinesHeight;
		public int maxLinesSelectable;
		public int numSelectedLines;
		/// <summary>
		/// True while the filter box holds text; SelectLines ignores the menu toggle then, so
		/// selection mode cannot start over a filtered list.
		/// </summary>
		public bool FilterIsActive;
		/// <summary>
		/// True means the next menu tap enters selection mode; SelectLines flips it after every
		/// toggle it performs.
		/// </summary>
		public bool FindLinesSelectOption = true;
		/// <summary>
		/// True while selection mode is on; ListLines_ItemClick and LoadLinesAndShowMap use it to
		/// choose between one line and all checked lines.
		/// </summary>
		public bool multipleLinesSelected;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			m_context = (MainActivity)Activity;
			// Falls back to a limit of 2 lines when no SharedUtility instance exists.
			maxLinesSelectable = SharedUtility.Instance() != null ? SharedUtility.Instance().LinesMaxSelection : 2;

			// Needed so OnCreateOptionsMenu runs and the Seleziona item appears in the toolbar.
			HasOptionsMenu = true;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			mainView = inflater.Inflate(Resource.Layout.FindLinesLayout, null);

			return mainView;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			filterEditText = view.FindViewById<EditText>(Resource.Id.linee_filter_input);
			filterEditText.Hint = LocalizedString.PlaceholderLinea;
			filterEditText.TextChanged += FilterEditText_TextChanged;

			layoutForListView = view.FindViewById<LinearLayout>(Resource.Id.layoutForListView);
			textVisualizza = view.FindViewById<TextView>(Resource.Id.linee_textVisualizza);
			textVisualizza.Text = LocalizedString.BtnVisualizza;
			textVisualizza.Click += TextVisualizza_Click;
			textVisualizza.Visibility = ViewStates.Gone;

			buttonCrossCancel = view.FindViewById<ImageButton>(Resource.Id.linee_cross_cancel);
			buttonCrossCancel.Click += ButtonCrossCancel_Click;

			// Builds the unfiltered adapters without checkboxes; this must happen before the
			// ListView below receives linesAdapter.
			LoadAllAdapters(null, false);

			listLines = view.FindViewById<ListView>(Resource.Id.linee_listview);
			listLines.Adapter = linesAdapter;
			listLines.ItemClick += ListLines_ItemClick;

			// This is read before layout has run, so it may be 0. ShowDisplayOptionButton replaces it
			// with the container height that HideDisplayOptionButton restores.
			listLinesHeight = listLines.Height;
			numSelectedLines = 0;
			multipleLinesSelected = false;
			// Resets the selection state so a recreated view starts outside selection mode with
			// the menu ready to enter it.
			FindLinesSelectOption = true;
			FilterIsActive = false;
			// The activity's textSelectLines label is shown while this fragment lives and is
			// hidden again in OnDestroy.
			if (m_context.textSelectLines != null)
				m_context.textSelectLines.Visibility = ViewStates.Visible;
		}

		public override void OnStart()
		{
			base.OnStart();

			FirebaseAnalyticsManager.TrackView(Activity, "cerca_linee");
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			if (m_context.textSelectLines != null)
				m_context.textSelectLines.Visibility = ViewStates.Invisible;
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			inflater.Inflate(Resource.Menu.toolbar_menu_linea_stop, menu);
			// SelectLines later swaps this title between Annulla and Seleziona as selection mode
			// toggles.
			menu.FindItem(Resource.Id.linea_stop_menu_bar_item_opzioni)?.SetTitle(LocalizedString.Seleziona.ToUpper());

			base.OnCreateOptionsMenu(menu, inflater);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			int id = item.ItemId;
			if (id == Resource.Id.linea_stop_menu_bar_item_opzioni)
			{
				SelectLines(item);

				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		protected void ButtonCrossCancel_Click(object sender, EventArgs e)
		{
			// Clearing the text also raises TextChanged, which reloads the unfiltered adapters
			// before the flag is reset here.
			filterEditText.Text = string.Empty;
			filterEditText.ClearFocus();
			FilterIsActive = false;
			Utility.HideSoftKeyboard(m_context);
		}
		protected void TextVisualizza_Click(object sender, EventArgs e)
		{
			Utility.HideSoftKeyboard(m_context);
			// Setting the flag first makes LoadLinesAndShowMap collect the checked lines instead
			// of using its null argument.
			multipleLinesSelected = true;
			LoadLinesAndShowMap(null);
		}

		protected void FilterEditText_TextChanged(object sender, TextChangedEventArgs args)
		{
			// Every keystroke rebuilds all adapters with the current text as filter and without
			// checkboxes; the filter box is disabled during selection mode.
			LoadAllAdapters(filterEditText.Text, false);
			listLines.Adapter = linesAdapter;
			FilterIsActive = !string.IsNullOrEmpty(filterEditText.Text);
		}
		protected void ListLines_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			ListView lv = sender as ListView;
			// Rows whose item is not a JavaObjectHandler wrapping a Linee produce no action.
			JavaObjectHandler obj = ((FindLinesSectionedListAdapter)lv.Adapter).GetItem(e.Position) as JavaObjectHandler;
			if (obj != null)
			{
				Utility.HideSoftKeyboard(m_context);
				// show info only if selecting line
				if (obj.Instance is Linee)
				{
					// In selection mode, a tap on any row opens the map with all checked lines,
					// not only the tapped one.
					if (!multipleLinesSelected)
						ShowDetailsOfSingleLine(obj.Instance as Linee);
					else
						LoadLinesAndShowMap(null);
				}
			}
		}
		/// <summary>
		/// In selection mode, gathers every line marked Selected from each section adapter in
		/// section order; otherwise it uses the given line. With a limit of 2 and 3 checked lines,
		/// it shows the MaxLinee toast and opens nothing.
		/// </summary>
		protected void LoadLinesAndShowMap(Linee line)
		{
			List<Linee> linesSelected = new List<Linee>();
			if (multipleLinesSelected)
				for (int i = 0; i < linesAdapter.Sections.Count; i++)
					foreach (Linee item in ((FindLinesItemsListAdapter)linesAdapter[i].Adapter).GetListLines().Where(x => x.Selected))
						linesSelected.Add(item);
			else
				linesSelected.Add(line);

			if (linesSelected.Count > maxLinesSelectable)
			{
				ViewUtility.ShowToast(LocalizedString.MaxLinee);
				return;
			}

			FindLinesParameters fFindLinesParameter = new FindLinesParameters { contentView = this.mainView, lines = linesSelected };

			Intent intent = new Intent(Activity, typeof(DetailsActivity));

			// The line list travels through this static field; the intent carries only FRAGMENT_ID
			// and DETAILS_TITLE.
			DetailsActivity.linesParam = fFindLinesParameter;

			intent.PutExtra("FRAGMENT_ID", DetailsActivity.FindLinesMap);

			// A single line gets a title chosen by the prefix of its descr; a count of zero or
			// several gets the generic Linee title. For example, a descr of "Tram 14" with name
			// "14" gives LocalizedString.Tram + " 14".
			if (fFindLinesParameter.lines.Count == 1)
			{
				// A descr starting with Linea or Metro is titled as Metropolitana and uses veletta
				// rather than name.
				if (fFindLinesParameter.lines[0].descr.StartsWith("Linea", StringComparison.CurrentCultureIgnoreCase) ||
					fFindLinesParameter.lines[0].descr.StartsWith("Metro", StringComparison.CurrentCultureIgnoreCase))
					intent.PutExtra("DETAILS_TITLE", LocalizedString.Metropolitana + " " + fFindLinesParameter.lines[0].veletta);
				else if (fFindLinesParameter.lines[0].descr.StartsWith("Tram", StringComparison.CurrentCultureIgnoreCase))
					intent.PutExtra("DETAILS_TITLE", LocalizedString.Tram + " " + fFindLinesParameter.lines[0].name);
				else if (fFindLinesParameter.lines[0].descr.StartsWith("Bus", StringComparison.CurrentCultureIgnoreCase))
					intent.PutExtra("DETAILS_TITLE", LocalizedString.Bus + " " + fFindLinesParameter.lines[0].name);
				else
					intent.PutExtra("DETAILS_TITLE", fFindLinesParameter.lines[0].name);
			}
			else
			{
				intent.PutExtra("DETAILS_TITLE", LocalizedString.Linee);
			}

			StartActivityForResult(intent, 1);
		}
		protected void ShowDetailsOfSingleLine(Linee line)
		{
			Intent intent = new Intent(Activity, typeof(DetailsActivity));
			// Metro lines also send LINE_DESC_HTML; Tram and Bus get a title only when descr
			// starts with Tram or Bus. Turistica, Battello, Funivia and any unlisted type open
			// nothing.
			switch (line.line_type)
			{
				case (int)Linee.LineType.Metro:
					intent.PutExtra("FRAGMENT_ID", DetailsActivity.MetroDetailsLine);
					intent.PutExtra("LINE_ID", line.id.ToString());
					intent.PutExtra("DETAILS_TITLE", LocalizedString.Metropolitana + " " + line.veletta);
					intent.PutExtra("LINE_DESC_HTML", line.descrHTML);
					Activity.StartActivityForResult(intent, 1);
					break;
				case (int)Linee.LineType.Tram:
				case (int)Linee.LineType.Bus:
					intent.PutExtra("FRAGMENT_ID", DetailsActivity.BusDetailsLineByLineId);
					intent.PutExtra("LINE_ID", line.id.ToString());
					if (line.descr.StartsWith("Tram", StringComparison.CurrentCultureIgnoreCase))
						intent.PutExtra("DETAILS_TITLE", LocalizedString.Tram + " " + line.name);
					else if (line.descr.StartsWith("Bus", StringComparison.CurrentCultureIgnoreCase))
						intent.PutExtra("DETAILS_TITLE", LocalizedString.Bus + " " + line.name);
					Activity.StartActivityForResult(intent, 1);
					break;
				case (int)Linee.LineType.Turistica:
				case (int)Linee.LineType.Battello:
				case (int)Linee.LineType.Funivia:
				default:
					break;
				case (int)Linee.LineType.Radiobus:
					intent.PutExtra("FRAGMENT_ID", DetailsActivity.BusDetailsLineByLineId);
					intent.PutExtra("LINE_ID", line.id.ToString());
					intent.PutExtra("DETAILS_TITLE", LocalizedString.Radiobus + " " + line.name);
					Activity.StartActivityForResult(intent, 1);
					break;
			}
		}

		/// <summary>
		/// With selectIsOn true, rebuilds the lists with checkboxes and disables the filter box and
		/// clear button, so the filter cannot change while lines are being checked.
		/// </summary>
		public void SetSelectionLines(bool selectIsOn)
		{
			LoadAllAdapters(null, selectIsOn);
			listLines.Adapter = linesAdapter;
			filterEditText.Enabled = !selectIsOn;
			buttonCrossCancel.Enabled = !selectIsOn;
		}
		/// <summary>
		/// Disposes the previous adapters before replacing them, then builds one
		/// FindLinesItemsListAdapter per line type from TipiLinee using the same filter and
		/// checkbox mode.
		/// </summary>
		protected void LoadAllAdapters(string filter, bool selectIsOn)
		{
			if (metroAdapter != null)
				metroAdapter.Dispose();

			if (urbaneAdapter != null)
				urbaneAdapter.Dispose();

			if (interurbaneAdapter != null)
				interurbaneAdapter.Dispose();

			if (linesAdapter != null)
				linesAdapter.Dispose();

			if (radiobusAdapter != null)
				radiobusAdapter.Dispose();

			metroAdapter = new FindLinesItemsListAdapter(this, m_context, new TipiLinee((int)Linee.LineType.Metro, LocalizedString.Metro, filter).Linee, selectIsOn);
			urbaneAdapter = new FindLinesItemsListAdapter(this, m_context, new TipiLinee((int)Linee.LineType.Urbane, LocalizedString.Urbana, filter).Linee, selectIsOn);
			interurbaneAdapter = new FindLinesItemsListAdapter(this, m_context, new TipiLinee((int)Linee.LineType.Interurbane, LocalizedString.Interurbana, filter).Linee, selectIsOn);
			radiobusAdapter = new FindLinesItemsListAdapter(this, m_context, new TipiLinee((int)Linee.LineType.Radiobus, LocalizedString.Radiobus, filter).Linee, selectIsOn);

			linesAdapter = new FindLinesSectionedListAdapter(m_context);
			// Recounts the checked lines across all sections after each checkbox change. With a
			// limit of 2, checking a third line gives a count of 3, so the sender checkbox is
			// unchecked and the list redrawn.
			linesAdapter.OnFindLinesSelected += (sender, e) =>
			{
				int actualSelectedLines = 0;
				for (int i = 0; i < linesAdapter.Sections.Count; i++)
					foreach (Linee item in ((FindLinesItemsListAdapter)linesAdapter[i].Adapter).GetListLines().Where(x => x.Selected))
						actualSelectedLines++;

				if (actualSelectedLines > maxLinesSelectable)
				{
					ViewUtility.ShowToast(LocalizedString.MaxLinee);
					CheckBox cb = (CheckBox)sender;
					cb.Checked = false;
					cb.Selected = false;
					linesAdapter.NotifyDataSetInvalidated();
				}
			};

			// Sections with no lines, for example when the filter matches none of that type, get
			// no header at all.
			if (metroAdapter.Count > 0)
				linesAdapter.AddSection(LocalizedString.Metro, metroAdapter);

			if (urbaneAdapter.Count > 0)
				linesAdapter.AddSection(LocalizedString.Urbana, urbaneAdapter);

			if (interurbaneAdapter.Count > 0)
				linesAdapter.AddSection(LocalizedString.Interurbana, interurbaneAdapter);

			if (radiobusAdapter.Count > 0)
				linesAdapter.AddSection(LocalizedString.Radiobus, radiobusAdapter);
		}

		public void ShowDisplayOptionButton()
		{
			// Saves the current height for HideDisplayOptionButton, then shrinks the list by 48 dp
			// to make room for a 48 dp Visualizza bar.
			listLinesHeight = layoutForListView.LayoutParameters.Height;
			layoutForListView.LayoutParameters.Height = layoutForListView.LayoutParameters.Height - Utility.DpToPixelsInt(48);
			textVisualizza.LayoutParameters.Height = Utility.DpToPixelsInt(48);
			textVisualizza.Visibility = ViewStates.Visible;
			linesAdapter.NotifyDataSetChanged();
			numSelectedLines = 0;
			multipleLinesSelected = true;
		}
		public void HideDisplayOptionButton()
		{
			// Gives the list back its saved height and collapses the bar to zero height.
			layoutForListView.LayoutParameters.Height = listLinesHeight;
			textVisualizza.LayoutParameters.Height = 0;
			textVisualizza.Visibility = ViewStates.Gone;
			linesAdapter.NotifyDataSetChanged();
			numSelectedLines = 0;
			multipleLinesSelected = false;
		}

		/// <summary>
		/// Finds the fragments by tag rather than using this, so the same menu handler toggles
		/// whichever of FindLinesFragment or FavouritesFragment is visible.
		/// </summary>
		public void SelectLines(IMenuItem item)
		{
			IMenuItem _item = item;
			// onclick di cerca linee
			FindLinesFragment findLinesFragment = (FindLinesFragment)Activity.SupportFragmentManager.FindFragmentByTag("FindLinesFragment");
			if (findLinesFragment != null &&
				findLinesFragment.IsVisible &&
				!findLinesFragment.FilterIsActive)
			{
				if (findLinesFragment.FindLinesSelectOption)
				{
					_item.SetTitle(LocalizedString.Annulla.ToUpper());
					findLinesFragment.ShowDisplayOptionButton();
				}
				else
				{
					_item.SetTitle(LocalizedString.Seleziona.ToUpper());
					findLinesFragment.HideDisplayOptionButton();
				}

				// Receives the flag's value before it is flipped, so true here turns checkboxes
				// on; swapping the two lines would invert the mode.
				findLinesFragment.SetSelectionLines(findLinesFragment.FindLinesSelectOption);
				findLinesFragment.FindLinesSelectOption = !findLinesFragment.FindLinesSelectOption;
			}

			// onclick di preferiti
			FavouritesFragment favouritesFragment = (FavouritesFragment)Activity.SupportFragmentManager.FindFragmentByTag("FavouritesFragment");
			if (favouritesFragment != null && favouritesFragment.IsVisible)
			{
				// Enters selection only when favourites exist; otherwise it takes the hide branch
				// and resets the title to Seleziona.
				if (favouritesFragment.FavouritesSelectOption && favouritesFragment.FavouritesArePresent)
				{
					_item.SetTitle(LocalizedString.Annulla.ToUpper());
					favouritesFragment.ShowDisplayOptionButton();
				}
				else
				{
					_item.SetTitle(LocalizedString.Seleziona.ToUpper());
					favouritesFragment.HideDisplayOptionButton();
				}
				favouritesFragment.SetSelectionRows(favouritesFragment.FavouritesSelectOption);
				favouritesFragment.FavouritesSelectOption = !favouritesFragment.FavouritesSelectOption;
			}

		}
	}
}
