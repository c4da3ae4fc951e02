/*
 * Tests that need no server: the certificate policy's answer for a problem code, the "Error Url: "
 * failure of POST and GET when nothing listens on the port, and which network adapter
 * GetMacAddress reports.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Communications;
using Xunit;

public class LocalTests
{
    [Fact]
    public void MyPolicyAcceptsOnlyProblemCodeZero()
    {
        var policy = new MyPolicy();
        // Code 0 is accepted; the nonzero code below must be rejected.
        Assert.True(policy.CheckValidationResult(null, null, null, 0));
        Assert.False(policy.CheckValidationResult(null, null, null, -2146762487));
    }

    [Fact]
    public void PostAndGetToAClosedPortThrowErrorUrl()
    {
        var client = new CsCommunications();
        // FreeUrl stops its listener before returning, so nothing listens on that port and the
        // connection fails.
        string url = ServerTests.FreeUrl() + "x";
        Assert.StartsWith("Error Url: ", Assert.Throws<Exception>(() => client.ProcessUrl_Post(url, "idu=1")).Message);
        Assert.StartsWith("Error Url: ", Assert.Throws<Exception>(() => client.ProcessUrl_Get(url, "idu=1")).Message);
    }

    [Fact]
    public void GetMacAddressIsTheFirstAdapterUpWithAnAddress()
    {
        NetworkInterface first = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
            n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up
            && n.GetIPProperties().UnicastAddresses.Count > 0);
        // The expected MAC is PhysicalAddress.ToString(), hex digits with no separators, or ""
        // when no adapter is up, non-loopback and addressed.
        Assert.Equal(first == null ? "" : first.GetPhysicalAddress().ToString(), new CsCommunications().GetMacAddress());
    }
}
