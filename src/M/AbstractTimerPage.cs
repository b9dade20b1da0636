using System;
using System.Threading;

namespace SVIUpdate.M
{
	public abstract class AbstractTimerPage : NavigationPage
	{
		static readonly object ticking = new object();
		Timer timer;

		public override void Activate()
		{
			base.Activate();
			// TimerService runs immediately, then every 500 ms on a thread-pool thread; a tick that
			// finds another still running is skipped.
			timer = new Timer(_ => {
				if (!Monitor.TryEnter(ticking))
					return;
				try { TimerService(); }
				finally { Monitor.Exit(ticking); }
			}, null, 0, 500);
		}

		public override void Deactivate()
		{
			timer.Dispose();
			timer = null;
			base.Deactivate();
		}

		protected abstract Action TimerService { get; }
	}
}
