/*
 * Lets callers decode, encode and get per-column errors from template view models.
 */
namespace TedsBasic.ViewModel
{
    public interface ITemplateViewModel
    {
        string this[string columnName] {get;}

        void Decode(bool locked);
        
        byte[] Encode();

    }
}
