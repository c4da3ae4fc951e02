/*
 * A user, as listed in the server's configuration.
 */
namespace Model
{
    public class CsUsuario
    {
        public string Id { get; set; }
        public string Nombre { get; set; }
    }
}
