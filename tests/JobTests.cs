using Xunit;

namespace TrainMobileID.Tests
{
    /// <summary>One short test a job (../shared/JOBS.md), typed into the host as a person would.</summary>
    public class JobTests
    {
        [Fact]
        public void Job03_LoginWithTrainShowsMainScreenWithCaptureEnabled()
        {
            using var h = new HostSession();
            string s = h.Run("type txtUsername train", "type txtPassword train", "click btnSignIn");
            string sLast = HostSession.Last(s);
            Assert.Contains("== MainActivity", sLast);
            Assert.Matches("btnCaptureOne Button \"Capture\"\\s*\n", sLast);
        }
    }
}
