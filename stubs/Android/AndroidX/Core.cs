// Stand-in for AndroidX.Core (AndroidX binding): permission checks (all granted) and compat helpers.
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);
        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => new(new Android.Graphics.Color(context.Resources.GetColor(id)));
    }
}
