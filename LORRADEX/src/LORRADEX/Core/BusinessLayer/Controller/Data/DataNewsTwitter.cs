/*
 * Static facade over the stored social-feed news items. It pairs synchronous calls with
 * asynchronous ones, and each forwards once to the provider.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LORRADEX.BL.Entity;
using LORRADEX.DAL;
using LORRADEX.DAL.Synchronous;

namespace LORRADEX.Core.BusinessLayer.Controller.Data
{
    public class DataNewsTwitter
    {
        private static DataNewsTwitterProvider NewsData => DataFactory.NewsTwitterData();
        /// <summary>
        /// The async provider is fetched anew on each access, like the synchronous one above.
        /// </summary>
        private static DataNewsTwitterAsyncProvider NewsAsyncData => DataFactory.NewsTwitterAsincData();
        
        public static int InsertOrReplaceAllNewsTwitter(IEnumerable<NewsTwitter> item)
        {
            return NewsData.InsertOrReplaceAll(item);
        }

        public static int DeleteAllNewsTwitter()
        {
            return NewsData.DeleteAll();
        }

        public static IEnumerable<NewsTwitter> GetNewsTwitters()
        {
            return NewsData.GetAll();
        }

        public static Task<int> InsertOrReplaceAllNewsTwitterAsync(IEnumerable<NewsTwitter> items)
        {
            return NewsAsyncData.InsertOrReplaceAllItem(items);
        }

        /// <summary>
        /// Clears every stored item through the async provider. The task is returned without
        /// awaiting, so the caller decides when the deletion is observed.
        /// </summary>
        public static Task<int> DeleteAllNewsTwitterAsync()
        {
            return NewsAsyncData.DeleteAllItem();
        }
    }
}
