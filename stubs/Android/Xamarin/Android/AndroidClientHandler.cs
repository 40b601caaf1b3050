// Stand-in for Xamarin.Android.Net.AndroidClientHandler: the .NET handler, counted as background work while a request and its answer's body run.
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
            try
            {
                var response = await base.SendAsync(request, cancellationToken);
                // The body too: the idle wait must not end between the answer's headers and its content.
                await response.Content.LoadIntoBufferAsync();
                return response;
            }
            finally { Device.Busy(-1); }
        }
    }
}
