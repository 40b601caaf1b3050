namespace LORRADEX.CoreShared
{
    public static class AppConstants
    {
        /// <summary>
        /// Poi types of the old favourites that are stops (Inizializzazione's migration).
        /// </summary>
        public enum NodeType
        {
            FermateBus = 10,
            FermateTram = 11,
            FermateMisto = 27
        }
    }
}
