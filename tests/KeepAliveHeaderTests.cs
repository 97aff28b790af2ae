/*
 * Feeds Keep-Alive header values to KeepAliveHeader.Parse and checks TimeOut and MaxRequests; the
 * second test reuses one header across two parses to show which values carry over.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using Xunit;

public class KeepAliveHeaderTests
{
    [Fact]
    public void ParsesTimeoutAndMax()
    {
        KeepAliveHeader header = new KeepAliveHeader();
        header.Parse(new List<string> { "timeout=5, max=100" });
        Assert.Equal(TimeSpan.FromSeconds(5), header.TimeOut);
        Assert.Equal(100, header.MaxRequests);
    }

    [Fact]
    public void UnparsableValuesMeanNoLimitAndMissingOnesKeepThePrevious()
    {
        KeepAliveHeader header = new KeepAliveHeader();
        // Values that are not numbers set both limits to their maximum, read here as no limit.
        header.Parse(new List<string> { "timeout=soon, max=many" });
        Assert.Equal(TimeSpan.MaxValue, header.TimeOut);
        Assert.Equal(int.MaxValue, header.MaxRequests);
        // timeout with no value leaves TimeOut at the MaxValue from the first parse, while max
        // updates to 3.
        header.Parse(new List<string> { "max=3, timeout" });
        Assert.Equal(TimeSpan.MaxValue, header.TimeOut);
        Assert.Equal(3, header.MaxRequests);
    }
}
