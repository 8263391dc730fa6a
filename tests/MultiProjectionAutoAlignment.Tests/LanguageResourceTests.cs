/*
 * Checks that every public string property of LanguageResource gives non-blank text in Japanese,
 * English and Chinese, and uses the same numbered placeholders as the English text. Each culture
 * is installed through SetInstance, and the previous instance is restored in finally.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using MultiProjectionAutoAlignment.Languages;
using MultiProjectionAutoAlignment.Tests.Support;
using Xunit;

namespace MultiProjectionAutoAlignment.Tests
{
    public class LanguageResourceTests
    {
        [Fact]
        public void EveryTextAnswersInEachLanguageWithTheSamePlaceholders()
        {
            // Reflection picks up every string property, so a newly added text is checked without
            // changing this test.
            var properties = typeof(LanguageResource).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.PropertyType == typeof(string)).ToList();
            Assert.NotEmpty(properties);

            var english = new TestLanguageResource(TestLanguageResource.DictionaryPath("en-US"));
            foreach (var culture in new[] { "ja-JP", "en-US", "zh-CN" })
            {
                var previous = LanguageResource.SetInstance(new TestLanguageResource(TestLanguageResource.DictionaryPath(culture)));
                try
                {
                    foreach (var property in properties)
                    {
                        var text = (string)property.GetValue(LanguageResource.Instance);
                        Assert.False(string.IsNullOrWhiteSpace(text), culture + " lacks " + property.Name);
                        Assert.True(Placeholders(text) == Placeholders((string)property.GetValue(english)),
                            culture + " placeholders differ in " + property.Name);
                    }
                }
                finally { LanguageResource.SetInstance(previous); }
            }
        }

        /// <summary>
        /// Collects the {n} tokens, sorts them and joins them: "{1} of {0}" gives "{0},{1}". Word
        /// order does not matter, but a missing, extra or repeated token does.
        /// </summary>
        private static string Placeholders(string text) =>
            string.Join(",", Regex.Matches(text, @"\{\d+\}").Cast<Match>().Select(m => m.Value).OrderBy(v => v));
    }
}
