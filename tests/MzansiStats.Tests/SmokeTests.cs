using Xunit;

namespace MzansiStats.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void HostStarts()
        {
            var data = Timelines.Folder(35, (d, p) => (100 * (p + 1) + 10 * d).ToString(), (d, p) => (p + d).ToString(), (d, p) => (50 * d + p).ToString());
            var output = Host.Run("Keep Ads\nshow\n", data);
            Assert.Contains("Label NewCasesLabel: 90", output);
        }

        [Fact]
        public void PhoneShows()
        {
            var output = Phone.Capture(() => Phone.Show(new Xamarin.Forms.ContentPage { Title = "x" }));
            Assert.Equal("", output);
        }
    }
}
