using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class Job08Scratch
{
	readonly ITestOutputHelper output;
	public Job08Scratch(ITestOutputHelper o) { output = o; }
	[Fact]
	public void Scratch()
	{
		using (var w = new JobWorld()) {
			Assert.True(w.Start());
			Assert.True(Actions.Until(Scenes.MenuIsUp, 20));
			GameManager gm = w.Gm;
			output.WriteLine("anim " + (GameObject.Find("AnimatedPieces") != null) + " free " + gm.freePackState + " tw " + gm.gameData.clubData.tutorialWins);
			output.WriteLine(string.Join(" ", gm.gameData.playerData.Select(p => p.playerDataID + ":" + p.level + "/" + p.levelProgress)));
			for (int i = 0; i < 12; i++) Actions.Do("tap");
			output.WriteLine("anim " + (GameObject.Find("AnimatedPieces") != null) + " free " + gm.freePackState);
			foreach (string l in System.IO.File.ReadAllLines("/tmp/j08/redeem.txt")) Actions.Do(l);
			Actions.Wait(2);
			for (int i = 0; i < 12; i++) Actions.Do("tap");
			output.WriteLine("anim " + (GameObject.Find("AnimatedPieces") != null) + " free " + gm.freePackState + " " + string.Join(" ", w.Server.Received));
			output.WriteLine(string.Join(" ", gm.gameData.playerData.Select(p => p.playerDataID + ":" + p.level + "/" + p.levelProgress)));
		}
	}
}
