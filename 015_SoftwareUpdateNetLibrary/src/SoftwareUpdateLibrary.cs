/*
 * Public entry point that runs the version check and then the info check. StartSync runs them on
 * the calling thread, and StartAsync runs them on a BackgroundWorker. Both paths copy the
 * constructor values into a fresh WebRequestData and share CheckingProcess, which feeds one
 * UpdateEventArgs through both checkers. The async path calls the notify handler only when a run
 * ends without cancellation or an unhandled exception. Stop asks a running worker to cancel, and
 * the finalizer calls Stop.
 */
using System;
using System.ComponentModel;

namespace SoftwareUpdateNetLibrary
{
    public class SoftwareUpdateLibrary : ISoftwareUpdateLibrary
    {
        /// <summary>
        /// Null when idle; a new worker is created for each StartAsync run and cleared in
        /// BackgroundWorkerCompleted.
        /// </summary>
        private BackgroundWorker _bkgWorker;
        private readonly string _id;
        private readonly string _locale;
        private readonly Version _version;
        private readonly DateTime _lastInfo;
        private readonly EventHandler _notify;

        public SoftwareUpdateLibrary(string id, string locale, Version vers, DateTime lastInfo, EventHandler notify)
        {
            _id = id;
            _locale = locale;
            _version = vers;
            _lastInfo = lastInfo;
            // Adding to the empty delegate field just stores notify; a null notify leaves the
            // field null, so no callback is ever made.
            _notify += notify;
        }

        ~SoftwareUpdateLibrary()
        {
            Stop();
        }

        /// <summary>
        /// Stop checking for updates.
        /// </summary>
        public void Stop()
        {
            // Cancellation is cooperative: CheckingProcess sees it only between the two checks, so
            // a request already in progress still finishes.
            if (_bkgWorker != null && _bkgWorker.IsBusy)
            {
                _bkgWorker.CancelAsync();
            }
        }
        
        /// <summary>
        /// StartAsync checking for updates.
        /// </summary>
        public void StartAsync()
        {
            // A second call while a run is busy is ignored rather than starting a parallel check.
            if (_bkgWorker != null && _bkgWorker.IsBusy)
            {
                return;
            }
            _bkgWorker = new BackgroundWorker {WorkerSupportsCancellation = true};
            _bkgWorker.DoWork += BackgroundWorkerDoWork;
            _bkgWorker.RunWorkerCompleted += BackgroundWorkerCompleted;
            var requestData = new WebRequestData
            {
                Id = _id,
                Locale = _locale,
                Vers = _version,
                LastInfo = _lastInfo
            };
            _bkgWorker.RunWorkerAsync(requestData);
        }
                
        /// <summary>
        /// Check for updates synchronously and return the result.
        /// </summary>
        public IUpdateEventArgs StartSync()
        {
            var requestData = new WebRequestData
            {
                Id = _id,
                Locale = _locale,
                Vers = _version,
                LastInfo = _lastInfo
            };
            // Passing a null worker skips the cancellation test, so the null event args are never
            // touched on this path.
            return CheckingProcess(null, null, requestData);
        }

        /// <summary>
        /// BackgroundWorkerDoWork function.
        /// </summary>
        private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            var data = e.Argument as WebRequestData;
            var worker = sender as BackgroundWorker;
            if (data == null || worker == null)
            {
                return;
            }
            e.Result = CheckingProcess(worker, e, data);
        }

        /// <summary>
        /// Runs the version and info checks and collects their results.
        /// </summary>
        private IUpdateEventArgs CheckingProcess(BackgroundWorker worker, DoWorkEventArgs e, WebRequestData data)
        {
            var result = new UpdateEventArgs();
            // The version check runs first, then the info check; both write into the same result
            // object.
            var senders = new AWebSender[] { new WebCheckerVersion(data), new WebCheckerInfo(data) };
            foreach (var sender in senders)
            {
                if (worker != null && worker.CancellationPending)
                {
                    e.Cancel = true;
                    return null;
                }
                try
                {
                    sender.Check(ref result);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    // Any thrown failure (network, XML, or date or version parsing) becomes error
                    // code 0, and the loop goes on to the next checker, so a later failure
                    // replaces an earlier error.
                    result.Error = new WebErrorData {Code = 0, Message = ex.Message};
                }
                
            }
            return result;
        }

        /// <summary>
        /// BackgroundWorkerCompleted function.
        /// </summary>
        private void BackgroundWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _bkgWorker = null;
            // RunWorkerCompletedEventArgs.Result throws when the run was cancelled or failed, so
            // those cases must be tested before it is read.
            if (e.Cancelled || e.Error != null)
            {
                return;
            }
            var result = e.Result as UpdateEventArgs;
            if (result == null)
            {
                return;
            }
            if (_notify != null)
            {
                // The result goes out typed as EventArgs; handlers can cast it to the public
                // IUpdateEventArgs.
                _notify(this, result);
            }
        }
    }
}
