/*
 * Usuarios holds the user list as JSON text, not parsed objects.
 */
namespace Model
{
    public class CsConfigList
    {
        public string Usuarios { get; set; }
    }
}
