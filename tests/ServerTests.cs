/*
 * Runs each CsCommunications call against a TpvServer started once, when the static url field is
 * first initialized, on a port FreeUrl found free. xUnit builds a new instance for every test, so
 * the constructor logs in as "ana" each time and every test gets its own idu. The expected names,
 * ids and counts come from the server's data.json, so changing that file changes these results.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Communications;
using Xunit;

/// <summary>
/// Each call of CsCommunications against the TPV server stand-in, started here on a free port.
/// </summary>
public class ServerTests
{
    private static readonly string url = StartServer();
    private readonly CsCommunications client = new CsCommunications();
    private readonly string idu;

    public ServerTests()
    {
        idu = client.ValidateTPV(url, "ana", "ana2024").Idu;
    }

    public static string FreeUrl()
    {
        // Port 0 lets the system choose a free port, which is read back and released for the
        // server to bind.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return "http://127.0.0.1:" + port + "/";
    }

    private static string StartServer()
    {
        string free = FreeUrl();
        new TpvServer(free).Start();
        return free;
    }

    [Fact]
    public void ValidateTpvEncodesTheCredentialsAndMasksThePasswordOnError()
    {
        Assert.False(string.IsNullOrEmpty(idu));
        // This password contains +, & and =, which would be split or altered in the form unless
        // the client encodes them.
        Assert.False(string.IsNullOrEmpty(client.ValidateTPV(url, "luis", "a+b&c=d").Idu));
        // Wrong credentials make the server send an Error; the client's message must show the
        // password as *** and never its real text.
        string message = Assert.Throws<Exception>(() => client.ValidateTPV(url, "ana", "wrong-pass")).Message;
        Assert.StartsWith("Error en el server: ", message);
        Assert.Contains("password=***", message);
        Assert.DoesNotContain("wrong-pass", message);
    }

    [Fact]
    public void AnIduTheServerNeverIssuedThrows()
    {
        // The server keeps only the idus it issued at login, so any other idu gets a session
        // error.
        Assert.StartsWith("Error en el server: ", Assert.Throws<Exception>(() => client.GetCampanyas(url, "not-issued")).Message);
    }

    [Fact]
    public void GetUsers()
    {
        Assert.Equal(new[] { "Ana Ruiz", "Luis Gil", "Marta Sanz" }, client.GetUsers(url, idu).Select(u => u.Nombre));
    }

    [Fact]
    public void GetCampanyasAndTemporadas()
    {
        Assert.Equal(new[] { "1", "2", "3" }, client.GetCampanyas(url, idu).Select(c => c.Id));
        Assert.Equal("Otono-Invierno", client.GetTemporadas(url, idu)[1].Nombre);
    }

    [Fact]
    public void GetMarcasHasOnlyBrandsWithProductsInTheCampaignAndSeason()
    {
        // Campaign "1" and season "2" narrow the products first, and only brands that one of them
        // carries are listed.
        Assert.Equal(new[] { "Norte" }, client.GetMarcas(url, idu, "1", "2").Select(m => m.Nombre));
    }

    [Fact]
    public void GetAtributosAtBothLevels()
    {
        // With an empty first-level value the server lists distinct Atributo_1 values, here of
        // campaign "1"; with "Blanco" it lists the Atributo_2 values of products that have it, in
        // the order they first appear.
        Assert.Equal(new[] { "Blanco", "Azul" }, client.GetAtributos(url, idu, "", "1", null, null).Select(a => a.Nombre));
        Assert.Equal(new[] { "M", "L", "S" }, client.GetAtributos(url, idu, "Blanco", null, null, null).Select(a => a.Nombre));
    }

    [Fact]
    public void GetProductoFiltersPagesAndCleansBr()
    {
        Assert.Equal("Camisa lino", client.GetProducto(url, idu, "CAM-001", null, null, null, null, null, null, null, 0, 0, false, null).Single().Nombre);
        Assert.Equal("5", client.GetProducto(url, idu, null, "2", "1", null, null, null, null, null, 0, 0, true, null).Single().Id);
        // Limit 2 and page 1 skip 1 × 2 = 2 products and take the next two, ids 3 and 4.
        Assert.Equal(new[] { "3", "4" }, client.GetProducto(url, idu, null, null, null, null, null, null, null, null, 2, 1, false, null).Select(p => p.Id));
    }

    [Fact]
    public void GetTarjetaVipPadsTheBarcode()
    {
        Assert.Equal("Ana Ruiz", client.GetTarjetaVIP(url, idu, "12345", null, null, null).Single().Nombre);
    }

    [Fact]
    public void GetProductosPendientesRetirarAndGetTpvVersion()
    {
        // The server counts the products marked as pending withdrawal in data.json.
        Assert.Equal(2, client.GetProductosPendientesRetirar(url, idu));
        Assert.Equal("1.4.2", client.GetTpvVersion(url, idu));
    }

    [Fact]
    public void GetImageFromUrl()
    {
        var image = client.GetImageFromURL(url + "img/placeholder.png");
        Assert.Equal(4, image.Width);
        Assert.Equal(3, image.Height);
        // A missing image gets a 404 from the server, which the client turns into an "Error Url: "
        // exception.
        Assert.StartsWith("Error Url: ", Assert.Throws<Exception>(() => client.GetImageFromURL(url + "img/missing.png")).Message);
    }

    [Fact]
    public void SendOperacionToServer()
    {
        Assert.True(client.SendOperacionToServer(url, Uri.EscapeDataString("{\"lineas\":[{\"sku\":\"CAM-001\",\"cantidad\":1}]}")));
        // Text that does not parse as a JSON object makes the server return an Error, and the call
        // gives false instead of throwing.
        Assert.False(client.SendOperacionToServer(url, "not-json"));
    }
}
