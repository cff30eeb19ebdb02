using UnityEngine;

/// <summary>
/// Runs the tutorial level (scene 4): finishing its level shows the tutorial-complete screen.
/// </summary>
public class TutorialController : MonoBehaviour
{
	public static TutorialController instance;

	public TutorialCompleteUI tutorialComplete;

	void Awake()
	{
		instance = this;
	}

	public void LevelChange()
	{
		tutorialComplete.Show();
	}
}
