using System.Globalization;
using System.Threading;
using MILATOR.Wordwall.Localization;
using Xunit;

namespace MILATOR.Tests.Localization
{
    public class LocalizationTests
    {
        [Fact]
        public void TextsFollowTheUserInterfaceCulture()
        {
            var saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru-RU");
                Assert.Equal("Учитель", Resources.ClassTeacher);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("lv-LV");
                Assert.Equal("Skolotājs", Resources.ClassTeacher);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-GB");
                Assert.Equal("Teacher", Resources.ClassTeacher);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }
    }
}
