/*
 * Logs in to the server at the given or default URL, then uses the session idu from that login on
 * every later call to print users, campaigns, seasons, brands, attributes, a first page of
 * products, the pending-withdrawal count and the server version. It then loads an image from the
 * server and sends a one-line sale built from the first product listed. Any exception from these
 * steps prints its message and ends with exit code 1; success returns 0.
 */
using System;
using System.Drawing;
using System.Linq;
using Communications;
using Model;

/// <summary>
/// Example.exe [url] [user] [password]: logs in to the TPV server and prints what it holds.
/// </summary>
public static class Example
{
    public static int Main(string[] args)
    {
        string url = args.Length > 0 ? args[0] : "http://127.0.0.1:8080/";
        try
        {
            ICommunications tpv = new CsCommunications();
            // Missing user or password arguments are sent as empty strings, so the login fails on
            // the server rather than here.
            string idu = tpv.ValidateTPV(url, args.Length > 1 ? args[1] : "", args.Length > 2 ? args[2] : "").Idu;
            Console.WriteLine("Users: " + string.Join(", ", tpv.GetUsers(url, idu).Select(u => u.Nombre)));
            Console.WriteLine("Campaigns: " + string.Join(", ", tpv.GetCampanyas(url, idu).Select(c => c.Nombre)));
            Console.WriteLine("Seasons: " + string.Join(", ", tpv.GetTemporadas(url, idu).Select(t => t.Nombre)));
            Console.WriteLine("Brands: " + string.Join(", ", tpv.GetMarcas(url, idu, null, null).Select(m => m.Nombre)));
            Console.WriteLine("Attributes: " + string.Join(", ", tpv.GetAtributos(url, idu, null, null, null, null).Select(a => a.Nombre)));
            Console.WriteLine("Products:");
            // Limit 5 and page 0 ask for the first five products that fit; the server skips page ×
            // limit = 0 items and takes 5.
            var productos = tpv.GetProducto(url, idu, null, null, null, null, null, null, null, null, 5, 0, false, null);
            foreach (CsProductoServer p in productos)
                Console.WriteLine("  " + p.Sku + " " + p.Nombre + " (" + p.Atributo_1 + ", " + p.Atributo_2 + ")");
            Console.WriteLine("Pending withdrawal: " + tpv.GetProductosPendientesRetirar(url, idu));
            Console.WriteLine("Server version: " + tpv.GetTpvVersion(url, idu));
            Bitmap image = tpv.GetImageFromURL(url + "img/placeholder.png");
            Console.WriteLine("Image: " + image.Width + "x" + image.Height);
            // If no product came back, productos[0] throws and the catch below ends the run with
            // exit code 1.
            string venta = "{\"lineas\":[{\"sku\":\"" + productos[0].Sku + "\",\"cantidad\":1}]}";
            Console.WriteLine("Sale taken: " + tpv.SendOperacionToServer(url, Uri.EscapeDataString(venta)));
            return 0;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
            return 1;
        }
    }
}
