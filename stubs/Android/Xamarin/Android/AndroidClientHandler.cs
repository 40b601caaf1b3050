// Stand-in for Xamarin.Android.Net.AndroidClientHandler: the .NET handler, counted as background work while a request runs.
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.App;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Device.Busy(1);
            try { return await base.SendAsync(request, cancellationToken); }
            finally { Device.Busy(-1); }
        }
    }
}
