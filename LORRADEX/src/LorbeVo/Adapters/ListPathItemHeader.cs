/*
 * Holds a caption string as a header row: IsHeader always returns true, and GetHeader returns the
 * caption given to the constructor.
 */
using System;

namespace LorbeVo.Adapters
{
    /// <summary>
    /// Represents single item in list
    /// </summary>
    public class ListPathItemHeader : Java.Lang.Object, IListPathItemInterface
    {
        string header;
        public ListPathItemHeader(string h)
        {
            this.header = h;
        }
        public string GetHeader()
        {
            return header;
        }

        public bool IsHeader()
        {
            return true;
        }

    }
}
