using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using MelteTia.Data;
using Xunit;

public class DataModelTests
{
    [Fact]
    public void RegionDictionariesRoundTripThroughTheirXmlProxies()
    {
        var region = new Region { Name = "R", Version = "1" };
        region.ProdFamiliesBySystemPath = new Dictionary<string, string> { { "a|b", "round" } };
        region.NoValueMsgsByMsgId = new Dictionary<int, string> { { 4, "m" } };
        var serializer = new XmlSerializer(typeof(Region));
        var writer = new StringWriter();
        serializer.Serialize(writer, region);
        var back = (Region)serializer.Deserialize(new StringReader(writer.ToString()));
        Assert.Equal("round", back.ProdFamiliesBySystemPath["a|b"]);
        Assert.Equal("m", back.NoValueMsgsByMsgId[4]);
        Assert.Null(back.CalculationMethodBySystemPath);
    }
}
