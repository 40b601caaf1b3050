// Stand-in for Android.Content.Res (Mono.Android): resources looked up in the app's Resource class and values XML.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;

namespace Android.Content.Res
{
    /// <summary>
    /// Resources read values from XML files and scale every dimension by density, whatever its
    /// unit.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        public static readonly Resources Instance = new Resources();

        public int GetIdentifier(string name, string defType, string defPackage) => Device.ResourceId(defType, name);

        readonly Dictionary<string, Dictionary<string, string>> values = new();
        /// <summary>A value of Resources/values-LANG/*.xml (the device's language) or else of
        /// Resources/values/*.xml, by kind and name ("string", "color", "dimen", ...).</summary>
        public string Value(string kind, string name)
        {
            var lang = Java.Util.Locale.Default.Language;
            Dictionary<string, string> v;
            lock (values)
                if (!values.TryGetValue(lang, out v))
                {
                    values[lang] = v = new Dictionary<string, string>();
                    foreach (var dir in new[] { "values-" + lang, "values" }.Select(d => Path.Combine(Device.ResourcesDir, d)).Where(Directory.Exists))
                        foreach (var f in Directory.GetFiles(dir, "*.xml"))
                            foreach (var e in XDocument.Load(f).Root.Elements())
                                v.TryAdd((e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName) + "/" + (string)e.Attribute("name"), e.Value);
                }
            return v.TryGetValue(kind + "/" + name, out var r) ? r : null;
        }

        string Value(int id) { var (kind, name) = Device.ResourceName(id); return name == null ? null : Value(kind, name); }
        public int GetColor(int id) => Graphics.Color.ParseColor(Value(id) is string s && s.StartsWith("#") ? s : "#000000").ToArgb();
        /// <summary>
        /// Only the leading digits and dots are read, so the unit suffix is dropped; "12sp" and
        /// "12px" both give 12 times the density, unlike Android, which converts by unit.
        /// </summary>
        public float GetDimension(int id) => float.TryParse(new string((Value(id) ?? "0").TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out var d) ? d * DisplayMetrics.Density : 0;
        public int GetDimensionPixelSize(int id) => (int)GetDimension(id);
        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();
    }
}
