using Xunit;

namespace DrateTix.Tests
{
    public class BuildTests
    {
        [Fact]
        public void DataAccessLoads() => Assert.NotNull(typeof(DrateTix.DataAccess.Cache.eStatus));
    }
}
