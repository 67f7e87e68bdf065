/*
 * Pins GetValue's output: keys are sorted, each scalar is followed by #, nested objects are sorted
 * too, array items are joined bare, and empty and null values are dropped.
 */
using com.caltazo;
using Newtonsoft.Json.Linq;
using Xunit;

namespace tests
{
    public class GetValueTests
    {
        [Fact]
        public void SortsKeysAndFlattensNestedValues()
        {
            JObject obj = JObject.Parse(@"{""b"":""2"",""a"":""1"",""e"":"""",""n"":null,""d"":{""y"":""Y"",""x"":""X""},""c"":[""p"",""q""]}");

            Assert.Equal("1#2#pqX#Y#", string.Join("", GetValue.GetValues(obj)));
        }
    }
}
