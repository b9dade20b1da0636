using System;
using System.Threading;

namespace SVIUpdate.M
{
	public abstract class AbstractTimerPage : NavigationPage
	{
		Timer timer;

		public override void Activate()
		{
			base.Activate();
			// TimerService runs immediately, then every 500 ms on a thread-pool thread.
			timer = new Timer(_ => TimerService(), null, 0, 500);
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
