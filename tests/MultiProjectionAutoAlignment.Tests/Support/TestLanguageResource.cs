using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MultiProjectionAutoAlignment.Languages;

namespace MultiProjectionAutoAlignment.Tests.Support
{
    /// <summary>
    /// Test helper: a LanguageResource that answers from a language dictionary file read as XML,
    /// because WPF (Application.Current) does not exist under Mono. Without a file it reads the
    /// en-US dictionary copied next to the test assembly, or answers the key itself.
    /// </summary>
    public class TestLanguageResource : LanguageResource
    {
        private static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>
        /// The texts by key; null means every key answers itself. A given file must exist.
        /// </summary>
        public IReadOnlyDictionary<string, string> Texts { get; }

        public TestLanguageResource(string dictionaryPath = null)
        {
            if (dictionaryPath != null) Texts = Load(dictionaryPath);
            else if (File.Exists(DictionaryPath("en-US"))) Texts = Load(DictionaryPath("en-US"));
        }

        /// <summary>
        /// Installs the default instance unless a TestLanguageResource is already installed.
        /// </summary>
        public static LanguageResource Install()
        {
            if (!(Instance is TestLanguageResource)) LanguageResource.SetInstance(new TestLanguageResource());
            return Instance;
        }

        /// <summary>
        /// The dictionary file of the culture (ja-JP, en-US, zh-CN) as copied to the test output.
        /// </summary>
        public static string DictionaryPath(string cultureName) =>
            Path.Combine(Path.GetDirectoryName(typeof(TestLanguageResource).Assembly.Location),
                "Languages", $"LanguageResource.{cultureName}.xaml");

        /// <summary>
        /// Reads the sys:String entries of a ResourceDictionary file, by x:Key.
        /// </summary>
        public static Dictionary<string, string> Load(string path) =>
            XDocument.Load(path).Root.Elements()
                .Where(e => e.Attribute(XamlNamespace + "Key") != null)
                .ToDictionary(e => e.Attribute(XamlNamespace + "Key").Value, e => e.Value);

        protected override string FindResource(string key)
        {
            if (Texts is null) return key;
            return Texts.TryGetValue(key, out var text) ? text : null;
        }
    }
}
