/*
 * String helpers for display and URLs: relative date text, query-string edits and lookups, a loose
 * email check, and QR generation that renders ZXing's bit matrix into an Android bitmap through a
 * private renderer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Graphics;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;


namespace LORRADEX.CoreShared
{
    public static class StringExtension
    {
        public static string GetFormattedDate(this string date)
        {
            var formattedDate = "";
            if (!string.IsNullOrEmpty(date))
            {
                var myDate = Convert.ToDateTime(date);
                // Compares whole days elapsed, not calendar dates: 23 hours ago shows "HH:mm" even
                // if it was yesterday, 30 hours ago shows "dd/MM".
                if ((DateTime.Now - myDate.ToLocalTime()).Days >= 1)
                {
                    formattedDate = myDate.ToLocalTime().ToString("dd/MM");
                }
                else
                {
                    formattedDate = myDate.ToLocalTime().ToString("HH:mm");
                }
            }
            return formattedDate;
        }

        public static string AddQueryParameter(this string url, string paramenter, string value)
        {
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    return string.Empty;
                }

                var uri = new Uri(url);
                var querystring = uri.Query;

                // Splits "a=1&b=2" into a=1 and b=2, unescaping values; a repeated key or a part
                // without "=" throws and lands in the catch below.
                var queryParameters = string.IsNullOrEmpty(querystring)
                    ? new Dictionary<string, string>()
                    : querystring.Remove(0, 1).Split('&').ToDictionary(c => c.Split('=')[0],
                                                                c => Uri.UnescapeDataString(c.Split('=')[1]));

                if (queryParameters.ContainsKey(paramenter))
                {
                    queryParameters[paramenter] = value;
                    return uri.ToString().Replace(uri.Query, "?" + string.Join("&", queryParameters.Select(kvp => string.Format("{0}={1}", kvp.Key, kvp.Value))));
                }

                // A URL ending in ?a=1 gains &b=2, and one with no query gains ?b=2; the value is
                // appended as given.
                return (url + ((querystring.Length > 0) ? '&' : '?') + string.Format("{0}={1}", paramenter, value));
            }
            catch
            {
                // Any failure, including an invalid URI, returns the input unchanged.
                return url;
            }
        }

            public static string GetQueryParameterValue(this string url, string paramenter)
        {
            var queryParameters = new Uri(url).Query.TrimStart('?').Split('&').ToDictionary(c => c.Split('=')[0],
                                                            c => Uri.UnescapeDataString(c.Split('=')[1]));
            // The key must be present; a missing one makes the indexer throw KeyNotFoundException,
            // and nothing here catches it.
            var value = queryParameters[paramenter];


            return value;
        }

        public static bool IsValidEmail(this string InputEmail)
        {
            // The pattern has no anchors, so IsMatch succeeds when any part of the input looks
            // like an address.
            string strRegex = @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
            Regex re = new Regex(strRegex);
            if (re.IsMatch(InputEmail))
                return (true);
            else
                return (false);
        }

		/// <summary>
		/// Ignores format, content and options and draws only the matrix.
		/// </summary>
		private class CustumBarcodeRenderer : IBarcodeRenderer<Bitmap>
		{
			public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content)
			{
				return RenderMatrix(matrix);
			}

			public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
			{
				return RenderMatrix(matrix);
			} 
		}

		public async static System.Threading.Tasks.Task<Bitmap> GenerateQR(this string QrCodeData, float Width, float Height)
		{
			// Awaiting an already completed task does not yield, so encoding and rendering run
			// synchronously on the caller's thread.
			await System.Threading.Tasks.Task.Delay(0);
			var qrWriter = new BarcodeWriter<Bitmap>();
			qrWriter.Format = BarcodeFormat.QR_CODE;
			qrWriter.Options = new EncodingOptions { Height = (int)Height, Width = (int)Width, Margin = 0 };
			qrWriter.Renderer = new CustumBarcodeRenderer();
			// Spaces become '+' before encoding, so the QR text differs from the input wherever it
			// had spaces.
			QrCodeData = QrCodeData.Replace(" ", "+");
			return qrWriter.Write(QrCodeData);
		}

		private static Bitmap RenderMatrix(BitMatrix matrix)
		{
			Console.WriteLine("Start RenderMatrix at: " + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));

			int height = matrix.Height;
			int width = matrix.Width;
			// One int per module in row-major order at index y * width + x; a 200 by 200 matrix
			// gives 40000 entries.
			var pixels = new int[width * height];
			for (int y = 0; y < height; y++)
			{
				int offset = y * width;
				for (int x = 0; x < width; x++)
				{
					// Set modules are opaque black and clear ones transparent, so whatever lies
					// behind the bitmap shows through.
					pixels[offset + x] = matrix[x, y] ? (int)Android.Graphics.Color.Black : (int)Android.Graphics.Color.Transparent;
				}
			}
			Bitmap bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
			bitmap.SetPixels(pixels, 0, width, 0, 0, width, height);

			Console.WriteLine("End RenderMatrix at: " + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));

			return bitmap;
		}
    } 
            
}
