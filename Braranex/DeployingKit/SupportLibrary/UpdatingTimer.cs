/*
 * Polls every 15 seconds. Once at least the configured number of minutes has passed since the last
 * check, it asks the updating service for an asynchronous update check, unless a check or an
 * update is already running. Start sets the interval and resets the reference time, and Stop
 * pauses polling. Dispose stops and releases the timer and drops the service reference, after
 * which IsRunning reports false. The same file holds a helper that clears temporary installation
 * data by age or by a marker file.
 */
using System;
using System.IO;
using System.Timers;
using Braranex.SDK;


namespace Braranex.DeployingKit.SupportLibrary
{
	internal class UpdatingTimer : IDisposable
	{
		private DateTime _latestCheck = default(DateTime);
		private int _checkInterval = default(int);
		private bool _internalTimerTickInProgress = false;
		private Timer _internalTimer = null;
		private UpdatingService _updatingService = null;
		private Boolean _disposed = false;

		#region Class constructors

		public UpdatingTimer(UpdatingService updatingService)
		{
			// The reference time is cut to the whole minute, so intervals count from minute
			// boundaries rather than from the exact second.
			this._latestCheck = getTimeAtMinute(DateTime.Now);
			this._updatingService = updatingService;
			// The 15-second tick only samples the clock; the real interval is the minute count
			// compared in the handler.
			this._internalTimer = new Timer(15000);
			this._internalTimer.Elapsed += internalTimer_Elapsed;
		}

		public void Dispose()
		{
			if (_disposed) { return; }
			this.Stop();
			this._internalTimer.Dispose();
			this._internalTimer = null;
			this._updatingService = null;
			_disposed = true;
		}

		#endregion


		#region Public methods

		public bool IsRunning { get { return !_disposed && this._internalTimer.Enabled; } }

		public void UpdateSettings(UpdatingService updatingService)
		{
			Boolean internalTimerActive = false;
			// The service is replaced only while the timer is enabled. A stopped timer keeps its
			// previous service, and a running one is restarted after the swap.
			if (this._internalTimer.Enabled) { this._internalTimer.Stop(); this._updatingService = updatingService; internalTimerActive = true; }
			if (internalTimerActive) { this._internalTimer.Start(); }
		}

		public void Start(int checkInterval)
		{
			// Stopping first lets a running timer pick up the new interval and a fresh reference
			// minute.
			this.Stop();

			this._checkInterval = checkInterval;

			// Evaluates timer at current minute
			this._latestCheck = getTimeAtMinute(DateTime.Now);

			// Starts internal timer monitor
			this._internalTimer.Start();
		}

		public void Stop()
		{
			this._internalTimer.Stop();
		}

		#endregion


		#region Internal timer handlers

		private DateTime getTimeAtMinute(DateTime value)
		{
			return new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0);
		}

		private void internalTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Elapsed is raised on pool threads and can overlap a slow handler. The flag makes a
			// second tick return at once, and finally clears it on every exit, including the early
			// return below.
			if (_internalTimerTickInProgress) { return; } try
			{
				this._internalTimerTickInProgress = true;

				// Waits for next check time
				if (DateTime.Now.Subtract(_latestCheck).TotalMinutes >= this._checkInterval)
				{
					// Example: interval 5 and a reference truncated to minute 0. A tick at 5 min
					// 10 s gives 5.17 >= 5 and checks. Returning here leaves the reference
					// unchanged, so the next tick tries again.
					if (this._updatingService.UpdatesCheckInProgress || this._updatingService.UpdateInProgress) { return; }

					this._updatingService.CheckForUpdatesAsync();

					// Updates the latest check to the most recent
					this._latestCheck = getTimeAtMinute(DateTime.Now);
				}
			}
			finally { this._internalTimerTickInProgress = false; }
		} 
			
		#endregion 
	}

	#region Temporary data handling methods

	public static class Utils
	{
		/// <summary>
		/// Deletes every file directly inside the temporary installation directory. It also deletes
		/// each subdirectory that either contains the deletion marker file or was last written more
		/// than 12 hours ago. Any exception, such as a missing directory during enumeration, turns
		/// into false.
		/// </summary>
		public static Boolean TryCleanTemporaryInstallationData()
		{
			DateTime now = DateTime.Now;
			try
			{
				DirectoryInfo TempInstallationDataDir = new DirectoryInfo(Braranex.DeployingKit.SupportLibrary.Constants.Installer.TempInstallationDataDirPath);
				
				// Direct subfiles deletion
				var files = TempInstallationDataDir.GetFiles();
				files.ForEach(f => Braranex.SDK.CommonsUtils.FilesUtils.TryToDelete(f.FullName, true));


				// Subfolders deletion (force = true)
				var dirs = TempInstallationDataDir.GetDirectories();
				foreach (var dir in dirs)
				{
					// A subdirectory is skipped only when it is unmarked and at most 12 hours old.
					if ((!tempDirIsMarkedForDeletion(dir)) && now.Subtract(dir.LastWriteTime).TotalHours <= 12) { continue; }
					Braranex.SDK.CommonsUtils.DirectoriesUtils.TryToDelete(dir.FullName, true);
				}
				
				return true;
			}
			catch(Exception) { return false; }
		}

		/// <summary>
		/// Returns false for a null or missing directory. Refresh discards cached state so the
		/// existence check is current.
		/// </summary>
		private static Boolean tempDirIsMarkedForDeletion(DirectoryInfo d)
		{
			if (d == null) { return false; }

			d.Refresh();
			if (d.Exists == false) { return false; }

			FileInfo toDeleteFileTag = new FileInfo(Braranex.SDK.CommonsUtils.PathsUtils.CombineWinPath(d.FullName, Braranex.DeployingKit.SupportLibrary.Constants.Installer.DIR_DELETION_MARKER_FILE_NAME));
			return toDeleteFileTag.Exists;
		}
	} 
	#endregion
}
