/*
 * Checks JsonUtils' readers without the game running: a reply with no ret reads as int.MinValue,
 * and numbers sent as strings are parsed into their numeric types.
 */
using LitJson;
using Xunit;

namespace Tests.Core
{
    // The login and every CGI reply go through JsonUtils: ret decides success, retry and error pop-ups.
    public class JsonUtilsTests
    {
        [Fact]
        public void RequestRetIsMinValueWhenTheReplyHasNone()
        {
            Assert.Equal(int.MinValue, JsonUtils.GetRequestRet(null));
            Assert.Equal(int.MinValue, JsonUtils.GetRequestRet(JsonMapper.ToObject("{\"msg\":\"timeout\"}")));
            Assert.Equal(100022, JsonUtils.GetRequestRet(JsonMapper.ToObject("{\"ret\":100022}")));
        }

        [Fact]
        public void NumbersSentAsTextAreReadAsNumbers()
        {
            // uid and money arrive as strings and name as a number, so each getter must convert;
            // 5000000000 is beyond int range, hence GetLong.
            JsonData json = JsonMapper.ToObject("{\"uid\":\"10001\",\"money\":\"5000000000\",\"name\":7}");
            Assert.Equal(10001, JsonUtils.GetInt(json, "uid"));
            Assert.Equal(5000000000L, JsonUtils.GetLong(json, "money"));
            Assert.Equal("7", JsonUtils.GetString(json, "name", string.Empty));
            Assert.Equal(-1, JsonUtils.GetInt(json, "missing", -1));
        }
    }
}
