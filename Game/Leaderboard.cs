/*
 * Routes leaderboard reads and score posts to the first LeaderboardService whose IsService accepts
 * the requested type. It caches read results in ScoreBatch objects keyed by the parameter hash,
 * and queues posts that fail or happen offline in a ScoreQueue for resending. Initialize must run
 * before any other member, since it creates the cache, the queue and the service list. The static
 * score helpers read leaderboardScoreOrder through PaladinArena.Instance, so they need that
 * instance to exist.
 */
using System;
using System.Collections.Generic;
using Arena;
using Arena.Leaderboards;
using Arena.Services;
using UnityEngine;

/// <summary>
///   Responsible for retrieving and storing highscorerelated data
/// </summary>
public class Leaderboard : MonoBehaviour
{
    #region SERVICE KEYWORDS

    /// <summary>
    /// These are field names in PlayerIO database objects. The extra-properties key is appended to
    /// a user ID to form the key of that user's extra-data object.
    /// </summary>
    public static string PlayerioDBExtraPropertiesKey = "ExtraProperties";
    public static string PlayerioDBIdentifierUsername = "UserName";
    public static string PlayerioDBIdentifierDate = "Date";
    public static string PlayerioDBIdentifierScore = "Score";
    public static string PlayerioDBIdentifierIconUrl = "Icon";

    #endregion

    #region Initialize

    private LeaderboardService[] leaderboardServices;
    private List<ScoreBatch> cachedRequests;
    private ScoreQueue scoreQueue;

    public Order leaderboardScoreOrder;
    public GetScoreParameters defaultGetScoreParameters;

    public void Initialize(PaladinArenaServices services)
    {
        cachedRequests = new List<ScoreBatch>();
        scoreQueue = ScoreQueue.CreateScoreQueue();
        // Services whose IService is null are dropped, so GetLeaderboardOfType returns null for
        // their type.
        leaderboardServices = Array.FindAll(new LeaderboardService[] {
            new PlayerIOLeaderboardService(services.GetService(Service.PlayerIO), LeaderboardType.PaladinArena),
            new DummyLeaderboardService(services.GetService(Service.Facebook), LeaderboardType.Dummy) },
            s => s.CorrespondingService() != null);
    }

    #endregion

    #region Exposed Functions

    public void GetScoreData(
        int requestID,
        GetScoreParameters param,
        Action<int, ScoreHolder[], string> callback)
    {
        if (!PaladinArena.HasNetworkConnection())
            PaladinArenaExsceptions.NoConnectionException();

        // Identical parameters give the same hash and so share one batch. A still-usable batch
        // answers from the cache; otherwise the service refills this same batch object.
        var batch = GetScoreBatch(param.GetHash());
        if (!batch.ShouldUseBatch())
        {
            LeaderboardService service = GetLeaderboardOfType(param.leaderboardType);
            if (service == null)
                PaladinArenaExsceptions.ServiceNotSupportedException(param.leaderboardType);
            else
                service.LeaderboardGetRequest(requestID, batch, param, callback);
        }
        else
        {
            // No service call is made; the cached holders are returned with this message instead
            // of null.
            callback(requestID, batch.ScoreHolders, "Request was batched");
        }
    }

    public void SetLeaderboardHighScore(
        int requestID,
        LeaderboardType type,
        string leaderboardID,
        int score,
        Action<int, bool, string> succesCallback)
    {
        // Defaults to no extra data and to resending queued requests.
        SetLeaderboardHighScore(requestID, type, leaderboardID, score, null, true, succesCallback);
    }

    public void SetLeaderboardHighScore(
        int requestID,
        LeaderboardType type,
        string leaderboardID,
        int score,
        bool bResendOldRequests,
        Action<int, bool, string> succesCallback)
    {
        SetLeaderboardHighScore(requestID, type, leaderboardID, score, null, bResendOldRequests, succesCallback);
    }

    public void SetLeaderboardHighScore(
        int requestID,
        LeaderboardType type,
        string leaderboardID,
        int score,
        Dictionary<string, object> extradata,
        bool bResendOldRequests,
        Action<int, bool, string> succesCallback)
    {
        // Offline posts are queued and reported as failed, with a message saying they were stored.
        if (!PaladinArena.HasNetworkConnection())
		{
            scoreQueue.AddItemToQueue(new ScoreRequestData(type, leaderboardID, score, extradata)); 
			succesCallback(requestID, false, "No Internet Connection: Request Was Stored");
			return;
		}

		LeaderboardService service = GetLeaderboardOfType(type);
        if (service == null)
            PaladinArenaExsceptions.ServiceNotSupportedException(type);
        else
            service.LeaderboardPostRequest(
                requestID,
                score,
                leaderboardID,
                extradata,
                (id, succes, message) =>
                {
                    // Any failed post is queued for a later resend before the caller is told.
                    if (!succes)
                        scoreQueue.AddItemToQueue(new ScoreRequestData(type, leaderboardID, score, extradata));

                    succesCallback(id, succes, message);
                });

        // Resending starts right after the post is issued, without waiting for its callback.
        if (bResendOldRequests)
            scoreQueue.TryResendRequests();
    }
    #endregion

    #region Batch

    /// <summary>
    /// In a single pass, takes the first batch with a matching hash and drops other batches that
    /// ShouldUseBatch rejects. The matching one is kept even if stale, because GetScoreData then
    /// fetches into it again. A miss creates and caches a new batch.
    /// </summary>
    ScoreBatch GetScoreBatch(string hash)
    {
        ScoreBatch targetBatch = null;
        var batchesToBeRemoved = new List<ScoreBatch>();

        foreach (ScoreBatch batch in cachedRequests)
            if (batch.isSameRequestHash(hash) && targetBatch == null)
                targetBatch = batch;
            else if (!batch.ShouldUseBatch())
                batchesToBeRemoved.Add(batch);

        foreach (ScoreBatch batch in batchesToBeRemoved)
            cachedRequests.Remove(batch);

        if (targetBatch == null)
        {
            targetBatch = new ScoreBatch(hash);
            cachedRequests.Add(targetBatch);
        }

        return targetBatch;
    }

    /// <summary>
    /// Empties the cache, so every following read goes to its service.
    /// </summary>
    public void ForceRefresh()
    {
        cachedRequests.Clear();
    }

    #endregion

    #region Services

    public LeaderboardService GetLeaderboardOfType(LeaderboardType type)
    {
        for (int i = 0; i < leaderboardServices.Length; i++)
        {
            if (leaderboardServices[i].IsService(type))
                return leaderboardServices[i];
        }
        return null;
    }

    #endregion

    #region Score Comparison

    /// <summary>
    /// With Order.SmallerThen, lower scores win; for example, 95 replaces 120. Otherwise higher
    /// scores win, and equal scores never replace.
    /// </summary>
    public static bool ShouldReplaceScore(int originalScore, int newScore)
    {
        return PaladinArena.Instance.Leaderboard.leaderboardScoreOrder == Order.SmallerThen ?
            newScore < originalScore :
            newScore > originalScore;
    }

    /// <summary>
    /// The worst score is the extreme that any real score beats, so it seeds missing scores and
    /// bounds range queries.
    /// </summary>
    public static int WorstPossibleScore()
    {
        return PaladinArena.Instance.Leaderboard.leaderboardScoreOrder == Order.SmallerThen ?
           int.MaxValue :
           int.MinValue;
    }

    public static int GetBestPossibleScore()
    {
        return PaladinArena.Instance.Leaderboard.leaderboardScoreOrder == Order.SmallerThen ?
             int.MinValue :
             int.MaxValue;
    }

    #endregion

    #region Store

    /// <summary>
    /// Saves pending queued posts through ScoreQueue.StoreQueue.
    /// </summary>
    public void StoreUnsendRequests()
    {
        scoreQueue.StoreQueue();
    }

    #endregion
}
