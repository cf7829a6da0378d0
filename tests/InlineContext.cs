using System.Threading;

namespace Radio2MP3Project.Tests
{
    /// <summary>
    /// Stands in for the UI thread's context: runs the runners' events at once on the thread that
    /// raises them, with this context as the current one while they run. Under Mono the thread
    /// pool does not run queued events while MPlayer's output readers wait, so a line would reach
    /// OutputReceived only after MPlayer exits.
    /// </summary>
    class InlineContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state)
        {
            SynchronizationContext raiser = Current;
            SetSynchronizationContext(this);
            d(state);
            SetSynchronizationContext(raiser);
        }
    }
}
