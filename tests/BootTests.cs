using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void FirstLaunchBootsTheTutorialWorldToTheMainMenu()
	{
		Game.Start(tutorialDone: false);
		Game.Run("wait 3");
		Assert.Equal(Scene.BundleId, GameFunctions.bundleId);
		Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
		Assert.Equal(100, SingletonBehavior<WorldSpawner>.Instance.Template.WorldIndex);
		Assert.True(Logo3D.tweenDone);
		Assert.True(Game.Active("HandTip"));
		Assert.False(Game.Active("MainMenu/Button-Characters"));
		Assert.True(Game.Active("MainMenuGui"));
		Game.NoErrors("StartGameIntro");
	}
}
