/*
 * A brand, matched to products through their Marca_id.
 */
namespace Model
{
    public class CsMarca
    {
        public string Id { get; set; }
        public string Nombre { get; set; }
    }
}
