/*
 * Runs one board update on a background thread when the page activates, exposing each stage as a
 * notifying flag: connected, status ready, update finished and session closed. Next stays disabled
 * until the thread ends, after success or after a failure message. Deactivate aborts the thread.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using SVIUpdate.SVIUSB;

namespace SVIUpdate.M
{
	public sealed class UpdateProgressPage : NavigationPage
	{
		public bool IsConnected
		{
			get
			{
				return GetValue(() => IsConnected);
			}

			private set
			{
				SetValue(() => IsConnected, value);
			}
		}

		public bool IsStatusSuccess
		{
			get
			{
				return GetValue(() => IsStatusSuccess);
			}

			private set
			{
				SetValue(() => IsStatusSuccess, value);
			}
		}

		public bool IsUpdateFinish
		{
			get
			{
				return GetValue(() => IsUpdateFinish);
			}

			private set
			{
				SetValue(() => IsUpdateFinish, value);
			}
		}

		public bool IsDisConnected
		{
			get
			{
				return GetValue(() => IsDisConnected);
			}

			private set
			{
				SetValue(() => IsDisConnected, value);
			}
		}
		/// <summary>
		/// Created anew on each Activate; Deactivate assumes Activate ran first.
		/// </summary>
		Thread thread = null;
		public override void Activate()
		{
			base.Activate();
			// Resets every flag so a revisited page starts again from the first stage.
			this.CanGoNext = false;
			IsConnected = false;
			IsStatusSuccess = false;
			IsUpdateFinish = false;
			IsDisConnected = false;
			thread = new Thread(Update);
			thread.Start();
		}

		public override void Deactivate()
		{
			thread.Abort();
			base.Deactivate();
		}

		private void Update()
		{
			// The End in the outer finally closes this Init and any Init repeated by the retry
			// loop.
			CAPI.Init();
			try
			{
				uint result;
				var opened = false;
				// Open is retried until it returns NORMAL or ERROR_MULTIOPEN. ERROR_DEVOPEN restarts
				// the library and retries with no delay or limit, and any other code aborts.
				while (!opened)
				{
					result = CAPI.Open(SVIBoard.ApplicationType);
					switch (result)
					{
						case CAPI.SVIUSB20_RET_NORMAL:
							opened = true;
							break;
						case CAPI.SVIUSB20_RET_ERROR_DEVOPEN:
							CAPI.End();
							CAPI.Init();
							break;
						// An already open session is treated as usable.
						case CAPI.SVIUSB20_RET_ERROR_MULTIOPEN:
							opened = true;
							break;
						case CAPI.SVIUSB20_RET_ERROR_PARAMETER:
							throw new Exception(result.ToString("X8"));
						default:
							throw new Exception(result.ToString("X8"));
					}
				}
				IsConnected = true;
				try
				{
					// Polls GetStatus every 500 ms until ulOPStatus is 0; any non-NORMAL return
					// aborts the update.
					while (true)
					{
						CAPI.GET_STATUS s = new CAPI.GET_STATUS();
						result = CAPI.GetStatus(ref s);
						switch (result)
						{
							case CAPI.SVIUSB20_RET_NORMAL:
								break;
							default:
								throw new Exception(result.ToString("X8"));
						}
						Console.WriteLine("Status = {0:X8}", s);
						if (s.ulOPStatus == 0)
						{
							break;
						}
						Thread.Sleep(500);
					}
					IsStatusSuccess = true;
					// Uses the target and data set on SVIBoard beforehand; an unsupported target
					// throws and lands in the catch below.
					result = SVIBoard.Update();
					switch (result)
					{
						case CAPI.SVIUSB20_RET_NORMAL:
							break;
						default:
							throw new Exception(result.ToString("X8"));
					}

					// Waits after a successful update before reporting finish: 1 s for Pll, 10 s
					// for every other target.
					if (SVIBoard.CurrentUpdateTarget == SVIBoard.UpdateTarget.Pll)
					{
						Thread.Sleep(1000);
					}
					else
					{
						Thread.Sleep(10000);
					}
					IsUpdateFinish = true;
				}
				finally
				{
					CAPI.Close(SVIBoard.ApplicationType);
				}
			}
			catch
			{
				// Any exception ends here; the message says the update failed and asks the user to
				// start over from the beginning.
				MessageBox.Show("アップデートは失敗しました。\nもう一度はじめからやり直して下さい。");
			}
			finally
			{
				CAPI.End();
				IsDisConnected = true;
			}
			// Reached after success and after a caught failure.
			this.CanGoNext = true;
		}
	}
}
