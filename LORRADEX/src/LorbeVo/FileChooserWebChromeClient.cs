/*
 * Lets a page in a WebView pick an image file and ask for resources through the hosting activity.
 * When the page asks for a file, its callback is stored in WebViewActivity.mUploadMessage. A
 * dialog then offers a camera shot or a gallery pick, and either choice starts an activity for
 * result with WebViewActivity.FILECHOOSER_RESULTCODE. When the page asks for resources, the user
 * sees them listed and grants or denies them all at once.
 */
using System.Collections.Generic;

using Android.Content;
using Android.OS;
using Android.Webkit;
using Android.Provider;
using Java.IO;
using Android.Database;
using Android;
using Android.Content.PM;

using AndroidX.Core.View;
using Xamarin.Essentials;
using AX = AndroidX;
using LorbeVo;
using AndroidX.AppCompat.App;
using Google.Android.Material.Dialog;
using LORRADEX.CoreShared;
using AndroidX.Core.App;
using Android.App;

namespace LorbeVo
{
    class FileChooserWebChromeClient : WebChromeClient
    {
        private Android.App.Activity mActivity;
        public FileChooserWebChromeClient(Android.App.Activity mActivity)
        {
            this.mActivity = mActivity;
        }

        public override bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, WebChromeClient.FileChooserParams fileChooserParams)
        {
            // The callback is stored before the dialog opens. The dialog cannot be cancelled, so
            // the user must choose one of the two items.
            WebViewActivity.mUploadMessage = filePathCallback;

            List<string> items = new List<string> { LocalizedString.ScattaFoto, LocalizedString.SelezionaDaGalleria };

            var alert = new MaterialAlertDialogBuilder(webView.Context);

            alert.SetItems(items.ToArray(), (sender1, e1) =>
            {
                    if (e1.Which == 0)
                    {
                        // Runtime permission checks exist only from API 23, so below that level
                        // the camera opens directly. When the permission is missing, only the
                        // permission request is made and no camera activity starts.
                        if ((int)Build.VERSION.SdkInt >= 23 && mActivity.CheckSelfPermission(Android.Manifest.Permission.Camera) == Permission.Granted || (int)Android.OS.Build.VERSION.SdkInt < 23)
                        {
                            Intent cameraIntent = new Intent(MediaStore.ActionImageCapture);
                            mActivity.StartActivityForResult(cameraIntent, WebViewActivity.FILECHOOSER_RESULTCODE);
                        }
                        else
                        {
                            CheckPermissions();
                        }
                    }
                    else
                    {
                        // Item 1, the gallery choice, picks from the internal-storage image
                        // collection, filtered to image types.
                        Intent intent = new Intent(Intent.ActionPick, Android.Provider.MediaStore.Images.Media.InternalContentUri);
                        intent.SetType("image/*");
                        mActivity.StartActivityForResult(Intent.CreateChooser(intent, ""), WebViewActivity.FILECHOOSER_RESULTCODE);
                    }
            });

            alert.SetCancelable(false);
            alert.Show();

            // Returning true tells WebView that the stored callback will answer the file request.
            return true;
        }

        protected void CheckPermissions()
        {
            List<string> permissions = new List<string> { Android.Manifest.Permission.Camera };
            ActivityCompat.RequestPermissions(mActivity, permissions.ToArray(), 0);
        }
    

        public override void OnPermissionRequest(PermissionRequest request)
        {
            // Below API 21 the request is neither granted nor denied.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                var resources = request.GetResources();
                var alert = new MaterialAlertDialogBuilder(mActivity);
                // The message shows the origin on the first line, then each resource on its own
                // line. OK grants exactly this set of resources.
                alert.SetMessage(request.Origin + "\n" + string.Join("\n", resources));
                alert.SetPositiveButton(LocalizedString.OK, (sender1, e1) => request.Grant(resources));
                alert.SetNegativeButton(LocalizedString.Annulla, (sender1, e1) => request.Deny());
                alert.SetCancelable(false);
                alert.Show();
            }
        }

	}
}
