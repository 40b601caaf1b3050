// Stand-in for FFImageLoading (with its SVG resolver): the configuration is kept; a load records its source and finishes at once.
using System;
using Android.App;
using Android.Widget;

namespace FFImageLoading.Config
{
    public class Configuration
    {
        public int MaxMemoryCacheSize { get; set; }
        public int HttpHeadersTimeout { get; set; }
        public int HttpReadTimeout { get; set; }
        public bool ExecuteCallbacksOnUIThread { get; set; }
        public System.Net.Http.HttpClient HttpClient { get; set; }
    }
}

namespace FFImageLoading.Work
{
    public enum DataEncodingType { RAW }
    public interface IDataResolver { }

    /// <summary>One image load: Into puts a placeholder drawable in the view (nothing is fetched) and runs Finish.</summary>
    public class TaskParameter
    {
        internal string Source;
        Action<IScheduledWork> finish, success;
        public TaskParameter WithCustomDataResolver(IDataResolver resolver) => this;
        public TaskParameter Finish(Action<IScheduledWork> action) { finish = action; return this; }
        public IScheduledWork Into(ImageView view)
        {
            Device.Record("ImageService.Load " + Source);
            // Nothing is fetched or decoded: the view gets an empty Drawable and only the Finish
            // action is posted, whereas FFImageLoading sets the loaded image.
            view?.SetImageDrawable(new Android.Graphics.Drawables.Drawable());
            IScheduledWork work = new Work();
            Device.Post(() => { success?.Invoke(work); finish?.Invoke(work); });
            return work;
        }
    }
    public interface IScheduledWork { }
    class Work : IScheduledWork { }
}

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();
        public Config.Configuration Config { get; private set; }
        public void Initialize(Config.Configuration configuration) { Config = configuration; Device.Record("ImageService.Initialize"); }
        public Work.TaskParameter LoadUrl(string url) => new() { Source = url };
        public Work.TaskParameter LoadString(string data, Work.DataEncodingType encoding = Work.DataEncodingType.RAW) => new() { Source = "data(" + data?.Length + ")" };
        public Work.TaskParameter LoadCompiledResource(string name) => new() { Source = "res:" + name };
    }
}

namespace FFImageLoading.Svg.Platform
{
    public class SvgDataResolver : Work.IDataResolver
    {
        public SvgDataResolver(int width, int height, bool keepAspectRatio = true) { }
    }
}
