// Stand-in for the games-services plug-in (sign-in and leaderboard): no service is reached. It is
// signed out; only a test's own call to SetUserLoggedIn signs it in. SubmitScore prints its call.
using System;

public class GoogleGPGS
{
	static readonly GoogleGPGS instance = new GoogleGPGS();
	bool loggedIn;

	public static GoogleGPGS Instance() { return instance; }
	public bool IsUserLoggedIn() { return loggedIn; }
	public void SetUserLoggedIn(bool value) { loggedIn = value; }
	public void SubmitScore(string leaderboardId, long score) { Console.WriteLine("GPGS: SubmitScore " + leaderboardId + " " + score); }
}
