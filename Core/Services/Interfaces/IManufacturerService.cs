namespace Core.Services.Interfaces
{
	/// <summary>
	/// Converts between manufacturer names, int IDs and the encoded form kept in sensor memory.
	/// </summary>
	public interface IManufacturerService
	{
		/// <summary>
		/// Returns manufacturer string name by provided ID
		/// </summary>
		/// <param name="id">Provided ID</param>
		/// <returns>Manufacturer string name</returns>
		string ManufacturerName(int id);

		/// <summary>
		/// Obtains encoded manufacturer ID from provided int ID
		/// </summary>
		/// <param name="id">Provided int ID</param>
		/// <returns>Encoded manufacturer ID</returns>
		int EncodeManufacturer(int id);

		/// <summary>
		/// Converts manufacturer ID from string code to int ID
		/// </summary>
		/// <param name="id">Provided manufacturer ID</param>
		/// <returns>Int ID</returns>
		int ManufacturerCodeToId(int id);
	}
}
