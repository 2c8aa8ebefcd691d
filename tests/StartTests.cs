/*
 * Each test builds its own Stage and waits, under the whole output of "UI001_Start", for the login
 * button tagged [UDIDLoginClick]. The tests then check the data server's GET log, retry after the
 * data server comes up late, or start a second Player on the same default device and expect no
 * further .jnz, .unity3d or .mp3 downloads.
 */
using System.Linq;
using Xunit;

/// <summary>
/// Start the program up to the title screen.
/// </summary>
public class StartTests
{
	[Fact]
	public void DownloadsEverythingAndShowsTheTitleWithItsLoginButtons()
	{
		using (Stage stage = new Stage())
		{
			stage.StartDataServer();
			using (Player p = stage.Play())
			{
				var title = p.WaitFor("UI001_Start", "[UDIDLoginClick]", 60);
				Assert.Contains(title, l => l.EndsWith("B1 [FBLogin]"));
				Assert.Contains(stage.DataRequests, r => r.Contains("/Version.txt"));
				Assert.Contains(stage.DataRequests, r => r.Contains("/CommonStr.jnz"));
				Assert.Contains(stage.DataRequests, r => r.Contains("/UI_GrpMain.unity3d") || r.Contains(".unity3d"));
			}
		}
	}

	[Fact]
	public void WithTheDataServerDownTheBoxRestartsOnceItIsUp()
	{
		using (Stage stage = new Stage())
		using (Player p = stage.Play())
		{
			// The server list is the first file asked of the data server (CommonStr 2012).
			p.WaitFor("UI_MsgBox1Btn/L0", "Cannot read the server list", 60);
			// The data server is started only once the Player shows the error box; clicking B0
			// then has to fetch the list again.
			stage.StartDataServer();
			p.Click("UI_MsgBox1Btn/B0");
			p.WaitFor("UI001_Start", "[UDIDLoginClick]", 60);
		}
	}

	[Fact]
	public void ASecondStartFetchesNothingAgain()
	{
		using (Stage stage = new Stage())
		{
			stage.StartDataServer();
			using (Player p = stage.Play())
			{
				p.WaitFor("UI001_Start", "[UDIDLoginClick]", 60);
			}
			// Both Players use Play's default device, so they share one persistent directory; only
			// the second Player's requests remain after this.
			stage.DataRequests.Clear();
			using (Player p = stage.Play())
			{
				p.WaitFor("UI001_Start", "[UDIDLoginClick]", 60);
			}
			Assert.DoesNotContain(stage.DataRequests, r => r.Contains(".jnz") || r.Contains(".unity3d") || r.Contains(".mp3"));
		}
	}
}
