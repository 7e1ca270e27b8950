/*
 * Checks that Resources strings format as expected and that, with Culture set to ja-JP, the
 * English text still comes back. It also checks that every public static string property is
 * non-empty.
 */
using System.Globalization;
using System.Reflection;
using CommunicationUtility.Properties;
using Xunit;

namespace CommunicationUtility.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void EveryMessageComesFromTheEmbeddedResourceAlsoWithACultureSet()
        {
            Assert.Equal("Write OK [3 bytes]", string.Format(Resources.ERR_MSG_WRITESUCCESS, 3));

            Resources.Culture = new CultureInfo("ja-JP");
            try
            {
                Assert.Equal("Continue closing printer?", Resources.WARN_MSG_EXITCONTINUE);
                // Reflection visits each public static property, and non-string ones such as
                // Culture are skipped.
                foreach (var property in typeof(Resources).GetProperties(BindingFlags.Public | BindingFlags.Static))
                {
                    if (property.PropertyType == typeof(string))
                        Assert.False(string.IsNullOrEmpty((string)property.GetValue(null)), property.Name);
                }
            }
            finally
            {
                // Culture is static, so it is reset here to keep ja-JP from leaking into other
                // tests.
                Resources.Culture = null;
            }
        }
    }
}
