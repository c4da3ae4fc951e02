/*
 * A season, its Id used to filter products.
 */
namespace Model
{
    public class CsTemporada
    {
        public string Id { get; set; }
        public string Nombre { get; set; }
    }
}
