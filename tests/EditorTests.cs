using System;
using System.IO;
using Xunit;

/// <summary>
/// The AVG editor and character view scenes. They never download: they read the tables and
/// bundles that a device fetched in the Main scene, so the device runs Main once up to the title
/// screen, and the data server is stopped before the scenes start.
/// </summary>
public class EditorTests : IClassFixture<EditorTests.Device>
{
	public sealed class Device : IDisposable
	{
		public readonly Stage Stage = new Stage();

		public Device()
		{
			Stage.StartDataServer();
			using (Player p = Stage.Play())
			{
				p.WaitFor("UI001_Start", "[UDIDLoginClick]", 60);
			}
			Stage.StopDataServer();
		}

		/// <summary>The Player on the same device, loading the named scene instead of Main's.</summary>
		public Player Scene(string name)
		{
			return new Player(Stage.Start("Player.dll", "--streaming", Stage.Streaming, "--persistent", Path.Combine(Stage.Dir, "device-1"),
				"--device", "device-1", "--speed", "4", "--scene", name));
		}

		public void Dispose() { Stage.Dispose(); }
	}

	private readonly Device mDevice;

	public EditorTests(Device device) { mDevice = device; }

	[Fact]
	public void AvgEditorPlaysTheTypedStoryAndIgnoresAnIdWithNoStory()
	{
		using (Player p = mDevice.Scene("AvgEditor"))
		{
			p.WaitFor("UI_AvgEditor", "btnPlay [BtnPlayMouseClick]");
			p.Do("type UI_AvgEditor/Input 9999");
			p.Click("UI_AvgEditor/btnPlay");
			p.Wait(2);
			Assert.DoesNotContain(p.Show(), l => l.Contains("UI012_AvgMode"));

			p.Do("type UI_AvgEditor/Input 1");
			p.Click("UI_AvgEditor/btnPlay");
			p.WaitFor("UI012_AvgMode", "lblChat = Spring. The first day at Sakura Academy.");
		}
	}

	[Fact]
	public void CharacterViewLoadsTheTypedCharacterAndPlaysItsActionAndEmotion()
	{
		using (Player p = mDevice.Scene("CharacterView"))
		{
			p.Wait(2);
			p.Do("type UI_AvgEditor/Input 10001");
			p.Click("UI_AvgEditor/btnPlay");
			p.WaitFor("UI_CharacterView", "Button_Play [BtnPlayMouseClick]");
			p.Click("UI_CharacterView/Popup_Emotion");
			p.WaitFor("UI_CharacterView/Popup_Emotion", "Drop-down List/No Emotion [OnItemClick]");
			p.Click("UI_CharacterView/Popup_Emotion/Drop-down List/No Emotion");
			Assert.Equal(new[] { "UI Root (2D)/Camera/UI_CharacterView/UI_CharacterView/Popup_Emotion = No Emotion" }, p.Show("UI_CharacterView/Popup_Emotion"));
			p.Click("UI_CharacterView/Button_Play");
			p.Click("UI_CharacterView/Button_Talk");
			p.Wait(1);
			Assert.DoesNotContain(p.Errors, l => l.Contains("Exception"));
		}
	}
}
