// The start: does the engine's and the scene's part. Each argument key=value goes into PlayerPrefs,
// a game object with ScoreLevelLoader is made, and the engine's loop runs; the Score scene that the
// loader asks for is built here, then one last line prints canBack and the badge background's angle.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	public const int totalLevelCount = 5;
	public static ScorePanelCalculate scorePanel;

	public static void Main(string[] args) {
		Play(args, 5);
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "canBack {0}, badge background angle {1:F1}",
			scorePanel.canBack, scorePanel.newScoreTextBackround.transform.eulerAngles.z));
	}

	public static void Play(string[] args, float seconds) {
		foreach (var arg in args) {
			var pair = arg.Split('=', 2);
			PlayerPrefs.SetString(pair[0], pair[1]);
		}
		Application.sceneBuilder = BuildScene;
		new GameObject("ScoreLevelLoader").AddComponent(typeof(ScoreLevelLoader));
		Engine.Run(seconds);
	}

	static void BuildScene(string name) {
		if (name != "Score")
			throw new ArgumentException("no scene named " + name);
		scorePanel = (ScorePanelCalculate)new GameObject("ScorePanelCalculate").AddComponent(typeof(ScorePanelCalculate));
		foreach (var field in typeof(ScorePanelCalculate).GetFields()) {
			if (field.FieldType.IsPrimitive)
				continue;
			var gameObject = new GameObject(field.Name);
			field.SetValue(scorePanel, field.FieldType == typeof(GameObject) ? gameObject
				: field.FieldType == typeof(Transform) ? gameObject.transform : gameObject.AddComponent(field.FieldType));
		}
		scorePanel.totalLevelCount = totalLevelCount;
		scorePanel.badParticlePoint.position = new Vector3(-2, 1, 0);
		scorePanel.goodParticlePoint.position = new Vector3(0, 1, 0);
		scorePanel.excellentParticlePoint.position = new Vector3(2, 1, 0);
	}
}
