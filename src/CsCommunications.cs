/*
 * Acts as the client for a remote HTTP service. Each public method appends an endpoint path to the
 * caller's base URL, builds a form-encoded parameter string from its arguments, and sends it
 * through ProcessUrl_Post or ProcessUrl_Get, so the base URL must end with a slash. Replies are
 * JSON envelopes. In most methods the shared regex first turns <br> tags into spaces, then the
 * text is parsed as CsErrorReturn. A null Error lets the Result payload be parsed into the model
 * type, and a non-null Error raises an exception carrying the server text. Both transport methods
 * reset the process-wide certificate validation callback on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using System.Net;
using System.Drawing;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Management;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using Model;
using System.Windows.Forms;

namespace Communications
{
    public class CsCommunications : ICommunications  
    {
        /// <summary>
        /// Matches the literal tag &lt;br&gt; in any letter case, so it can be replaced with a
        /// space before the JSON is parsed. For example, a field reading "a&lt;BR&gt;b" is parsed
        /// as "a b". One static compiled instance serves all calls.
        /// </summary>
        public static Regex regex = new Regex(@"(<br>)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Sent as the idu field of the login request only; every other query takes its idu value
        /// from the caller.
        /// </summary>
        private const string AppIdu = "YOUR_APP_IDU";

        /// <summary>
        /// Logs in with a username and password and returns the Result of the server's reply as a
        /// CSIdu. If the reply carries an Error, it throws with the password masked as *** in the
        /// message. A failed request surfaces as the exception built by ProcessUrl_Post.
        /// </summary>
        public CSIdu ValidateTPV(string _url, string _user, string _password)
        {
            try
            {
                
                string url = _url + "service/loginUsername";//login
                // Credentials are URL-encoded, so '&', '=' or '+' in them reach the server as
                // written. The uid is the MAC address with colons removed.
                string postData = "username=" + Uri.EscapeDataString(_user) + "&password=" + Uri.EscapeDataString(_password) + "&uid=" + GetMacAddress() + "&idu=" + AppIdu;

                string responseFromServer;
                // Login uses POST, so the credentials travel in the request body rather than in
                // the query string.
                responseFromServer = ProcessUrl_Post(url, postData);
                string cleanedJson = regex.Replace(responseFromServer, " ");
                // The reply is parsed twice: first as the generic envelope to check Error, then
                // below as CsValidatedTPV to get the typed Result.
                CsErrorReturn err = JsonConvert.DeserializeObject<CsErrorReturn>(cleanedJson);
                if (err.Error == null)
                {
                    CsValidatedTPV validated = JsonConvert.DeserializeObject<CsValidatedTPV>(responseFromServer);
                    return validated.Result;
                }
                else
                {
                    // GetMacAddress runs a second WMI query here to rebuild the uid shown in the
                    // message.
                    throw new Exception("Error en el server: " + err.Error + " Url: " + _url + "service/loginUsername?username=" + _user + "&password=***&uid=" + GetMacAddress() + "&idu=" + AppIdu);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<CsUsuario> GetUsers(string _url, string _idu)
        {
            try
            {

                string url = _url + "tpv/getConfiguracionTpv";
                // idu is appended without escaping, so the caller must pass a value that is
                // already safe inside a query string.
                string postData = "idu=" + _idu;

                string responseFromServer;
                responseFromServer = ProcessUrl_Post(url, postData);

                JsonSerializerSettings settings = new JsonSerializerSettings();
                // Replace makes Json.NET build fresh objects and collections instead of filling
                // ones a model's constructor already created. Default list contents are therefore
                // not merged with the server data.
                settings.ObjectCreationHandling = ObjectCreationHandling.Replace;

                string cleanedJson = regex.Replace(responseFromServer, " ");
                CsErrorReturn err = JsonConvert.DeserializeObject<CsErrorReturn>(cleanedJson, settings);
                if (err.Error == null)
                {

                    // err.Result is turned back into JSON text with ToString and parsed again as
                    // the configuration object.
                    CsConfigList v = JsonConvert.DeserializeObject<CsConfigList>(err.Result.ToString(), settings);

                    // Usuarios holds the user list as a JSON-encoded string inside the
                    // configuration, so it needs its own deserialization. This call does not pass
                    // the Replace settings.
                    List<CsUsuario> lUsuario = JsonConvert.DeserializeObject<List<CsUsuario>>(v.Usuarios);
                    return lUsuario;
                }
                else
                {
                    throw new Exception("Error en el server: " + err.Error);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<CsCampanya> GetCampanyas(string _url, string _idu)
        {
            try
            {

                string url = _url + "tpv/campanya";
                string postData = "idu=" + _idu;

                string responseFromServer;
                // Sent as GET, so the parameters become the query string and the request goes to
                // base + "tpv/campanya?idu=...".
                responseFromServer = ProcessUrl_Get(url, postData);

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.ObjectCreationHandling = ObjectCreationHandling.Replace;


                string cleanedJson = regex.Replace(responseFromServer, " ");
                CsErrorReturn err = JsonConvert.DeserializeObject<CsErrorReturn>(cleanedJson, settings);
                if (err.Error == null)
                {


                    // Deserializing straight into a List requires the Result payload of this
                    // endpoint to be a JSON array.
                    List<CsCampanya> lCampanya = JsonConvert.DeserializeObject<List<CsCampanya>>(err.Result.ToString(), settings);
                    return lCampanya;
                }
                else
                {
                    throw new Exception("Error en el server: " + err.Error);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Follows the same GET, envelope and list pattern as GetCampanyas, against the temporada
        /// endpoint.
        /// </summary>
        public List<CsTemporada> GetTemporadas(string _url, string _idu)
        {
            try
            {

                string url = _url + "tpv/temporada";
                string postData = "idu=" + _idu;

                string responseFromServer;
                responseFromServer = ProcessUrl_Get(url, postData);

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.ObjectCreationHandling = ObjectCreationHandling.Replace;

                string cleanedJson = regex.Replace(responseFromServer, " ");
                CsErrorReturn err = JsonConvert.DeserializeObject<CsErrorReturn>(cleanedJson, settings);
                if (err.Error == null)
                {
                    List<CsTemporada> lTemporada = JsonConvert.DeserializeObject<List<CsTemporada>>(err.Result.ToString(), settings);
                    return lTemporada;
                }
                else
                {
                    throw new Exception("Error en el server: " + err.Error);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds the filter query from whichever arguments are set. marca, temporada and
        /// atributo_1 are skipped when null or empty, but campanya_id is skipped only when null, so
        /// an empty string is still sent as "campanya_id=". For example, idu "7", campanya "3" and
        /// marca "" give "idu=7&amp;campanya_id=3".
        /// </summary>
        public List<CsAtributo> GetAtributos(string _url, string _idu, string _atributo1, string _campanya_id, string _marca, string _temporada_id)
        {
            try
            {

                string url = _url + "tpv/atributo";
                string postData = "idu=" + _idu;
                if (_campanya_id != null)
                    postData += "&campanya_id=" + Uri.EscapeDataString(_campanya_id);
                if (_marca != "" && _marca != null)
                    postData += "&marca_id=" + Uri.EscapeDataString(_marca);
                if (_temporada_id != "" && _temporada_id != null)
                    postData += "&temporada_id=" + Uri.EscapeDataString(_temporada_id);
                if(_atributo1 != "" && _atributo1 != null)
                    postData += "&atributo_1=" + Uri.EscapeDataString(_atributo1);

                string responseFromServer;
                responseFromServer = ProcessUrl_Get(url, postData);
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.ObjectCreationHandling = ObjectCreationHandling.Replace;

                string cleanedJson = regex.Replace(responseFromServer, " ");
                CsErrorReturn err = JsonConvert.DeserializeObject<CsErrorReturn>(cleanedJson, settings);
                if (err.Error == null)
                {
                    List<CsAtributo> lAtributo = JsonConvert.DeserializeObject<List<CsAtributo>>(err.Result.ToString(), settings);
                    return lAtributo;
                }
                else
                {
                    throw new Exception("Error en el server: " + err.Error);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs a product search that can be paged. Each text filter is added only when non-empty,
        /// and Uri.EscapeDataString encodes it so spaces or '&amp;' in a name do not split the
        /// query.
        /// </summary>
        public List<CsProductoServer> GetProducto(string _url, string _idu, string _sku, string _campanya_id, string _marca, 
                                                    string _atributo_1, string _atributo_2, string _nombre, 
                                                    string _temporada_id, string _ref_garleto, int _limit, int _page, bool _free,
                                                    string _inventario_almacen_id)
        {
            try
            {

                string url = _url + "tpv/producto";
                string postData = "idu=" + _idu;
                if (_sku != "" && _sku != null)
                    postData += "&sku=" + Uri.EscapeDataString(_sku);
                if (_campanya_id != "" && _campanya_id != null)
                    postData += "&campanya_id=" + Uri.EscapeDataString(_campanya_id);
                if (_marca != "" && _marca != null)
                    postData += "&marca_id=" + Uri.EscapeDataString(_marca);
                if (_atributo_1 != "" && _atributo_1 != null)
                    postData += "&atributo_1=" + Uri.EscapeDataString(_atributo_1);
                if (_atributo_2 != "" && _atributo_2 != null)
                    postData += "&atributo_2=" + Uri.EscapeDataString(_atributo_2);
                if (_nombre != "" && _nombre != null)
                    postData += "&nombre=" + Uri.EscapeDataString(_nombre);
                if (_temporada_id != "" && _temporada_id != null)
                    postData += "&temporada_id=" + Uri.EscapeDataString(_temporada_id);
                if (_ref_garleto != "" && _ref_garleto != null)
                    postData += "&ref_garleto=" + Uri.EscapeDataString(_ref_garleto);
                if (_inventario_almacen_id != "" && _inventario_almacen_id != null)
                    postData += "&inventario_almacen_id=" + _inventario_almacen_id;
                // A limit of 0 means no paging, and then neither limit nor page is sent. With
                // limit 50 and page 2, the query gains "&limit=50&page=2"; page is passed on
                // without any range check.
                if (_limit != 0)
                    postData += "&limit=" + _limit + "&page=" + _page;

                // free is always sent. Concatenating a bool gives "True" or "False" with a capital
                // letter, e.g. "&free=False".
                postData += "&free=" + _free;

                string responseFromServer;
                responseFromServer = ProcessUrl_Get(url, postData);

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.ObjectCreationHandling = ObjectCreationHandling.Replace;

                string cleanedJson = regex.Replace(responseFromServer, " ");
                CsErrorReturn err = JsonConvert.DeserializeObject<CsErrorReturn>(cleanedJson, settings);
                if (err.Error == null)
                {
                    List<CsProductoServer> lProducto = JsonConvert.DeserializeObject<List<CsProductoServer>>(err.Result.ToString(), settings);
                    return lProducto;
                }
                else
                {
                    throw new Exception("Error en el server: " + err.Error);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns brands, optionally narrowed by campaign and season; both filters are left out
        /// when null or empty.
        /// </summary>
        public List<CsMarca> GetMarcas(string _url, string _idu, string _campanya_id, string _temporada_id)
        {
            try
            {

                string url = _url + "tpv/marca";
                string postData = "idu=" + _idu;
                if (_campanya_id != null && _campanya_id != "")
                    postData += "&campanya_id=" + Uri.EscapeDataString(_campanya_id);
                if (_temporada_id != null && _temporada_id != "")
                    postData += "&temporada_id=" + Uri.EscapeDataString(_temporada_id);

                string responseFromServer;
                responseFromServer = ProcessUrl_Get(url, postData);

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.ObjectCreationHandling = ObjectCreationHandling.Replace;

                string cleanedJson = regex.Replace(responseFromServer, " ");
                CsErrorReturn err = JsonConvert.DeserializeObject<CsErrorReturn>(cleanedJson, settings);
                if (err.Error == null)
                {
                    List<CsMarca> lMarca = JsonConvert.DeserializeObject<List<CsMarca>>(err.Result.ToString(), settings);
                    return lMarca;
                }
                else
                {
                    throw new Exception("Error en el server: " + err.Error);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the Count field of the server's notice payload. This reply is parsed without the
        /// &lt;br&gt; replacement that the list queries apply.
        /// </summary>
        public int GetProductosPendientesRetirar(string _url, string _idu)
        {
            try
            {

                string url = _url + "tpv/countProductosPendientesRetirar";
                string postData = "idu=" + _idu;

                string responseFromServer;
                // Uses POST even though the call only reads a count.
                responseFromServer = ProcessUrl_Post(url, postData);

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.ObjectCreationHandling = ObjectCreationHandling.Replace;

                CsErrorReturn err = JsonConvert.DeserializeObject<CsErrorReturn>(responseFromServer, settings);
                if (err.Error == null)
                {
                    CsAviso_server aviso = JsonConvert.DeserializeObject<CsAviso_server>(err.Result.ToString(), settings);
                    return aviso.Count;
                }
                else
                {
                    throw new Exception("Error en el server: " + err.Error);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Posts a sale and reports the outcome as a bool: true when the reply has no Error, false
        /// when it has one. Unlike the query methods, it does not throw on a server error, only on
        /// transport or parse failures.
        /// </summary>
        public bool SendOperacionToServer(string _url, string _post)
        {
            try
            {
                string url = _url + "tpv/venta";
                // _post is appended after "venta=" as given, so the caller must pass text that is
                // already URL-encoded. The reply is parsed without the <br> replacement.
                string postData = "venta=" + _post;

                string responseFromServer;
                responseFromServer = ProcessUrl_Post(url, postData);

                CsErrorReturn err = JsonConvert.DeserializeObject<CsErrorReturn>(responseFromServer);
                if (err.Error == null)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reads a whole text file, for use in place of a server response. With a null path, it
        /// first asks the user to pick a .txt or .ini file in a dialog titled after _nombre. If the
        /// dialog is cancelled, the path stays null and the StreamReader constructor throws.
        /// </summary>
        private string GetResponseFromFile(string _nombre, string _file)
        {
            string responseFromServer = "";

            if (_file == null)
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();
                openFileDialog1.Title = "Seleccionar fichero " + _nombre;
                openFileDialog1.Filter = "Ficheros de texto (*.txt;*.ini)|*.txt;*.ini|Todos los ficheros (*.*)|*.*";

                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    _file = openFileDialog1.FileName;
                }
            }
            // Encoding.Default is used unless a byte-order mark at the start of the file names
            // another encoding.
            using (StreamReader r = new StreamReader(_file, Encoding.Default, true))
                responseFromServer = r.ReadToEnd();
            return responseFromServer;
        }

        /// <summary>
        /// Downloads an image with a plain GET and decodes it into a Bitmap. Any failure, including
        /// a lost connection, is rethrown as a new Exception whose text holds the original message
        /// and stack trace.
        /// </summary>
        public Bitmap GetImageFromURL(string sURL)
        {
            HttpWebRequest myRequest;
            HttpWebResponse myResponse = null;
            Bitmap bmpReturnval = null;

            try
            {
                myRequest = (HttpWebRequest)HttpWebRequest.Create(sURL);
                myRequest.Method = "GET";
                myResponse = (HttpWebResponse)myRequest.GetResponse();
                // GDI+ requires the source stream to stay open for the Bitmap's lifetime, so the
                // image is copied into a memory stream that outlives the response.
                MemoryStream imageStream = new MemoryStream();
                myResponse.GetResponseStream().CopyTo(imageStream);
                bmpReturnval = new Bitmap(imageStream);
                myResponse.Close();
                return bmpReturnval;
            }
            catch (Exception excpt)
            {
                #region controlar excepcion (internet perdido)
                throw new Exception("Error Url: " + excpt.Message + ": " + excpt.StackTrace);
                #endregion
            }
            finally
            {
                // Closing again here covers the case where the download or decoding throws before
                // the Close above is reached.
                if (myResponse != null) myResponse.Close();
            }
        }

        /// <summary>
        /// These two-argument overloads fix the content type to form-encoded data.
        /// </summary>
        public string ProcessUrl_Post(string _url, string _post)
        {
            return ProcessUrl_Post(_url, _post, "application/x-www-form-urlencoded");
        }

        public string ProcessUrl_Get(string _url, string _post)
        {
            return ProcessUrl_Get(_url, _post, "application/x-www-form-urlencoded");
        }

        /// <summary>
        /// Sends _post as the request body and returns the whole response body as text. Errors of
        /// any kind are rethrown as a new Exception that keeps only the original message.
        /// </summary>
        public string ProcessUrl_Post(string _url, string _post, string _contentType)
        {
            WebRequest request = null;
            StreamWriter myWriter = null;
            WebResponse response = null;
            System.IO.Stream objStream = null;
            System.IO.StreamReader objReader = null;

            try
            {
                request = WebRequest.Create(_url);
                request.ContentType = _contentType;
                request.Method = "POST";
                request.Proxy = WebRequest.DefaultWebProxy;
                
                // This sets the process-wide certificate callback, not just one for this request.
                // It accepts a server certificate only when there are no SSL policy errors, and it
                // applies to every HTTPS request the process makes afterwards.
                ServicePointManager.ServerCertificateValidationCallback =
                  (object s, X509Certificate certificate, X509Chain chain,
                   System.Net.Security.SslPolicyErrors sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;

                (request as HttpWebRequest).AllowWriteStreamBuffering = true;
                (request as HttpWebRequest).ProtocolVersion = HttpVersion.Version10;
                (request as HttpWebRequest).KeepAlive = false;
                (request as HttpWebRequest).Timeout = 1000000;


                // The casts above assume an http or https URL. The settings use HTTP/1.0 without
                // keep-alive, so each call opens its own connection, and the timeout of 1000000 ms
                // is about 16.7 minutes. The body is written with Encoding.Default and a buffer
                // sized to _post.Length.
                myWriter = new StreamWriter(request.GetRequestStream(), Encoding.Default, _post.Length);
                myWriter.AutoFlush = true;
                myWriter.Write(_post);
                // Closing the writer ends the body. GetResponse below then completes the request
                // and waits for the reply.
                myWriter.Close();

                string sReturn = string.Empty;
                // The using blocks dispose the response, stream and reader. The finally block
                // closes them again, which also covers a throw partway through.
                using (response = request.GetResponse())
                {
                    using (objStream = response.GetResponseStream())
                    {
                        using (objReader = new System.IO.StreamReader(objStream))
                        {
                            sReturn = objReader.ReadToEnd();
                        }
                    }
                }
                return sReturn;
            }
            catch (Exception excpt)
            {
                throw new Exception("Error Url: " + excpt.Message);
            }
            finally 
            { 
                if(myWriter != null) 
                { 
                    myWriter.Close();
                    myWriter.Dispose();
                }
                if (response != null)
                    response.Close();
                if (objStream != null)
                {
                    objStream.Close();
                    objStream.Dispose();
                }
                if (objReader != null)
                {
                    objReader.Close();
                    objReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Sends a GET with _post as the query string, as in base +
        /// "tpv/marca?idu=7&amp;temporada_id=2", and returns the response body. The proxy,
        /// certificate callback, HTTP version, keep-alive and timeout match ProcessUrl_Post, and no
        /// request body is written.
        /// </summary>
        public string ProcessUrl_Get(string _url, string _post, string _contentType)
        {
            WebRequest myRequest = null;
            WebResponse response = null;
            System.IO.Stream objStream = null;
            System.IO.StreamReader objReader = null;

            try
            {
                //Recordar que el post es un get entonces hay que pasarlo como la cadanea de consulta, es decir _url?_post
                myRequest = WebRequest.Create(_url + "?" + _post);
                myRequest.Proxy = WebRequest.DefaultWebProxy;

                ServicePointManager.ServerCertificateValidationCallback =
                  (object s, X509Certificate certificate, X509Chain chain,
                   System.Net.Security.SslPolicyErrors sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;


                (myRequest as HttpWebRequest).ProtocolVersion = HttpVersion.Version10;
                (myRequest as HttpWebRequest).KeepAlive = false;
                (myRequest as HttpWebRequest).Timeout = 1000000;

                string sReturn = string.Empty;
                using (response = myRequest.GetResponse())
                {
                    using (objStream = response.GetResponseStream())
                    {
                        using (objReader = new System.IO.StreamReader(objStream))
                        {
                            sReturn = objReader.ReadToEnd();
                        }
                    }
                }
                return sReturn;
            }
            catch (Exception excpt)
            {
                throw new Exception("Error Url: " + excpt.Message);
            }
            finally
            {
                if (response != null)
                    response.Close();
                if (objStream != null)
                {
                    objStream.Close();
                    objStream.Dispose();
                }
                if (objReader != null)
                {
                    objReader.Close();
                    objReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the MAC address of the first network adapter that WMI reports as IP-enabled,
        /// without colons, or an empty string if no adapter is enabled.
        /// </summary>
        public string GetMacAddress()
        { 
            try
            {
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                string MACAddress = String.Empty;
                foreach (ManagementObject mo in moc)
                {
                    if (MACAddress == String.Empty)  // only return MAC Address from first card
                    {
                        if ((bool)mo["IPEnabled"] == true) MACAddress = mo["MacAddress"].ToString();
                    }
                    // After a MAC is found, the loop keeps running only so that each remaining
                    // management object is disposed.
                    mo.Dispose();
                }
                moc.Dispose();
                mc.Dispose();

                // With the colons removed, the 17 characters of six two-digit groups become 12 hex
                // digits.
                MACAddress = MACAddress.Replace(":", "");
                return MACAddress;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Looks up VIP cards by any combination of barcode, phone, email and warehouse; null or
        /// empty filters are left out.
        /// </summary>
        public List<CsTarjetaVIP> GetTarjetaVIP(string _url, string _idu, string _tarjetaVIP, string _telefono, string _email, string _inventario_almacen_id)
        {
            try
            {

                string url = _url + "tpv/VipCard";
                string postData = "idu=" + _idu;
                if (_tarjetaVIP != null && _tarjetaVIP != "")
                    postData += "&vipCardBarcode=" + Uri.EscapeDataString(_tarjetaVIP.PadLeft(13,'0'));
                if (_telefono != null && _telefono != "")
                    postData += "&phone=" + Uri.EscapeDataString(_telefono);
                if (_email != null && _email != "")
                    postData += "&email=" + Uri.EscapeDataString(_email);
                if (_inventario_almacen_id != null && _inventario_almacen_id != "")
                    postData += "&inventario_almacen_id=" + Uri.EscapeDataString(_inventario_almacen_id);

                string responseFromServer;
                responseFromServer = ProcessUrl_Get(url, postData);

                JsonSerializerSettings settings = new JsonSerializerSettings();

                settings.ObjectCreationHandling = ObjectCreationHandling.Replace;

                string cleanedJson = regex.Replace(responseFromServer, " ");
                CsErrorReturn err = JsonConvert.DeserializeObject<CsErrorReturn>(cleanedJson, settings);
                if (err.Error == null)
                {
                    List<CsTarjetaVIP> lTarjVip = JsonConvert.DeserializeObject<List<CsTarjetaVIP>>(err.Result.ToString(), settings);
                    return lTarjVip;
                }
                else
                {
                    throw new Exception("Error en el server: " + err.Error);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Reads the version from the getTpvVersion endpoint, parsing the Result payload as a JSON
        /// string value.
        /// </summary>
        public string GetTpvVersion(string _url, string _idu)
        {
            try
            {
                string postData = "idu=" + _idu;


                string responseFromServer;
                responseFromServer = ProcessUrl_Get(_url + "tpv/getTpvVersion", postData);

                JsonSerializerSettings settings = new JsonSerializerSettings();

                settings.ObjectCreationHandling = ObjectCreationHandling.Replace;
                string cleanedJson = regex.Replace(responseFromServer, " ");
                CsErrorReturn err = JsonConvert.DeserializeObject<CsErrorReturn>(cleanedJson, settings);
                if (err.Error == null)
                {
                    return JsonConvert.DeserializeObject<string>(err.Result.ToString(), settings);
                }
                else
                {
                    throw new Exception("Error en el server: " + err.Error);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
