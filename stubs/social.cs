// Stand-in for Unity's Social API and the Google Play Games sign-in service. The Play Games
// stand-in signs the player in when asked, keeps the reported scores and achievements in memory,
// prints each report and prints the leaderboard when shown. Not the service.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Routes Social calls to whatever platform Activate installs. The Play Games platform serves
	/// as its own local user and records scores per board and achievement progress by id.
	/// </summary>
	public interface IUserProfile { }
	public interface ILocalUser : IUserProfile { bool authenticated { get; } void Authenticate (Action<bool> callback); }
	public interface IScore { }
	public interface ILeaderboard { }

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore (long score, string board, Action<bool> callback);
		void ReportProgress (string achievementID, double progress, Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore (long score, string board, Action<bool> callback) { Active.ReportScore (score, board, callback); }
		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) { Active.ReportProgress (achievementID, progress, callback); }
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder { public PlayGamesClientConfiguration Build () { return new PlayGamesClientConfiguration (); } }
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static PlayGamesPlatform Instance { get; private set; }
		public readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>> ();
		public readonly Dictionary<string, double> achievements = new Dictionary<string, double> ();

		public static void InitializeInstance (BasicApi.PlayGamesClientConfiguration configuration) { Instance = new PlayGamesPlatform (); }
		public static PlayGamesPlatform Activate () {
			UnityEngine.Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get; private set; }

		/// <summary>
		/// In this stub sign-in succeeds at once with no screen. The real service can show a
		/// sign-in screen and can fail.
		/// </summary>
		public void Authenticate (Action<bool> callback) {
			authenticated = true;
			Console.WriteLine ("signed in as player");
			callback (true);
		}

		public void ReportScore (long score, string board, Action<bool> callback) {
			if (authenticated) {
				if (!scores.ContainsKey (board)) scores [board] = new List<long> ();
				scores [board].Add (score);
				Console.WriteLine ("score " + score + " reported to " + board);
			}
			callback (authenticated);
		}

		public void ReportProgress (string achievementID, double progress, Action<bool> callback) {
			if (authenticated) {
				achievements [achievementID] = progress;
				Console.WriteLine ("achievement " + achievementID + " at " + progress + "%");
			}
			callback (authenticated);
		}

		/// <summary>Prints the board's best reported score of the signed-in player.</summary>
		public void ShowLeaderboardUI (string board) {
			List<long> reported;
			Console.WriteLine ("leaderboard " + board + ": " + (authenticated && scores.TryGetValue (board, out reported) ? "1. player " + reported.Max () : "empty"));
		}
	}
}
