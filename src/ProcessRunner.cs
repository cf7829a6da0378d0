/*
 * Runs an external command on a BackgroundWorker thread and turns its end into a typed result: the
 * subclass supplies the command for each start and builds the result from the last exit code
 * through ProduceResult. Start counts, stdout and stderr lines travel as progress reports and are
 * raised as ProcessStarted and OutputReceived. When the worker ends, ProcessCompleted receives the
 * result, or ProcessErrored the exception. KeepProcessAlive restarts the process after each exit
 * until StopProcess cancels the worker and ends the running process.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.ComponentModel;


namespace Radio2MP3Project
{
    public abstract class ProcessRunner<TprocInfo, TResult>
    {
        private const short WAIT_FOR_PROCESS_DEATH_MS = 3000;

        private Process _process;
        private BackgroundWorker _worker = new BackgroundWorker() { WorkerSupportsCancellation = true, WorkerReportsProgress = true };
        /// <summary>
        /// Set while _process holds a started process; EndProcess waits on it so it never acts
        /// before the first start or between a keep-alive exit and the next launch.
        /// </summary>
        private ManualResetEvent _processWillNotLaunchAgain = new ManualResetEvent(false);
        private TprocInfo _procInfo;
        private int _startCount;

        /// <summary>
        /// Cleared to default at the start of each run, written by ProduceResult on the worker
        /// thread and read in the completion handler.
        /// </summary>
        private TResult _result;
        public bool KeepProcessAlive { get; set; }


        public bool Running { get { return _worker.IsBusy; } }


        #region Outward facing Events
        public event Action<int> ProcessStarted = delegate { };
        public event Action<string> OutputReceived = delegate { };
        public event Action<TResult> ProcessCompleted = delegate { };
        public event Action<Exception> ProcessErrored = delegate { };
        #endregion


        public ProcessRunner()
        {
            _worker.DoWork += RunProcess;
            // A start count arrives as an int, an output line as a string.
            _worker.ProgressChanged += (sender, e) => { if (e.UserState is int) ProcessStarted((int)e.UserState); else OutputReceived((string)e.UserState); };
            // The result is read only here, after the worker has finished writing it; on an error
            // ProcessErrored is raised instead and no result is passed.
            _worker.RunWorkerCompleted += (sender, e) =>
                                              {
                                                  if (e.Error == null)
                                                  {
                                                      ProcessCompleted(_result);
                                                  }
                                                  else
                                                  {
                                                      ProcessErrored(e.Error);
                                                  }
                                              };
        }


        /// <summary>
        /// A second call while running returns without effect, so the earlier procInfo stays in
        /// use.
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
            _result = default(TResult);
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
        /// Post-increment reports 0 for the first start and 1, 2 for later restarts; the loop ends
        /// only once a process exits after cancellation was requested.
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
            if (exitCode != 0)
            {
                ReportProgress("Warning - process exited with non zero ExitCode: " + exitCode);
            }

            // ProduceResult sees the exit code of the last process only; in keep-alive mode that
            // is the one running when the stop arrived.
            _result = ProduceResult(exitCode);
            _process.Close();
        }

        /// <summary>
        /// Returns at once when idle; otherwise a foreground thread does the closing so the caller
        /// is not blocked and the application waits for it.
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



        private void StartMonitoredProcess(string path, string args)
        {


            // Thrown on the worker thread, this surfaces through ProcessErrored.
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

            // Output and error lines share one route, so OutputReceived cannot tell them apart.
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
                // With no main window, CloseMainWindow returns false and Kill runs immediately;
                // otherwise the process has 3000 ms to exit before being killed.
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
        /// <summary>
        /// Called once per run after the last process exits; RecorderRunner returns the list of
        /// recorded file names.
        /// </summary>
        protected abstract TResult ProduceResult(int exitCode);
        public static string Quote(string str)
        {
            return "\"" + str + "\"";
        }
        #endregion

        protected virtual void OnBeforeProcessInitialStart(TprocInfo procInfo)
        {
        }
    }
}
