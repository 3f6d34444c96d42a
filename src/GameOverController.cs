/*
 * Shows the survival time saved by CharController as whole seconds, stores it under "timeHigh"
 * when it beats the best, and restarts by loading scene 0.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class GameOverController : MonoBehaviour
{
	[SerializeField] private Text textScore;

	// Use this for initialization
	void Start ()
	{
		textScore.text = "You survived " + ((int)PlayerPrefs.GetFloat("time")).ToString() + " seconds";
		if (PlayerPrefs.GetFloat ("time") > PlayerPrefs.GetFloat ("timeHigh", 0)){
			PlayerPrefs.SetFloat ("timeHigh", PlayerPrefs.GetFloat ("time"));
		}
	}

	public void OnRestartClick(){
		SceneManager.LoadScene (0);
	}
}
