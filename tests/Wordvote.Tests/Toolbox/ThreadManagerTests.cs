using System.Threading;
using MILATOR.Wordvote.Toolbox;
using Xunit;

namespace MILATOR.Tests.Toolbox
{
    public class ThreadManagerTests
    {
        /// <summary>
        /// Job: the background worker (as ServiceManager uses it) runs the work off the calling
        /// thread, on a background thread, as many times as asked.
        /// </summary>
        [Fact]
        public void StartRunsExecuteOnABackgroundThreadTheGivenNumberOfTimes()
        {
            int runs = 0;
            bool offCaller = true, background = true;
            int caller = Thread.CurrentThread.ManagedThreadId;
            var done = new CountdownEvent(2);
            var worker = new ThreadManager(ThreadEnum.Background, 10, 2);
            worker.Execute = (sender, e) =>
            {
                runs++;
                offCaller &= Thread.CurrentThread.ManagedThreadId != caller;
                background &= Thread.CurrentThread.IsBackground;
                done.Signal();
            };

            worker.Start();

            Assert.True(done.Wait(5000));
            Assert.Equal(2, runs);
            Assert.True(offCaller);
            Assert.True(background);
        }
    }
}
