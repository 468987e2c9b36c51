using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using System.Collections;

public class TESTLeaderboards : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // Invoke finds the method by name, so renaming startdelayed quietly stops this call.
        Invoke("startdelayed",1);
        if (SteamManager.Initialized)
        {
            string name = SteamFriends.GetPersonaName();
        }
    }

    void startdelayed()
    {
    }

    /// <summary>
    /// Must run through StartCoroutine. It finds the board, then uploads newscore. Each Steam call
    /// reports through a callback, so a flag set there is polled once per frame.
    /// </summary>
    public IEnumerator setScore(string boardname, int newscore)
    {
        if (!SteamManager.Initialized)
        {
            Debug.Log("SteamManager is not initialized.");
            yield break;
        }

        Debug.Log("Finding " + boardname + " leaderboard.");

        // Stores whether or not an error occured
        bool error = false;

        // Stores the leaderboard handle upon completion
       SteamLeaderboard_t highScoreLeaderboard = new SteamLeaderboard_t();

        // Stores whether or not the LeaderboardFindResult_t call has been completed
        bool findLeaderboardCallCompleted = false;

        // Create a new call result and assign a delegate to be called on completion.
        CallResult<LeaderboardFindResult_t> findLeaderboardAttemptResults = CallResult<LeaderboardFindResult_t>.Create();

        // Case insensitive search on the leaderboard name.
        SteamAPICall_t findLeaderboardCall = SteamUserStats.FindLeaderboard(boardname);

        // Set the delegate
        findLeaderboardAttemptResults.Set(findLeaderboardCall, delegate (LeaderboardFindResult_t leaderboardFindResult, bool failure)
        {

            // Set the leaderboard handle on success
            if (!failure && leaderboardFindResult.m_bLeaderboardFound == 1)
            {
                // The handle is only usable when the found flag is 1; otherwise it keeps its
                // default.
                highScoreLeaderboard = leaderboardFindResult.m_hSteamLeaderboard;
            }
            // or record an error on failure
            else
            {
                error = true;
            }

            // Notify the main thread whether or not this call has completed yet
            findLeaderboardCallCompleted = true;
        });

        // If the call hasn't completed, wait a frame, check again, repeat
        while (!findLeaderboardCallCompleted)
        {
            // There is no timeout, so if the call result never arrives this coroutine waits
            // forever.
            yield return null;
        }

        // Exit if an error occured
        if (error)
        {
            Debug.Log("Error finding " + boardname + " leaderboard");
            yield break;
        }

        Debug.Log("Uploading score to " + boardname + " leaderboard.");

        // Stores the result of LeaderboardScoreUploaded_t
        LeaderboardScoreUploaded_t leaderboardScore = new LeaderboardScoreUploaded_t();

        // Stores whether or not the LeaderboardScoreUploaded_t call has completed
        bool uploadLeaderboardScoreCallCompleted = false;

        // Create the call result
        CallResult<LeaderboardScoreUploaded_t> uploadLeaderboardScoreAttemptResult = CallResult<LeaderboardScoreUploaded_t>.Create();

        // Upload a test score
        SteamAPICall_t uploadLeaderboardScoreCall = SteamUserStats.UploadLeaderboardScore(
          highScoreLeaderboard,
          ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest,
          newscore,
          new int[0], 0
        );

        // Set the delegate
        uploadLeaderboardScoreAttemptResult.Set(uploadLeaderboardScoreCall, delegate (LeaderboardScoreUploaded_t scoreUploadedResult, bool failure)
        {

            // Set the score on success
            if (!failure && scoreUploadedResult.m_bSuccess == 1)
            {
                leaderboardScore = scoreUploadedResult;
            }
            // or record an error on failure
            else
            {
                // error is false on reaching this point, because the find step exits when it is
                // set.
                error = true;
            }

            // Notify the main thread whether or not this call has completed yet
            uploadLeaderboardScoreCallCompleted = true;
        });

        // If the call resul hasn't completed, wait a frame, check again, repeat
        while (!uploadLeaderboardScoreCallCompleted)
        {
            yield return null;
        }

        // Exit if an error occured
        if (error)
        {
            Debug.Log("Error uploading to High Score leaderboard.");
            yield break;
        }

        // Print the result to the console
        if (leaderboardScore.m_bScoreChanged == 1)
        {
            Debug.Log("New high score! Global rank #{0}." + leaderboardScore.m_nGlobalRankNew);
        }
        else
        {
            Debug.Log("A previous score was better. Global rank #{0}." + leaderboardScore.m_nGlobalRankNew);
        }
    }
}
