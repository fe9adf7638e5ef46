using UnityEngine;

/// <summary>
/// The in-game HUD: Momo's lives, the challenge line, the boss bar, the plunger slider and a bonus
/// counter for the special modes (arena, Guachinko, Panda run). Show switches every child on, so
/// it then hides again the parts that are not wanted: the slider unless the ball is in the plunger
/// lane, the boss bar unless a boss is set, the bonus counters other than the level's own, and the
/// lives once a mode has hidden them. Those choices are remembered while the HUD is hidden.
/// </summary>
public class HUDController : UIPanelController<HUDController>
{
	public GameObject Lives;

	public UISprite[] LifeIcons;

	public UILabel ChallengeLabel;

	public GameObject BossBar;
	public UISlider BossBarSlider;

	public PlungerSlider PlungerSlider;

	public GameObject ArenaBonusHUD;
	public UILabel ArenaBonusLabel;
	public GameObject GuachinkoBonusHUD;
	public UILabel GuachinkoBonusLabel;
	public GameObject PandaBonusHUD;
	public UILabel PandaBonusLabel;

	private enum BonusHUD
	{
		None,
		Arena,
		Guachinko,
		Panda
	}

	private bool sliderShown;
	private bool livesHidden;
	private BossBarType bossBar = BossBarType.None;
	/// <summary>
	/// Cyvitra has no starting count of its own, so the count at activation fills the bar.
	/// </summary>
	private int bossStartLives;
	private BonusHUD bonusHUD = BonusHUD.None;

	protected override void Awake()
	{
		base.Awake();
		// Only the plain HUD is on until a caller asks for more; this runs before any Start.
		applyParts();
	}

	private void Update()
	{
		if (Hidden)
			return;

		updateLives();
		updateBossBar();
		updateBonusCounter();
	}

	public override void Show()
	{
		base.Show();
		applyParts();
	}

	public void UpdateChallengeText(string text)
	{
		if (ChallengeLabel != null)
			ChallengeLabel.text = text;
	}

	public void ActivateBossBar(BossBarType type)
	{
		bossBar = type;
		bossStartLives = 0;
		if (type == BossBarType.Cyvitra && Cyvitra.Instance != null)
			bossStartLives = Cyvitra.Instance.LivesLeft;
		applyParts();
	}

	public void DeactivateBossBar()
	{
		bossBar = BossBarType.None;
		applyParts();
	}

	public void ShowSlider()
	{
		sliderShown = true;
		applyParts();
	}

	public void HideSlider()
	{
		sliderShown = false;
		applyParts();
	}

	public void HideLifes()
	{
		// Called every frame by the bonus run, so it only switches when something changes.
		if (livesHidden)
			return;
		livesHidden = true;
		applyParts();
	}

	public void ShowArenaBonusHUD()
	{
		bonusHUD = BonusHUD.Arena;
		applyParts();
	}

	public void ShowGuachinkoBonusHUD()
	{
		bonusHUD = BonusHUD.Guachinko;
		applyParts();
	}

	public void ShowPandaBonusHUD()
	{
		bonusHUD = BonusHUD.Panda;
		applyParts();
	}

	private void applyParts()
	{
		setPartActive(Lives, !livesHidden);
		setPartActive(BossBar, bossBar != BossBarType.None);
		setPartActive(PlungerSlider != null ? PlungerSlider.gameObject : null, sliderShown);
		setPartActive(ArenaBonusHUD, bonusHUD == BonusHUD.Arena);
		setPartActive(GuachinkoBonusHUD, bonusHUD == BonusHUD.Guachinko);
		setPartActive(PandaBonusHUD, bonusHUD == BonusHUD.Panda);
	}

	private void setPartActive(GameObject part, bool active)
	{
		if (part != null)
			part.SetRecursivelyActive(active && !Hidden);
	}

	private void updateLives()
	{
		if (livesHidden || LifeIcons == null || InventoryManager.Instance == null)
			return;

		int lives = InventoryManager.Instance.LivesLeft;
		for (int i = 0; i < LifeIcons.Length; i++)
		{
			if (LifeIcons[i] != null)
				LifeIcons[i].enabled = i < lives;
		}
	}

	private void updateBossBar()
	{
		if (bossBar == BossBarType.None || BossBarSlider == null)
			return;

		int lives = 0;
		int startLives = 0;
		switch (bossBar)
		{
			case BossBarType.Panda:
				if (Panda.Instance != null)
				{
					lives = Panda.Instance.LivesLeft;
					startLives = Panda.Instance.initLifeCount;
				}
				break;
			case BossBarType.Kuton:
				if (Kuton.Instance != null)
				{
					lives = Kuton.Instance.LivesLeft;
					startLives = Kuton.Instance.initLifeCount;
				}
				break;
			case BossBarType.Cyvitra:
				if (Cyvitra.Instance != null)
				{
					lives = Cyvitra.Instance.LivesLeft;
					startLives = bossStartLives;
				}
				break;
		}

		if (startLives > 0)
			BossBarSlider.sliderValue = Mathf.Clamp01(lives / (float)startLives);
	}

	private void updateBonusCounter()
	{
		PointsManager points = PointsManager.Instance;
		if (points == null)
			return;

		switch (bonusHUD)
		{
			case BonusHUD.Arena:
				if (ArenaBonusLabel != null)
					ArenaBonusLabel.text = points.TotalPointsArenaLevel.ToString();
				break;
			case BonusHUD.Guachinko:
				if (GuachinkoBonusLabel != null)
					GuachinkoBonusLabel.text = points.TotalPointsLokiLevel.ToString();
				break;
			case BonusHUD.Panda:
				if (PandaBonusLabel != null)
					PandaBonusLabel.text = points.TotalPointsBonusLevel.ToString();
				break;
		}
	}
}
