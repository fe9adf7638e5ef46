using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The scene "LevelSelect": a UICarousel holding one entry per level of the chapter, laid out
	/// with SetItems and turned to the level saved under "selectedlevel". Each entry is a
	/// UILevelButtonNgui (a UIBonusLevelButtonNgui for score levels, with its star bar and unlock
	/// text) whose first child is the button that starts the level; the button forwards drags to
	/// the carousel and steps the selection with the arrow keys. Beside it: the bonus button and the
	/// way back to the main menu (also on the back key).
	/// </summary>
	public static class LevelSelect
	{
		public static void Build()
		{
			Scenes.MenuMusic();
			GameObject root = Scenes.UiRoot("UI Root (LevelSelect)");
			GameObject panel = Scenes.Child(root, "LevelSelect");
			Scenes.Label(panel, "Title", "Momonga", "MENU_LEVEL_SELECT");

			var stars = Scenes.Child<UIAtlas>(panel, "StarAtlas");
			stars.spriteList.Add(new UIAtlas.Sprite { name = "stars", outer = new Rect(0f, 0f, 32f, 32f) });

			var carousel = Scenes.Child<UICarousel>(panel, "Carousel");
			carousel.gameObject.AddComponent<BoxCollider>();
			// The carousel starts selected; its OnSelect hands the selection on to the level button.
			carousel.gameObject.AddComponent<UIButtonKeysPaladin>().startsSelected = true;

			GameManager manager = GameManager.Instance;
			Level[] levels = manager.Levels;
			var items = new List<GameObject>();
			UIButtonKeysPaladinCarousel previous = null;
			for (int i = 0; i < levels.Length; i++)
			{
				Level level = levels[i];
				GameObject item = Scenes.Child(carousel.gameObject, "Level_" + level.UniqueID);
				GameObject button = Scenes.Button(item, level.UniqueID.ToString(), item, "OnClickStartLevel", null);
				button.AddComponent<DragOtherNGUIObject>().DraggableObject = carousel;
				var keys = button.AddComponent<UIButtonKeysPaladinCarousel>();
				keys.carousel = carousel;
				if (previous != null)
				{
					keys.selectOnLeft = previous;
					previous.selectOnRight = keys;
				}
				previous = keys;

				bool scoreLevel = level.GetType() == typeof(ScoreLevel);
				UILevelButtonNgui entry = scoreLevel ? item.AddComponent<UIBonusLevelButtonNgui>() : item.AddComponent<UILevelButtonNgui>();
				entry.Level = level;
				entry.Index = i;
				entry.NameLabel = Scenes.Child<UILabel>(item, "Name");
				entry.DescriptionLabel = Scenes.Child<UILabel>(item, "Description");
				var lockSprite = Scenes.Child<UISprite>(item, "Lock");
				lockSprite.spriteName = "lock";
				entry.LockSprite = lockSprite.gameObject;
				if (scoreLevel)
				{
					var bonus = (UIBonusLevelButtonNgui)entry;
					bonus.StarPrograssBar = Scenes.Child<UITiledSprite>(item, "Stars");
					bonus.StarPrograssBar.atlas = stars;
					bonus.StarPrograssBar.spriteName = "stars";
					bonus.UnlockLabel = Scenes.Label(item, "UnlockText", "Momonga", "LEVEL_UNLOCK");
				}
				items.Add(item);
			}
			carousel.SetItems(items);
			carousel.SetSelectedIndex(Mathf.Clamp(PlayerPrefs.GetInt("selectedlevel", 0), 0, items.Count - 1), false, false);

			GameObject bonusButton = Scenes.Button(panel, "BonusButton", null, "OnClickStartLevel", "LEVEL_RIDDLER_NAME");
			var bonusLevel = bonusButton.AddComponent<UIBonusButton>();
			bonusLevel.Level = (ScoreLevel)manager.GetLevel(LevelName.Riddler);

			GameObject back = Scenes.Button(panel, "BackButton", manager.gameObject, "LoadMain", "MENU_BACK");
			MainMenu.Binding(back, InputType.BackButtonDown, InputType.BackButtonUp);
		}
	}
}
