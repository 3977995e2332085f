/*
 * Drives a periodic refresh loop. Connect starts a one-shot timer that fires at once, and each
 * tick raises OnRefreshData and then re-arms itself after the current delay. Disconnect disposes
 * the timer. The timer, delay and lock are static, so every instance shares one loop.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout;
using System;
using System.Threading;

namespace Caldaria.WorkOrganizer.DataLayout.SimpleSynchonizationClient
{
	public class SimpleSynchronizationClient : BaseClass, ISimpleSynchronizationClient
	{
		public event EventHandler<object> OnRefreshData;

		public event EventHandler<object> OnConnected;

		public event EventHandler<object> OnDisconnected;

		private static bool _synchronize = true;
		private static readonly object _locker = new object();
		/// <summary>
		/// Read at each re-arm, so a change made through SetRefreshTimeDelay applies from the next
		/// tick; for example, 1000 gives one second between the end of one tick and the start of
		/// the next.
		/// </summary>
		public static int _refreshTimeDelay = 1000;
		private static Timer _timer;

		#region constructor

		public SimpleSynchronizationClient()
		{
		}

		#endregion constructor

		#region functions

		public bool Connect(int refreshTimeDelay = 1000)
		{
			try
			{

				_refreshTimeDelay = refreshTimeDelay;
				// The timer is created disarmed and then started with a due time of 0, so the
				// first refresh runs at once with no period; each later tick is scheduled singly
				// by the callback.
				_timer = new Timer(SynchronizePacketsForStandaloneModus, null, Timeout.Infinite, Timeout.Infinite);
				_timer.Change(0, Timeout.Infinite);

				if (OnConnected != null)
				{
					OnConnected.Invoke(this, string.Empty);
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		private void SynchronizePacketsForStandaloneModus(object state)
		{
			lock (_locker)
			{
				if (OnRefreshData != null)
				{
					OnRefreshData?.Invoke(this, string.Empty);
				}

				try
				{
					// Re-arming only after the handlers finish keeps ticks from overlapping and
					// measures the delay from the end of each tick.
					_timer.Change(_refreshTimeDelay, Timeout.Infinite);
				}
				catch (ObjectDisposedException)
				{
					// Disconnect disposed the timer while this tick was queued or running.
				}
			}
		}

		public bool Disconnect()
		{
			_synchronize = false;

			try
			{
				// If Connect was never called the timer is null, so this throws and Disconnect
				// returns false without raising OnDisconnected.
				_timer.Dispose();

				OnDisconnected?.Invoke(this, string.Empty);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public bool SetRefreshTimeDelay(int refreshTimeDelay)
		{
			try
			{
				_refreshTimeDelay = refreshTimeDelay;

				return true;
			}
			catch
			{
				return false;
			}
		}

		#endregion functions
	}
}
