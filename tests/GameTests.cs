using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from the example's scene on a reset engine and drives it as the host does.
/// </summary>
public class GameTests
{
	public GameTests() => Scene.Build();

	static GameObject Find(string name) => Host.Find(name);
	static T Get<T>(string name) => Find(name).GetComponent<T>();

	[Fact]
	public void J05_CoinScoresHundredWithSparkleAndPopup()
	{
		Host.Run("call GameSystem CoinScored Rock");
		Assert.Equal("0000100", Get<Text>("Score").text);
		GameObject popup = Find("+100");
		Assert.Equal("Canvas", popup.transform.parent.name);
		Assert.Equal(new Vector2(150, 90), popup.GetComponent<RectTransform>().anchoredPosition);
		GameObject sparkle = Find("coinsparkle(Clone)");
		Assert.True(sparkle.activeSelf);
		Assert.Equal(new Vector3(5, 3, 0), sparkle.transform.position);
	}

	[Fact]
	public void J09_VersionShownOnAwake()
	{
		Assert.Equal("Version 1.0", Get<Text>("Version").text);
		Assert.Equal("1.0", Manager.Version);
	}
}
