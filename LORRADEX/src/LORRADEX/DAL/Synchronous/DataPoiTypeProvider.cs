/*
 * Reads and writes PoiType rows through a PoiTypeDatabase. Most members forward to one DB call.
 * GetByID(PoiType) delegates to the int overload, and GetAll returns only types that are not
 * deleted and are visible. ResetPoiTypeAltVisibility clears the alternate map-visibility flag on
 * every row.
 */
using System.Collections.Generic;
using System.Linq;
using LORRADEX.BL.Entity;
using LORRADEX.DL;


namespace LORRADEX.DAL.Synchronous
{
	public class DataPoiTypeProvider : DataProvider<PoiType>
	{
		protected PoiTypeDatabase DB
		{
			get;
			set;
		}

		public DataPoiTypeProvider ()
		{
			using (DB) {
				DB = new PoiTypeDatabase (dbLocation);
			}

		}

		public override int InsertAll (IEnumerable<PoiType> item)
		{
			using (DB) {
				return DB.InsertAllItem<PoiType> (item);
			}

		}

		public override PoiType GetByID (PoiType item)
		{
			return GetByID (item.id);
		}

		public PoiType GetByID (int id)
		{
			using (DB) {
				return DB.GetItem<PoiType> (id);
			}
		}

		public bool PoiTypeInHomeByID (int id)
		{
			using (DB) {
				return DB.GetItemInHome<PoiType> (id);
			}
		}

		public override IEnumerable<PoiType> GetAll ()
		{
			using (DB) {
				var items = DB.GetItems<PoiType> ();

				// Where is deferred, so the deleted/visible filter runs each time the result is
				// enumerated, which is after the using block has ended.
				return items.Where(x => x.deleted == false && x.visible == true);
			}
		}

		public override int Insert (PoiType item)
		{
			using (DB) {
				return DB.InsertItem<PoiType> (item);
			}
			
		}

		public override int Save (PoiType item)
		{
			using (DB) {
				return DB.SaveItem<PoiType> (item);
			}

		
		}

		public override bool Delete (int id)
		{
			using (DB) {
				return DB.DeleteItem<PoiType> (id) == 1;
			}
		}

		public override int DeleteAll ()
		{
			using (DB) {
				return DB.DeleteAllItem<PoiType> ();
			}
		}

		public override int InsertOrReplaceAll (IEnumerable<PoiType> list)
		{
			int listInt= 0;


			using (DB) {

				listInt = DB.InsertOrReplaceAllItem<PoiType> (list);
			}
			return listInt;
		}

		public int ResetPoiTypeAltVisibility()
		{
			using (DB)
			{
				// The statement has no WHERE clause, so every PoiType row is set to 0. The method
				// returns whatever Execute reports.
				return DB.Execute("Update PoiType Set IndVisualizzaSuMappaAlternate=0");
			}
		}
	}
}
