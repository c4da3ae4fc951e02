/*
 * A campaign, its Id used to filter products.
 */
namespace Model
{
    public class CsCampanya
    {
        public string Id { get; set; }
        public string Nombre { get; set; }
    }
}
