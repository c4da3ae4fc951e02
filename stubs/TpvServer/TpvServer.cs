// Stand-in for the shop's TPV server, which can't be had here. It serves the paths that
// CsCommunications calls with HttpListener and computes each answer from the request and from
// data.json; the sales it takes are kept in memory only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;

public class TpvServer
{
    private static readonly string dir = AppDomain.CurrentDomain.BaseDirectory;
    private readonly HttpListener listener = new HttpListener();
    private readonly string basePath;
    private readonly JObject data = JObject.Parse(File.ReadAllText(Path.Combine(dir, "data.json")));
    private readonly HashSet<string> idus = new HashSet<string>();
    private readonly List<JToken> ventas = new List<JToken>();
    private readonly Dictionary<string, Func<NameValueCollection, JToken>> handlers;

    public TpvServer(string prefix)
    {
        listener.Prefixes.Add(prefix);
        basePath = new Uri(prefix).AbsolutePath;
        handlers = new Dictionary<string, Func<NameValueCollection, JToken>>
        {
            ["service/loginUsername"] = Login,
            ["tpv/venta"] = Venta,
            ["tpv/getConfiguracionTpv"] = f => new JObject
            {
                ["Usuarios"] = new JArray(data["usuarios"].Select(u => new JObject { ["Id"] = u["Id"], ["Nombre"] = u["Nombre"] })).ToString()
            },
            ["tpv/campanya"] = f => data["campanyas"],
            ["tpv/temporada"] = f => data["temporadas"],
            ["tpv/marca"] = f =>
            {
                List<string> marcas = Filter("productos", f).Select(p => (string)p["Marca_id"]).ToList();
                return new JArray(data["marcas"].Where(m => marcas.Contains((string)m["Id"])));
            },
            ["tpv/atributo"] = Atributos,
            ["tpv/producto"] = Productos,
            ["tpv/countProductosPendientesRetirar"] = f => new JObject { ["Count"] = data["productos"].Count(p => (bool)p["Pendiente_retirar"]) },
            ["tpv/VipCard"] = f => new JArray(Filter("vipCards", f)),
            ["tpv/getTpvVersion"] = f => data["version"]
        };
    }

    public static void Main(string[] args)
    {
        string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8080/";
        new TpvServer(prefix).Start();
        Console.WriteLine("TPV server stand-in listening on " + prefix);
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        listener.Start();
        new Thread(() => { while (true) Handle(listener.GetContext()); }) { IsBackground = true }.Start();
    }

    private void Handle(HttpListenerContext ctx)
    {
        HttpListenerResponse res = ctx.Response;
        string path = ctx.Request.Url.AbsolutePath.Substring(basePath.Length);
        string image = Path.Combine(dir, "img", Path.GetFileName(path));
        Func<NameValueCollection, JToken> handler;
        if (path.StartsWith("img/") && File.Exists(image))
        {
            res.ContentType = "image/png";
            byte[] bytes = File.ReadAllBytes(image);
            res.OutputStream.Write(bytes, 0, bytes.Length);
        }
        else if (handlers.TryGetValue(path, out handler))
        {
            // A POST's form comes in the body; the client's StreamWriter may put a byte order
            // mark before it, which StreamReader skips.
            NameValueCollection f = HttpUtility.ParseQueryString(ctx.Request.HttpMethod == "POST"
                ? new StreamReader(ctx.Request.InputStream).ReadToEnd() : ctx.Request.Url.Query);
            string error = null;
            JToken result = null;
            try
            {
                if (path.StartsWith("tpv/") && path != "tpv/venta" && !idus.Contains(f["idu"] ?? ""))
                    throw new Exception("Sesión no válida");
                result = handler(f);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            res.ContentType = "application/json";
            byte[] body = Encoding.UTF8.GetBytes(new JObject { ["Error"] = error, ["Result"] = result }.ToString());
            res.OutputStream.Write(body, 0, body.Length);
        }
        else
            res.StatusCode = 404;
        res.Close();
    }

    private JToken Login(NameValueCollection f)
    {
        if (!data["usuarios"].Any(u => (string)u["username"] == f["username"] && (string)u["password"] == f["password"]))
            throw new Exception("Usuario o contraseña incorrectos");
        string idu = Guid.NewGuid().ToString();
        idus.Add(idu);
        return new JObject { ["Idu"] = idu };
    }

    private JToken Venta(NameValueCollection f)
    {
        JObject venta;
        try
        {
            venta = JObject.Parse(f["venta"]);
        }
        catch (Exception)
        {
            throw new Exception("La venta no es un objeto JSON");
        }
        ventas.Add(venta);
        return ventas.Count;
    }

    /// <summary>
    /// The first attribute's distinct values among the products that fit the filters; when
    /// atributo_1 is given, the second attribute's values of the products that have it.
    /// </summary>
    private JToken Atributos(NameValueCollection f)
    {
        string level = string.IsNullOrEmpty(f["atributo_1"]) ? "Atributo_1" : "Atributo_2";
        return new JArray(Filter("productos", f).Select(p => (string)p[level]).Distinct().Select(v => new JObject { ["Nombre"] = v }));
    }

    private JToken Productos(NameValueCollection f)
    {
        IEnumerable<JToken> productos = Filter("productos", f);
        int limit = int.Parse(f["limit"] ?? "0"), page = int.Parse(f["page"] ?? "0");
        return new JArray(limit > 0 ? productos.Skip(page * limit).Take(limit) : productos);
    }

    /// <summary>
    /// The items of a list in data.json that fit every field sent; an empty value is no filter.
    /// </summary>
    private IEnumerable<JToken> Filter(string list, NameValueCollection f)
    {
        return data[list].Where(x => f.AllKeys.All(k => k == null || k == "idu" || k == "limit" || k == "page"
            || f[k] == "" || Fits((JObject)x, k, f[k])));
    }

    private static bool Fits(JObject item, string key, string value)
    {
        JToken field = item.GetValue(key, StringComparison.OrdinalIgnoreCase);
        if (key == "free")
            return (bool)field == bool.Parse(value);
        if (key == "nombre")
            return ((string)field).IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        return (string)field == value;
    }
}
