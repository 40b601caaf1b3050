using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LorbeVo.Adapters;

namespace LorbeVo.GlobalItems
{
    /// <summary>
    /// A section of a favourites or recents list: its kind, its title and the list it shows.
    /// </summary>
    public class FavouritesType
    {
        public TableTypeSeach Type { get; set; }
        public string title { get; set; }
        public List<Recenti> listRecenti { get; set; }
        public List<FavouriteAddresses> listAddresses { get; set; }
        public List<CustomStatusPoi> listFermate { get; set; }
        public List<RecentiPercorso> listRecentiPercorso { get; set; }
    }
}
