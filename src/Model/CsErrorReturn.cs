/*
 * A server answer: Error text, and Result kept as raw JSON.
 */
namespace Model
{
    public class CsErrorReturn
    {
        public string Error { get; set; }
        public Newtonsoft.Json.Linq.JRaw Result { get; set; }
    }
}
