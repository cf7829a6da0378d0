using System.Threading;

namespace Radio2MP3Project.Tests
{
    /// <summary>
    /// Stands in for the UI thread's context: runs the runners' events at once on the thread that
    /// raises them. Under Mono the thread pool does not run queued events while MPlayer's output
    /// readers wait, so a line would reach OutputReceived only after MPlayer exits.
    /// </summary>
    class InlineContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state)
        {
            d(state);
        }
    }
}
