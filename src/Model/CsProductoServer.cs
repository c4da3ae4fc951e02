/*
 * A product as the server lists it; Campanya_id, Marca_id and Temporada_id hold the Id of a
 * CsCampanya, CsMarca and CsTemporada record, and Atributo_1 and Atributo_2 are its first and
 * second attribute levels.
 */
namespace Model
{
    public class CsProductoServer
    {
        public string Id { get; set; }
        public string Sku { get; set; }
        public string Nombre { get; set; }
        public string Campanya_id { get; set; }
        public string Marca_id { get; set; }
        public string Temporada_id { get; set; }
        public string Atributo_1 { get; set; }
        public string Atributo_2 { get; set; }
        public string Ref_garleto { get; set; }
        public string Inventario_almacen_id { get; set; }
        public bool Free { get; set; }
    }
}
