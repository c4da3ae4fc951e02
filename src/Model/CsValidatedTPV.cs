/*
 * The login answer, whose Result carries the session idu.
 */
namespace Model
{
    public class CsValidatedTPV
    {
        public CSIdu Result { get; set; }
    }
}
