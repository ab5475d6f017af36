using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J15: data packs, through the game's DataPackListController against the server stand-in.
public class Job15DataPackTests
{
	[Fact]
	public void TheListIsFetchedAPackChosenFromItAndLikedOnce()
	{
		using (var w = new JobWorldB()) {
			GameManager gm = w.Gm;
			// The list modal as the game opens it (a prefab): its title, then the controller, which fetches the list at its start.
			JobWorldB.NeedAll("DatapackSelectModal3(Clone)/TopPanel/ModalTopPanel/TitleText", typeof(Text),
				"DatapackSelectModal3(Clone)/DataPackList", typeof(DataPackListController));
			DataPackListController list = GameObject.Find("DatapackSelectModal3(Clone)/DataPackList").GetComponent<DataPackListController>();
			Assert.True(JobWorldB.StepUntil(() => !string.IsNullOrEmpty(list.dataPackList)), "list fetched");
			JSONNode first = JSON.Parse(list.dataPackList)["packList"][0];

			list.selectDataPack(first["DataPackID"].Value);

			Assert.True(JobWorldB.StepUntil(() => gm.gameData.dataPackID == first["DataPackID"].AsInt), "pack chosen");
			Assert.Equal(first["Name"].Value, gm.gameData.dataPackName);
			Assert.NotEmpty(gm.gameData.dataPackData);
			Assert.Equal(1, gm.gameData.dataPackChanged);

			list.votePack(1);
			Assert.True(JobWorldB.StepUntil(() => gm.gameData.dataPackVote == 1), "liked");
			Assert.Equal(100, gm.gameData.dataPackRating);
			// The same vote again is not sent.
			list.votePack(1);
			JobWorldB.StepUntil(() => false, 200);
			Assert.Equal(1, w.CountOf("voteDataPack"));
		}
	}
}
