/*
 * Holds the shared state used for encoding: Data with 0x150 entries, DataBits with 0x2a entries,
 * and integer settings. Initialize allocates both arrays zero-filled and resets the counters, so
 * call it before Utilities touches Data.
 */
namespace Core.Common
{
	public class GlobalData
	{
		private static byte[] _data;
		private static byte[] _dataBits;
		public static int chipDS2431 { get; set; }
		public static byte[] Data
		{
			get { return _data; }
			set { _data = value; }
		}
		public static int Bits { get; set; }
		public static int ChecksumStart { get; set; }
		public static byte[] DataBits
		{
			get { return _dataBits; }
			set { _dataBits = value; }
		}
		public static int ChecksumStop { get; set; }

		public static void Initialize()
		{
			_data = new byte[0x150];
			_dataBits = new byte[0x2a];
			ChecksumStop = 0;
			ChecksumStart = 0;
			Bits = 0;
			chipDS2431 = 0;
		}
	}
}
