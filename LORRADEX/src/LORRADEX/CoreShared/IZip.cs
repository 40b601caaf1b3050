/*
 * Contract for extracting an archive at pathIn into the folder pathOut; ZipAndroid implements it.
 */
namespace LORRADEX.CoreShared
{
    public interface IZip
    {
        void Unzip(string pathIn, string pathOut);
    }
}
