// Stand-in for the GUI controls that come with the engine (SpriteText, UIPanel, UIButton): what a
// control is told stays readable on it and is printed as one line with the game time.
using UnityEngine;

public class SpriteText : MonoBehaviour {
	string text;
	public string Text {
		get => text;
		set {
			text = value;
			Engine.Log($"{gameObject.name} text {value}");
		}
	}
}

public class UIPanel : MonoBehaviour {
	public string transition { get; private set; }
	public void StartTransition(string name) {
		transition = name;
		Engine.Log($"{gameObject.name} transition {name}");
	}
}

public class UIButton : MonoBehaviour {
	public enum CONTROL_STATE { NORMAL, DISABLED }
	public CONTROL_STATE controlState { get; private set; }
	public void SetControlState(CONTROL_STATE state) {
		controlState = state;
		Engine.Log($"{gameObject.name} state {state}");
	}
}
