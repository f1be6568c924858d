/*
 * Tests that opening the start screen chooses the analytics session key from the product name, or
 * keeps the serialized key when none matches, and loads the first level after three seconds.
 */
using Analytics;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : World
{
	static Flurry Start(string product, string serializedKey = "")
	{
		Application.productName = product;
		Open("StartScreen", () =>
		{
			StartScreen start = Add<StartScreen>("StartScreen");
			start.FirstLevel = "GameScene";
			// Fills the private serialized key field, as the inspector would.
			Set(start, "_androidApiKey", serializedKey);
		});
		return MonoSingleton<Flurry>.Instance;
	}

	[Fact]
	public void StartScreenStartsTheMappedSessionAndLoadsTheFirstLevelAfterThreeSeconds()
	{
		Flurry flurry = Start("Talking Panda");
		Assert.Equal("YOUR_FLURRY_API_KEY_PANDA", flurry.sessionKey);
		Assert.Equal(LogLevel.All, flurry.logLevel);
		// Running 2.9 seconds, then 0.2 more, brackets the three-second delay from both sides.
		Host.Run(2.9f);
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal("StartScreen", SceneManager.GetActiveScene().name);
		Host.Run(0.2f);
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Assert.True(flurry);
	}

	[Fact]
	public void StartScreenKeepsTheSerializedKeyWhenNoProductMatches()
	{
		Application.identifier = "talking.toy.other";
		Assert.Equal("SERIALIZED", Start("Talking Something", "SERIALIZED").sessionKey);
	}
}
