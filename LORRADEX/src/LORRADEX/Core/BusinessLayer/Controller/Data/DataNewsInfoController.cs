/*
 * Static facade over traffic-news data, with both a synchronous and an asynchronous provider.
 * Synchronous calls return counts or lists. Async calls return the provider's task as is.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using LORRADEX.DAL;
using LORRADEX.DAL.Synchronous;

namespace LORRADEX.Core.BusinessLayer.Controller.Data
{
    public class DataNewsInfoController
    {
        private static DataNewsInfoProvider NewsData => DataFactory.NewsInfoData();
        /// <summary>
        /// Both properties call DataFactory each time they are read, so no provider instance is
        /// held by this class.
        /// </summary>
        private static DataNewsInfoAsyncProvider NewsAsyncData => DataFactory.NewsInfoAsincData();
        
        public static int InsertOrReplaceAllNewsInfo(IEnumerable<NewsInfoTraffico> item)
        {
            return NewsData.InsertOrReplaceAll(item);
        }

        public static int DeleteAllNewsInfo()
        {
            return NewsData.DeleteAll();
        }
        
        public static IEnumerable<NewsInfoTraffico> GetNewsInfoTrafficos()
        {
            return NewsData.GetAll();
        }

        /// <summary>
        /// The task comes straight from the async provider and is not awaited here. Completion and
        /// any faults surface wherever the caller awaits it.
        /// </summary>
        public static Task<int> InsertOrReplaceAllNewsInfoAsync(IEnumerable<NewsInfoTraffico> items)
        {
            return NewsAsyncData.InsertOrReplaceAllItem(items);
        }

        public static Task<int> DeleteAllNewsInfoAsync(IEnumerable<NewsInfoTraffico> items)
        {
            return NewsAsyncData.DeleteAllItem();
        }
    }
}
