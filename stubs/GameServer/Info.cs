// Stand-in for the game's server: the help screen's questions and answers (the seed's "faq", by
// language) and the TV tab's list of matches (the fixtures the server holds for its clubs).
// Replies have the shapes HelpController.LoadFAQCallback (FAQDataDownload) and
// ModalController.GetTVFixtureListDataCallback (GameData.tvFixtureData) read.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// How many of the latest matches the TV tab is given (the client sorts them by arena).
		const int TvFixtureCount = 50;

		/// <summary>The FAQ in the club's language (English when there is none), grouped by category in seed order.</summary>
		[Action("getFAQ")]
		JObject GetFAQ(Request r)
		{
			var faq = Seed["faq"] as JObject ?? new JObject();
			var entries = (faq[r.Account.Language] ?? faq["English"]) as JArray ?? new JArray();
			var data = new JObject { ["catTitle"] = new JArray(), ["catCnt"] = new JArray(), ["title"] = new JArray(), ["answer"] = new JArray() };
			foreach (var category in entries.OfType<JObject>().GroupBy(e => StrOf(e, "category"))) {
				((JArray)data["catTitle"]).Add(category.Key);
				((JArray)data["catCnt"]).Add(category.Count());
				foreach (JObject e in category) {
					((JArray)data["title"]).Add(StrOf(e, "title"));
					((JArray)data["answer"]).Add(StrOf(e, "answer"));
				}
			}
			return new JObject { ["success"] = 1, ["faqData"] = data };
		}

		/// <summary>The latest matches of every club the server holds (their fixtureData), newest first, each once.</summary>
		[Action("tvFixtureList")]
		JObject TvFixtureList(Request r)
		{
			var latest = accounts.Values
				.SelectMany(a => (a.Game["fixtureData"] as JArray ?? new JArray()).OfType<JObject>())
				.GroupBy(f => StrOf(f, "FixtureID")).Select(g => g.First())
				.OrderByDescending(f => IntOf(f, "FixtureTime")).ThenByDescending(f => StrOf(f, "FixtureID"))
				.Take(TvFixtureCount);
			var list = new JArray(latest.Select(f => f.DeepClone()));
			r.Account.Game["tvFixtureData"] = list;
			return new JObject { ["success"] = 1, ["tvFixtureData"] = list.DeepClone() };
		}
	}
}
