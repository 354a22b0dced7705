/*
 * Holds the identifying fields of a sensor record: maker id, model, version letter and number, and
 * serial number.
 */
namespace Core.Model 
{
    public class BasicTeds
    {
        public int ManufacturerId { get; set; }
        public int ModelNumber { get; set; }
        public string VersionLetter { get; set; }
        public int VersionNumber { get; set; }
        public int SerialNumber { get; set; }
    }
}
