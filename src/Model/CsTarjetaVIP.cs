/*
 * A VIP card as the server returns it, with its holder's name and contact details.
 */
namespace Model
{
    public class CsTarjetaVIP
    {
        public string VipCardBarcode { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Inventario_almacen_id { get; set; }
        public string Nombre { get; set; }
    }
}
