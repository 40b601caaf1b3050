namespace LorbeVo
{
    // PoiType ids of the network database (Assets/ATMDB.sql): 10 metro station, 11 surface stop
    // (tram and bus share it), 27 radiobus stop. DetailsActivity shows these three natively.

    public enum ENUM_POI_TYPE
    {
        METRO_STOP = 10,
        BUS_STOP = 11,
        IFM_STATION = 27
    }

    public enum PoiTypeId
    {
        MonitoraTornello = 10,
        Bus = 11,
        Tram = 11
    }

    /// <summary>
    /// Linea and Linea_Regionale are the stops whose status rows are lines; Ascensore the metro
    /// stations, whose status carries the entrances.
    /// </summary>
    public enum PoiCategoryEnum
    {
        Ascensore = 10,
        Linea = 11,
        Linea_Regionale = 27
    }
}
