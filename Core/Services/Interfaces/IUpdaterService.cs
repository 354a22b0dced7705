using System;

namespace Core.Services.Interfaces
{
	/// <summary>
	/// Contract for checking a remote source for a newer version; Update reports its progress
	/// through ProgressChanged as a percentage.
	/// </summary>
	public interface IUpdaterService
	{
		/// <summary>
		/// Analyzes if desktop version is updated to the latest network version
		/// </summary>
		void LatestVersion();

		/// <summary>
		/// Checks for update in remote server
		/// </summary>
		/// <returns></returns>
		bool UpdateAvailable();

		/// <summary>
		/// Updates current application to the latest network available
		/// </summary>
		void Update();

		/// <summary>
		/// Triggers when progress percentage is changed
		/// </summary>
		event Action<int> ProgressChanged;
	}
}
