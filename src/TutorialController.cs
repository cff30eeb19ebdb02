using UnityEngine;
using System.Collections;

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

	IEnumerator Start()
	{
		// The top bar shows the level once its listeners are in, one frame after its Start.
		yield return null;
		yield return null;
		CandyCave.LevelUp(CandyCave.world.level);
	}

	public void LevelChange()
	{
		tutorialComplete.Show();
	}
}
