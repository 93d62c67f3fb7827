/*
 * Checks that user-interface texts from two resource sets switch with the thread's UI culture, and
 * that a locale id written to the settings reads back unchanged. Each test saves the value it
 * changes and restores it in a finally block, so other tests see the state they started with.
 */
using System.Globalization;
using System.Threading;
using MILATOR.Wordvote.Application;
using MILATOR.Wordwall.Localization;
using Xunit;
using WordvoteResources = MILATOR.Wordvote.Properties.Resources;

namespace MILATOR.Tests.Localization
{
    /// <summary>
    /// xUnit runs the classes of one named collection one at a time, so the settings and shared
    /// application state changed here are never changed by another test at once.
    /// </summary>
    [Collection("WordvoteApp")]
    public class LocalizationTests
    {
        [Fact]
        public void TextsFollowTheUserInterfaceCulture()
        {
            // Saved so that a failing assertion cannot leave the last culture set on the thread
            // for whatever runs on it next.
            var saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // Each culture is set before both resource reads, so both resource sets must
                // follow the same CurrentUICulture.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru-RU");
                Assert.Equal("Учитель", Resources.ClassTeacher);
                Assert.Equal("Участники", WordvoteResources.ParticipantsWindowTitle);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("lv-LV");
                Assert.Equal("Skolotājs", Resources.ClassTeacher);
                Assert.Equal("Dalībnieki", WordvoteResources.ParticipantsWindowTitle);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-GB");
                Assert.Equal("Teacher", Resources.ClassTeacher);
                Assert.Equal("Participants", WordvoteResources.ParticipantsWindowTitle);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }

        [Fact]
        public void LocaleIdRoundTripsThroughTheSettings()
        {
            // LocaleId is stored in the application settings rather than on the test object, so
            // the previous value is put back in the finally block.
            int saved = SettingsManager.LocaleId;
            try
            {
                SettingsManager.LocaleId = 1062;
                Assert.Equal(1062, SettingsManager.LocaleId);
            }
            finally
            {
                SettingsManager.LocaleId = saved;
            }
        }
    }
}
