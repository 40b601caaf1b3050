/*
 * Contract for list items that report whether they are a header row.
 */
using Android.Content;

namespace LorbeVo.Adapters
{
    interface IListPathItemInterface
    {
        bool IsHeader();
    }
}
