using Xunit;

namespace DrateTix.Tests
{
    /// <summary>Job: open the app and land on the right screen.</summary>
    public class OpenAppTests
    {
        [Fact]
        public void OpensOnTheUrlScreenThenSignInThenHomeAndStaysSignedIn()
        {
            using var app = new TestApp();
            Assert.Contains("activity: UrlVerificationActivity", app.Screen());
            app.Connect();
            Assert.Contains("activity: LoginActivity", app.Screen());
            app.SignIn();
            Assert.Contains("activity: MainActivity", app.Screen());
            app.Phone.Restart();
            Assert.Contains("activity: MainActivity", app.Screen());
        }
    }
}
