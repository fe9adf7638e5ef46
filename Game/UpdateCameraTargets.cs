using UnityEngine;
/// <summary>
/// Class that does the work of the rendering to the screen changed from TV to controller or stratch between both.
/// </summary>
public class UpdateCameraTargets : MonoBehaviour {
    /// <summary>
    /// The current game screen.
    /// </summary>
    public enum GameScreen {
        /// <summary>
        /// Stratch mode.
        /// </summary>
        TVAndGamePad,
        /// <summary>
        /// TV only mode.
        /// </summary>
        TVOnly,
        /// <summary>
        /// Controller only mode.
        /// </summary>
        GamePadOnly
    }

    /// <summary>
    /// The display screen.
    /// </summary>
    static GameScreen displayScreen = GameScreen.TVAndGamePad;

    /// <summary>Changes the game screen.
    /// The new config.
    /// Also updates the screen to accomplish the new changes.
    /// </summary>
    public static void ChangeGameScreen(GameScreen newConfig) {
        // The stored mode is readable through CurrentScreens; updateScreen has no body, so no
        // camera changes.
        displayScreen = newConfig;
        updateScreen();
    }

    /// <summary>Gets the screen currently displayed.
    /// </summary>
    /// <value>The screen currently displayed.</value>
    public static GameScreen CurrentScreens {
        get {
            return displayScreen;
        }
    }

    /// <summary>Updates the screen depending on the selected mode.
    /// </summary>
    private static void updateScreen(){

    }

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    void Start () {
        updateScreen();
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update () {
	
	}
}
