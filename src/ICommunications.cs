/*
 * Declares the remote operations that CsCommunications implements: login, users, lookups, version,
 * image download, sending a sale and a pending count. Every method receives its URL from the
 * caller, and the shown implementation keeps no per-instance connection state.
 */
using System.Collections.Generic;
using System.Drawing;
using Model;

namespace Communications
{
    public interface ICommunications
    {
        CSIdu ValidateTPV(string _url, string _user, string _password);
        List<CsUsuario> GetUsers(string _url, string _idu);
        List<CsCampanya> GetCampanyas(string _url, string _idu);
        List<CsTemporada> GetTemporadas(string _url, string _idu);
        List<CsAtributo> GetAtributos(string _url, string _idu, string _atributo1,
                                        string _campanya_id, string _marca, string _temporada_id);
        List<CsProductoServer> GetProducto(string _url, string _idu, string _sku, string _campanya_id, string _marca,
                                                    string _atributo_1, string _atributo_2, string _nombre,
                                                    string _temporada_id, string _ref_garleto, int _limit, int _page, bool _free,
                                                    string _inventario_almacen_id);
        List<CsMarca> GetMarcas(string _url, string _idu, string _campanya_id, string _temporada_id);
        List<CsTarjetaVIP> GetTarjetaVIP(string _url, string _idu, string _tarjetaVIP, string _telefono, string _email, string _inventario_almacen_id);
        string GetTpvVersion(string _url, string _idu);
        Bitmap GetImageFromURL(string _url);
        bool SendOperacionToServer(string _url, string _post);
        int GetProductosPendientesRetirar(string _url, string _idu);
        /// <summary>
        /// Only the POST overload without a content type is exposed, so the GET helpers and
        /// GetMacAddress are reachable only through the concrete class.
        /// </summary>
        string ProcessUrl_Post(string _url, string _post);
    }
}
