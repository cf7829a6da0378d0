/*
 * Runs an external command on a BackgroundWorker thread and relays it as events: ProcessStarted
 * with a start count, OutputReceived for each stdout or stderr line, then ProcessCompleted or
 * ProcessErrored when the worker ends. A subclass builds the executable and arguments for every
 * start through GetCommandFromProcInfo. With KeepProcessAlive set, the process is restarted after
 * each exit until the worker is cancelled; otherwise it runs once. StopProcess cancels the worker,
 * then waits on a reset event for a started process before closing or killing it.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.ComponentModel;


namespace Radio2MP3Project
{
    public abstract class PlayProcessRunner<TprocInfo>
    {
        private const short WAIT_FOR_PROCESS_DEATH_MS = 3000;

        private Process _process;
        private BackgroundWorker _worker = new BackgroundWorker() { WorkerSupportsCancellation = true, WorkerReportsProgress = true };
        /// <summary>
        /// Signalled once _process holds a started process, and cleared while a run begins or a
        /// keep-alive restart is pending, so EndProcess waits for a process it can stop.
        /// </summary>
        private ManualResetEvent _processWillNotLaunchAgain = new ManualResetEvent(false);
        private TprocInfo _procInfo;
        private int _startCount;

        public bool KeepProcessAlive { get; set; }


        public bool Running { get { return _worker.IsBusy; } }


        #region Outward facing Events
        public event Action<int> ProcessStarted = delegate { };
        public event Action<string> OutputReceived = delegate { };
        public event Action<Exception> ProcessErrored = delegate { };
        public event Action ProcessCompleted = delegate { };
        #endregion


        public PlayProcessRunner()
        {
            _worker.DoWork += RunProcess;
            // A start count arrives as an int, an output line as a string.
            _worker.ProgressChanged += (sender, e) => { if (e.UserState is int) ProcessStarted((int)e.UserState); else OutputReceived((string)e.UserState); };
            // e.Error carries any exception thrown on the worker thread, such as the
            // ArgumentException for an empty path or a failure in Process.Start.
            _worker.RunWorkerCompleted += (sender, e) =>
                                              {
                                                  if (e.Error == null)
                                                  {
                                                      ProcessCompleted();
                                                  }
                                                  else
                                                  {
                                                      ProcessErrored(e.Error);
                                                  }
                                              };
        }


        /// <summary>
        /// Ignored while a run is in progress; clearing the event makes a StopProcess issued during
        /// startup wait for the process.
        /// </summary>
        public void RunProcess(TprocInfo procInfo)
        {
            if (Running) return;

            _procInfo = procInfo;
            _processWillNotLaunchAgain.Reset();
            _worker.RunWorkerAsync();
        }

        private void RunProcess(object sender, DoWorkEventArgs e)
        {
            _startCount = 0;
            OnBeforeProcessInitialStart(_procInfo);
            if (KeepProcessAlive) KeepProcessAliveMonitor();
            else WaitForProcessExitMonitor();
        }

        private void WaitForProcessExitMonitor()
        {
            StartMonitoredProcess();
            _worker.ReportProgress(0, 0);
            _processWillNotLaunchAgain.Set();
            _process.WaitForExit();
            MonitoredProcessEnded();
        }

        /// <summary>
        /// Cancellation is checked only after a process exits, so a stop relies on EndProcess
        /// ending the current one; starts report counts 0, 1, 2 and so on.
        /// </summary>
        private void KeepProcessAliveMonitor()
        {
            while (!_worker.CancellationPending)
            {
                StartMonitoredProcess();
                _worker.ReportProgress(0, _startCount++);
                _processWillNotLaunchAgain.Set();
                _process.WaitForExit();
                _processWillNotLaunchAgain.Reset();
            }

            _processWillNotLaunchAgain.Set();
            MonitoredProcessEnded();
        }

        private void StartMonitoredProcess()
        {
            string path, args;
            this.GetCommandFromProcInfo(_procInfo, out path, out args);
            StartMonitoredProcess(path, args);
        }


        private void MonitoredProcessEnded()
        {
            int exitCode = _process.ExitCode;
            // A non-zero exit is reported as an output line rather than an error, so the run still
            // ends through ProcessCompleted.
            if (exitCode != 0)
            {
                ReportProgress("Warning - process exited with non zero ExitCode: " + exitCode);
            }

            _process.Close();
        }

        /// <summary>
        /// CancelAsync only sets a flag, so the process is ended on a new foreground thread,
        /// leaving the caller unblocked and the application alive until that thread finishes.
        /// </summary>
        public void StopProcess()
        {
            if (!_worker.IsBusy) return;

            _worker.CancelAsync();

            Thread endProcess = new Thread(EndProcess);
            endProcess.IsBackground = false;
            endProcess.Start();
            
        }

        private void EndProcess()
        {
            _processWillNotLaunchAgain.WaitOne();
            CloseOrKillProcess();
        }


                #region process methods



        /// <summary>
        /// Redirecting standard input, output and error requires UseShellExecute to be false; a
        /// null or empty path throws before anything starts.
        /// </summary>
        private void StartMonitoredProcess(string path, string args)
        {


            if (String.IsNullOrEmpty(path))
            {
                throw new ArgumentException("No path specified for process");
            }

            // The previous process of a keep-alive loop is released before it is replaced.
            if (_process != null) _process.Close();
            _process = new Process
            {
                EnableRaisingEvents = true,
                StartInfo =
                {
                    FileName = path,
                    Arguments = args,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                }
            };

            // Each line goes through the worker's progress report; the null Data sent at end of
            // stream reaches OutputReceived as null.
            _process.OutputDataReceived += (sender, e) => ReportProgress(e.Data);
            _process.ErrorDataReceived += (sender, e) => ReportProgress(e.Data);

            _process.Start();
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
        }

        private void CloseOrKillProcess()
        {
            try
            {
                // CloseMainWindow returns false when the process has no main window, and then it
                // is killed at once; otherwise it gets up to 3000 ms to exit.
                if(!_process.CloseMainWindow() || !_process.WaitForExit(WAIT_FOR_PROCESS_DEATH_MS)) _process.Kill();
            }
            catch
            {
                //swallow others!
            }
        }

        #endregion process methods

        #region helper methods

        protected void ReportProgress(string str)
        {
            _worker.ReportProgress(0, str);
        }
        protected abstract void GetCommandFromProcInfo(TprocInfo procInfo, out string path, out string args);
        public static string Quote(string str)
        {
            return "\"" + str + "\"";
        }
        #endregion

        /// <summary>
        /// Runs once per RunProcess on the worker thread before the first start, not on keep-alive
        /// restarts.
        /// </summary>
        protected virtual void OnBeforeProcessInitialStart(TprocInfo procInfo)
        {
        }
    }
}
