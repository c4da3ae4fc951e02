/*
 * Holds the session idu that login returns for later calls.
 */
namespace Model
{
    public class CSIdu
    {
        public string Idu { get; set; }
    }
}
