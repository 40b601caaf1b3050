/*
 * Carries one location string through a public property.
 */
namespace LORRADEX.CoreShared
{
    public class GetDb
    {
        public string location { get; set; }
    }
}
