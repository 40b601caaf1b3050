/*
 * Row kinds with explicit codes 0 to 13 and no gaps, so each value maps to one kind.
 */
namespace LorbeVo.Adapters
{
    public enum TypeRow
    {  
        PoiName = 0,
        Details = 1,
        TimeTable = 2,
        AddFavourites = 3,
        PathFrom = 4,
        PathTo = 5,
        AlertBanner = 6,
        Separator = 7,
        AlternativePath = 8,
        Disabili = 9,
        Ascensore = 10,
        Montascale = 11,
        CustomPoi = 12,
        Tornello = 13
    }
}
