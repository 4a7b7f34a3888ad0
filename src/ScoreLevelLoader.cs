using UnityEngine;


	[System.Serializable]
public class ScoreLevelLoader : MonoBehaviour {

	// Use this for initialization
	public void Start () {
		// Loads the score scene as soon as this object starts.
		Application.LoadLevel("Score");
	
	}
}
