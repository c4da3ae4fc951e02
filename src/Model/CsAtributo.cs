/*
 * An attribute value, listed by its Nombre.
 */
namespace Model
{
    public class CsAtributo
    {
        public string Nombre { get; set; }
    }
}
