/*
 * A count answer, such as the products pending withdrawal.
 */
namespace Model
{
    public class CsAviso_server
    {
        public int Count { get; set; }
    }
}
