/*
 * Plays a locally served ten-second WAV through MPlayer and checks three things: that the runner
 * reports playback, that StopProcess ends it well before the audio would, and that ProcessStarted
 * runs under the caller's synchronization context. The handlers are attached first, and the
 * context is set just before RunProcess.
 */
using System.Diagnostics;
using System.Threading;
using Xunit;

namespace Radio2MP3Project.Tests
{
    public class PlayerRunnerTests
    {
        [Fact]
        public void PlaysTheStationUntilStopped()
        {
            using (StreamServer server = new StreamServer())
            {
                string url = server.Url("/station.wav");
                PlayerRunner runner = new PlayerRunner();
                ManualResetEventSlim playing = new ManualResetEventSlim();
                ManualResetEventSlim completed = new ManualResetEventSlim();
                SynchronizationContext startedIn = null;
                runner.ProcessStarted += count => startedIn = SynchronizationContext.Current;
                // The line waited for is the one MPlayer prints for this exact URL once it starts
                // playing.
                runner.OutputReceived += line => { if (line == "Playing " + url + ".") playing.Set(); };
                runner.ProcessCompleted += () => completed.Set();
                SynchronizationContext.SetSynchronizationContext(new InlineContext());
                Stopwatch clock = Stopwatch.StartNew();

                runner.RunProcess(new PlayInfo("mplayer", "-ao null {url}", url));

                // Each wait is bounded at five seconds, so a hung MPlayer fails the test instead
                // of stalling it.
                Assert.True(playing.Wait(5000));
                runner.StopProcess();
                Assert.True(completed.Wait(5000));
                // ProcessStarted reaches the caller through its context, as the other events do.
                Assert.IsType<InlineContext>(startedIn);
                // The served audio lasts ten seconds.
                Assert.True(clock.ElapsedMilliseconds < 10000);
            }
        }
    }
}
