/*
 * Checks the named data services: Create hands out one service per name until that service is
 * deleted, and listeners hear a key's value only when it changes or when the set is forced.
 */
using System.Collections.Generic;
using Xunit;

public class DataTests : GameTest
{
    [Fact]
    public void CreateSharesOneServiceANameUntilDeleted()
    {
        DataListenerService service = DataListenerServer.Create("Bus");
        Assert.Same(service, DataListenerServer.Create("Bus"));
        Assert.Same(service, DataListenerServer.GetService("Bus"));
        Assert.NotSame(service, DataListenerServer.Create("Other"));

        DataListenerServer.DelService("Bus");
        Assert.Null(DataListenerServer.GetService("Bus"));
        Assert.NotSame(service, DataListenerServer.Create("Bus"));
        DataListenerServer.DelALLService();
        Assert.Null(DataListenerServer.GetService("Bus"));
        Assert.Null(DataListenerServer.GetService("Other"));
    }

    [Fact]
    public void ListenersAreCalledOnAChangeOrWhenTriggered()
    {
        List<object> values = Listen("Bus", "score");
        DataListenerService service = DataListenerServer.GetService("Bus");
        service.SetData("score", 1);
        service.SetData("score", 1);
        service.SetData("score", 2);
        // Setting 1 twice calls the listener once, setting 2 again calls it only because the third
        // argument forces it, and "other" has no listener, which gives 1, 2, 2.
        service.SetData("score", 2, true);
        service.SetData("other", 3);
        Assert.Equal(new object[] { 1, 2, 2 }, values);
    }
}
