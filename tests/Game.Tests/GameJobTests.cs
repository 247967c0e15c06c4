using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's jobs (G1-G17 of JOBS.md), each through the scene the player loads.</summary>
public class GameJobTests
{
	[Fact]
	public void G4_G5_AVolleyLandsAndTheNextWaveComes()
	{
		using (var w = new World())
		{
			w.InGame();
			w.PlayTurn();
			Assert.Equal(2, (int)BlockManager.Instance.stage);
		}
	}
}
