using Arena.Config;
using Arena.Services;
using UnityEngine;

/// <summary>
/// The root of the online layer, kept for the whole run. It holds the PlayerIO settings, builds
/// the services (Facebook, and PlayerIO on top of it) on its own object, owns the Leaderboard and
/// initializes it with those services, and loads the remote config.
/// </summary>
public class PaladinArena : SingletonMonoBehaviour<PaladinArena>
{
	/// <summary>
	/// The PlayerIO game this build connects to.
	/// </summary>
	public string PlayerioGameID = "local-game";

	/// <summary>
	/// The connection and the user id of a connect made without a Facebook login.
	/// </summary>
	public string PlayerioDefaultConnection = "public";
	public string PlayerioDefaultUserId = "guest";

	/// <summary>
	/// The BigDB indexes the public leaderboard requests read, over the score and over the date of
	/// each board's objects; each is named after its property (Leaderboard.PlayerioDBIdentifier*).
	/// </summary>
	public string PlayerioIndexSortByScore = "Score";
	public string PlayerioIndexSortByDate = "Date";

	[SerializeField]
	private Leaderboard leaderboard;

	private PaladinArenaServices services;
	private ExternalConfig externalConfig;

	public Leaderboard Leaderboard
	{
		get
		{
			BuildServices();
			return leaderboard;
		}
	}

	public PaladinArenaServices Services
	{
		get
		{
			BuildServices();
			return services;
		}
	}

	public ExternalConfig ExternalConfig
	{
		get
		{
			BuildServices();
			return externalConfig;
		}
	}

	public static bool HasNetworkConnection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
		BuildServices();
	}

	private void BuildServices()
	{
		if (services != null)
			return;

		FacebookService facebookService = GetComponent<FacebookService>();
		if (facebookService == null)
			facebookService = gameObject.AddComponent<FacebookService>();

		PlayerIOService playerIOService = PlayerIOService.CreateIOService(gameObject, facebookService);

		services = new PaladinArenaServices(facebookService, playerIOService);

		if (leaderboard == null)
			leaderboard = GetComponent<Leaderboard>();
		if (leaderboard == null)
			leaderboard = gameObject.AddComponent<Leaderboard>();
		leaderboard.Initialize(services);

		externalConfig = new ExternalConfig(this);
	}

	/// <summary>
	/// Keeps the score posts not sent yet for the next run.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (services != null)
			leaderboard.StoreUnsendRequests();
	}
}
