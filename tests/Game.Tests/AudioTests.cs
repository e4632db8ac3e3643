using UnityEngine;
using Xunit;

public class AudioTests
{
	[Fact]
	public void TheMenuMusicAndItsRadioVersionStartAgainEachTimeTheirClipsEnd()
	{
		GarageTests.OnDevice("audio-menu-music", "\"Battles\": 2", string.Empty, menu =>
		{
			// The scene data carries no clips, so the main menu asked at the start for its music and the music's radio version and found none: AudioManager starts both once there is a clip (a short one here) and again each time it ends.
			foreach (SoundsManager.AudioCategory category in SingletonMonoBehaviour<SoundsManager>.Instance.AudioCategories)
			{
				if (category.Name == "Music" || category.Name == "RadioMusic")
				{
					category.AudioItems.Add(new SoundsManager.AudioItem { Name = category.Name == "Music" ? "musicMenu_0" : "musicMenu_0_radio", ClipLength = 2f });
				}
			}
			PlayerLoop.Run(1f);
			Assert.True(SoundsManager.IsPlaying("musicMenu_0"));
			Assert.True(SoundsManager.IsPlaying("musicMenu_0_radio"));

			PlayerLoop.Run(3f);
			Assert.True(SoundsManager.IsPlaying("musicMenu_0"));
			Assert.True(SoundsManager.IsPlaying("musicMenu_0_radio"));
			Assert.Empty(Engine.Errors);
		});
	}
}
