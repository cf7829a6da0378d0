/*
 * Drives RecorderRunner with MPlayer against a local StreamServer. The tests check that a
 * recording lands in a time-stamped .mp3 in the requested directory, holding the served bytes, and
 * that KeepProcessAlive restarts into new files until stopped. They also check that the argument
 * template reaches MPlayer and that MPlayer's error lines and a bad program path are reported.
 * Each test gets its own server and temporary directory, both removed by Dispose, and
 * ProcessCompleted hands over the list of file names written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Radio2MP3Project.Tests
{
    public class RecorderRunnerTests : IDisposable
    {
        // The main window's recording template.
        private const string DEFAULT_ARGS = "{url}-cache 2048 -dumpstream -dumpfile {out}";
        private StreamServer _server = new StreamServer();
        private string _dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private RecorderRunner _runner = new RecorderRunner();
        private List<string> _result;
        private ManualResetEventSlim _completed = new ManualResetEventSlim();

        public RecorderRunnerTests()
        {
            Directory.CreateDirectory(_dir);
            // _completed is set only after _result is assigned, so a test that waits on it reads
            // the final list.
            _runner.ProcessCompleted += names => { _result = names; _completed.Set(); };
        }

        public void Dispose()
        {
            _server.Dispose();
            // Deletes recursively, so every recorded file goes with the directory.
            Directory.Delete(_dir, true);
        }

        private void Run(RecordInfo info)
        {
            // The context is set on the calling thread right before RunProcess, so each test's
            // events run inline on the thread that raises them.
            SynchronizationContext.SetSynchronizationContext(new InlineContext());
            _runner.RunProcess(info);
        }

        private static void AssertStamped(string stem, string fileName)
        {
            // Accepts the stem, a dash, then digit groups of four, two and two joined by dots, a
            // dash, one or two digits, then groups of two, two and three, and .mp3.
            Assert.Matches("^" + Regex.Escape(stem) + @"-\d{4}\.\d\d\.\d\d-\d{1,2}\.\d\d\.\d\d\.\d{3}\.mp3$", Path.GetFileName(fileName));
        }

        [Fact]
        public void RecordsTheWholeStreamIntoAStampedFile()
        {
            // The name "media" has no extension, yet AssertStamped expects .mp3 after the stamp.
            Run(new RecordInfo("mplayer", DEFAULT_ARGS, _server.Url("/station"), Path.Combine(_dir, "media")));

            // The runner must finish by itself here, since StopProcess is never called.
            Assert.True(_completed.Wait(30000));
            string file = Assert.Single(_result);
            Assert.Equal(_dir, Path.GetDirectoryName(file));
            AssertStamped("media", file);
            // Byte-for-byte equality shows the dump wrote the served body unchanged.
            Assert.Equal(_server.Body, File.ReadAllBytes(file));
        }

        [Fact]
        public void TimedRecordingRestartsIntoNewFilesUntilStopped()
        {
            // With KeepProcessAlive, the runner starts MPlayer again each time it ends, into a
            // newly stamped file.
            _runner.KeepProcessAlive = true;
            List<SynchronizationContext> startedIn = new List<SynchronizationContext>();
            // Stopping on the start that reports count 2 still yields three files, the first two
            // complete, as the assertions below expect.
            _runner.ProcessStarted += count => { startedIn.Add(SynchronizationContext.Current); if (count == 2) _runner.StopProcess(); };

            // "show.mp3" keeps the stem "show"; the stamp goes between it and the extension.
            Run(new RecordInfo("mplayer", DEFAULT_ARGS, _server.Url("/station"), Path.Combine(_dir, "show.mp3")));

            Assert.True(_completed.Wait(60000));
            // Distinct makes sure no restart reused an earlier file name.
            Assert.Equal(3, _result.Distinct().Count());
            foreach (string file in _result) AssertStamped("show", file);
            // The first two runs ended by themselves, with the whole stream written.
            Assert.Equal(_server.Body, File.ReadAllBytes(_result[0]));
            Assert.Equal(_server.Body, File.ReadAllBytes(_result[1]));
            // Each start reaches the caller through its context, as the other events do.
            Assert.All(startedIn, context => Assert.IsType<InlineContext>(context));
        }

        [Fact]
        public void TheRecorderArgumentsGivenReachMPlayer()
        {
            ManualResetEventSlim cacheSet = new ManualResetEventSlim();
            // Seeing 1024 here, rather than the 2048 of DEFAULT_ARGS, shows that the template
            // given was the one used.
            _runner.OutputReceived += line => { if (line == "Cache size set to 1024 KBytes") cacheSet.Set(); };

            Run(new RecordInfo("mplayer", "{url}-cache 1024 -dumpstream -dumpfile {out}", _server.Url("/station"), Path.Combine(_dir, "media")));

            Assert.True(_completed.Wait(30000));
            Assert.True(cacheSet.Wait(10000));
            Assert.Equal(_server.Body, File.ReadAllBytes(Assert.Single(_result)));
        }

        [Fact]
        public void ReportsMPlayersErrorLines()
        {
            // /missing is the one path StreamServer answers with 404.
            string url = _server.Url("/missing");
            ManualResetEventSlim failed = new ManualResetEventSlim();
            // Only the start of the line is compared, and a null line is skipped.
            _runner.OutputReceived += line => { if (line != null && line.StartsWith("Failed to open " + url)) failed.Set(); };

            Run(new RecordInfo("mplayer", DEFAULT_ARGS, url, Path.Combine(_dir, "media")));

            // No completion is awaited, because the test only needs the error line to arrive.
            Assert.True(failed.Wait(10000));
        }

        [Fact]
        public void AnEmptyPathIsReportedAsAnError()
        {
            Exception error = null;
            ManualResetEventSlim errored = new ManualResetEventSlim();
            _runner.ProcessErrored += e => { error = e; errored.Set(); };

            // An empty program path must come back through ProcessErrored as an ArgumentException;
            // an exception thrown from RunProcess would fail the test instead.
            Run(new RecordInfo("", DEFAULT_ARGS, _server.Url("/station"), Path.Combine(_dir, "media")));

            Assert.True(errored.Wait(10000));
            Assert.IsType<ArgumentException>(error);
        }
    }
}
