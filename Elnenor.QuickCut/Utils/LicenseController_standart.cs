/*
 * Polls a hardware license key on a thread-pool timer and reports its state through two events.
 * Start resets the state and arms a timer that fires at once and then every 15 seconds. The
 * callback runs a full check only on every 20th tick, unless the last check failed, in which case
 * it checks on every tick. Stop disposes the timer, waits briefly for a running callback, then
 * logs out of and disposes the shared key object.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using Aladdin.HASP;
using log4net;

namespace Elnenor.QuickCut.Utils
{
    /// <summary>
    /// A license controller bound to a physical license key.
    /// If the dongle is unplugged the license is reported as invalid.
    /// </summary>
    [Export(typeof(ILicenseController))]
    internal sealed class LicenseController : ILicenseController, IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(LicenseController));

        private ManualResetEvent _shutdownEvent;
        private Timer _timer;
        private int _clock;
        private static readonly Hasp HaspManager = new Hasp();
        private bool _wasInvalid;

        public bool WasInvalid
        {
            get { return _wasInvalid; }
        }

        public void Start()
        {
            // Starting at -1 makes the first tick increment the clock to 0, so a check runs as
            // soon as Start arms the timer.
            _clock = -1;
            _wasInvalid = false;
            _shutdownEvent = new ManualResetEvent(false);
            _timer = new Timer(TimerCallback, null, 0, 15000);
        }

        public event EventHandler LicenseInvalid;

        private void OnLicenseInvalid()
        {
            var handler = LicenseInvalid;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler LicenseValid;

        private void OnLicenseValid()
        {
            var handler = LicenseValid;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void TimerCallback(object e)
        {
            int loopInterval = 20;
            Interlocked.Increment(ref _clock);
            // Example: checks pass through on ticks 0, 20, 40 and so on, so with a 15-second
            // period the key is checked once per 300 seconds while valid.
            _clock %= loopInterval;
            if (_clock != 0 && !WasInvalid)
                return;

            try
            {
                HaspStatus hsResult;

                hsResult = (HaspStatus)CInit.Log(HaspManager, 2);

                // Only the success and must-update statuses count as valid; any other status marks
                // the license invalid.
                bool invalid = (int)hsResult != StatusSuccess && (int)hsResult != StatusMustUpdate;

                if (invalid)
                {
                    _wasInvalid = true;
                    // Raised on every failing check, not only on the change, so handlers may see
                    // it repeatedly; it runs on a timer thread.
                    OnLicenseInvalid();
                }
                else if (WasInvalid)
                {
                    _wasInvalid = false;
                    // LicenseValid is raised only when a check succeeds after an earlier check
                    // failed.
                    OnLicenseValid();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error checking license dongle", ex);
            }
        }

        private const int StatusSuccess = 0;
        private const int StatusMustUpdate = 502;

        public void Stop()
        {
            if (_timer != null)
            {
                _timer.Dispose(_shutdownEvent);
                // The handle is signalled once any running callback has finished, and the wait for
                // it is capped at one second.
                _shutdownEvent.WaitOne(1000);
                _shutdownEvent.Close();
            }

            try
            {
                if (HaspManager != null)
                {
                    if (HaspManager.IsLoggedIn())
                    {
                        HaspManager.Logout();
                    }
                    HaspManager.Dispose();
                }
            }
            catch{}

            if (HaspManager != null)
            {
                GC.SuppressFinalize(HaspManager);
            }
        }

        public void Dispose()
        {
            Stop();
        }

    }
}
