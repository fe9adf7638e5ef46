/*
 * Extends the level button to show star progress as a stretched tiled sprite and, for locked bonus
 * levels, a localized unlock hint.
 */
using UnityEngine;

public class UIBonusLevelButtonNgui : UILevelButtonNgui {

	/// <summary>
	/// Yields Level only when its runtime type is exactly ScoreLevel, so a subclass instance gives
	/// null.
	/// </summary>
	private ScoreLevel scoreLevel {
		get {
			if(Level.GetType() == typeof(ScoreLevel))
				return Level as ScoreLevel;
			else
				return null;
		}
	}
	
	public UITiledSprite StarPrograssBar;
	public UILabel UnlockLabel;
	
	public override void FillOut ()
	{	
		base.FillOut();
		float ProgressFill = 0;
		if(scoreLevel.IsThreeStarUnlocked)
			ProgressFill = 1;
		else if(scoreLevel.IsTwoStarUnlocked)
			ProgressFill = 2f / 3f;
		else if(scoreLevel.IsOneStarUnlocked)
			ProgressFill = 1f / 3f;
		
		Vector3 v = StarPrograssBar.gameObject.transform.localScale;
		// A full bar is three sprite widths wide, so each star adds one width. With two stars and
		// a 20-unit sprite, the x scale is 2/3 × 60 = 40.
		v.x = ProgressFill * (StarPrograssBar.GetAtlasSprite().outer.width * 3);
		StarPrograssBar.gameObject.transform.localScale = v;
		
		StarPrograssBar.gameObject.SetRecursivelyActive(!Level.Locked);
		if(Level.Locked){

			if(Level.LevelType == LevelType.BonusLevel){
				UnlockLabel.text = LocalizationEngine.GetString(scoreLevel.TranslationFile, scoreLevel.UnlockTextID);
			}
		}
		else
			UnlockLabel.gameObject.SetRecursivelyActive(false);
			
	}
}
