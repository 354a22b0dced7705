using System;

namespace Core.Services.Interfaces
{
	/// <summary>
	/// Data reaches callers through events: ReadData only starts a read, and its result arrives
	/// through DataFetched or Timeout.
	/// </summary>
	public interface IHidWrapperService
	{
		/// <summary>
		/// Verification of TEDS device availability
		/// </summary>
		bool IsTedsAttached { get; }

		/// <summary>
		/// Writes Data to TEDS device
		/// </summary>
		/// <param name="data">Data to write</param>
		void WriteData(byte[] data);

		/// <summary>
		/// Reads data from TEDS device
		/// </summary>
		/// <param name="axis">Target axis</param>
		void ReadData(char axis);

		/// <summary>
		/// Triggers when no response from TED was received
		/// </summary>
		event Action<string> Timeout;

		/// <summary>
		/// Triggers after read data was fetched
		/// </summary>
		event Action<byte[]> DataFetched;

		/// <summary>
		/// Triggers when TEDS is attached 
		/// </summary>
		event Action DeviceAttached;

		/// <summary>
		/// Triggers when TEDS is detached
		/// </summary>
		event Action DeviceDetached;
	}
}
