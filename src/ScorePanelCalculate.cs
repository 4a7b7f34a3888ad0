/*
 * Works out a level's score from values saved in PlayerPrefs under per-level keys, records the
 * best score, then plays a timed reveal of the score panels and a one-to-three rating. Awake reads
 * the saved inputs and writes the high score. Start is a coroutine that slides the panels in with
 * pauses, shows the new-score badge when the old best is beaten, reveals the rating buttons with
 * particles and saves the rating. Update spins the badge background while it is shown, and canBack
 * turns true only when the reveal ends.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class ScorePanelCalculate : MonoBehaviour {


public SpriteText levelNumber ;
public SpriteText levelScore ;
public SpriteText  restTimeScoreCalc;
public SpriteText  yellowBoxScoreCalc;
public SpriteText  bonusScoreCalc ;

public UIPanel levelNamePanel ;
public UIPanel backgroundPanel ;
public UIPanel restTimeScorePanel ;
public UIPanel powerBoxScorePanel ;
public UIPanel bonusScorePanel ;
public UIPanel  levelScorePanel;
public UIPanel buttonPanel ;

public  UIButton  bad;
public  UIButton  good;
public  UIButton   excellent ;
public UIButton newScoreText ;
public UIButton newScoreTextBackround ;

	public GameObject particleFX ;

	public Transform badParticlePoint ;
	public Transform goodParticlePoint ;
	public Transform excellentParticlePoint ;

public AudioSource panelSlideSFX1 ;
public AudioSource panelSlideSFX2 ;
public AudioSource panelSlideSFX3 ;
public AudioSource panelSlideSFX4 ;
public AudioSource newScoreSFX  ;


/// <summary>
/// Points per unit: each rounded second of remaining time is worth 1000, each yellow box 500 and
/// each bonus 100.
/// </summary>
int restTimeValue =1000;
int yellowBoxValue =500;
int bonusValue =100;

int restTimeCalculatedScore ;
int yellowBoxCalculatedScore ;
int bonusCalculatedScore  ;
int levelCalculatedScore ;
int savedLevelScore	;
int savedLevelState ;
int currentLevelState ;

bool canAnimateRestText ;
bool canAnimateYellowBox ;
bool canAnimateBonus ;

int restTimeCounter ;
int yellowBoxCounter ;
int bonusCounter ;
int restTimeRounded ;
int goodScoreLimit ;
int excellentScoreLimit ;
int currentLevelIndex ;

/// <summary>
/// PlayerPrefs keys built in Awake from the current level index; level 3 gives, for example,
/// "Level3_finalScore".
/// </summary>
string restTimeValueSave ;
string yellowBoxCountSave ;
string bonusCountSave;
string levelFinalScoreSave ;
string levelStateSave ;
string    goodScoreLimitSave;
string excellentScoreLimitSave;
	public int totalLevelCount ;

public UIButton nextLevelButton ; 

	public bool canBack ;

	public void Awake () {
		// Make sure back key from score panel
		// only shows main menu panel
		canBack =false;

		// WaitForSeconds in Start runs on scaled time, so a time scale of 0 would stall the whole
		// reveal.
		Time.timeScale =1;

		currentLevelIndex =PlayerPrefs.GetInt("currentLevelIndex");
		currentLevelState =0 ;

			restTimeValueSave ="Level"+currentLevelIndex+"_restTimeValue";
		yellowBoxCountSave ="Level"+currentLevelIndex+"_yellowBoxCount";
		bonusCountSave ="Level"+currentLevelIndex+"_bonusCount";
		levelFinalScoreSave ="Level"+currentLevelIndex+"_finalScore";
		levelStateSave ="Level"+currentLevelIndex+"_State";
		goodScoreLimitSave="Level"+currentLevelIndex+"_goodLimit";
		excellentScoreLimitSave="Level"+currentLevelIndex+"_excellentLimit";
	
		savedLevelScore =PlayerPrefs.GetInt(levelFinalScoreSave);

		// Adding 0.5 before flooring rounds to the nearest second, so 2.4 gives 2 and 2.5 gives 3.
		// With 2.4 seconds, 3 boxes and 5 bonuses the total is 2000 + 1500 + 500 = 4000.
		restTimeRounded =Mathf.FloorToInt(	PlayerPrefs.GetFloat(restTimeValueSave)+.5f);
		restTimeCalculatedScore =restTimeRounded*restTimeValue;
		yellowBoxCalculatedScore =PlayerPrefs.GetInt(yellowBoxCountSave)*yellowBoxValue;
		bonusCalculatedScore =PlayerPrefs.GetInt(bonusCountSave)*bonusValue;
		levelCalculatedScore =restTimeCalculatedScore+yellowBoxCalculatedScore+bonusCalculatedScore;
		goodScoreLimit=PlayerPrefs.GetInt(goodScoreLimitSave);
		excellentScoreLimit=PlayerPrefs.GetInt(excellentScoreLimitSave);

		// The stored key ends up holding the larger of the new and old scores. savedLevelScore
		// keeps the old best, so Start can still tell whether this run beat it.
		if (levelCalculatedScore >savedLevelScore) {
			PlayerPrefs.SetInt(levelFinalScoreSave,levelCalculatedScore);
		}else{
			PlayerPrefs.SetInt(levelFinalScoreSave,savedLevelScore);
		}
		// Hidden here and switched on one by one in Start.
		restTimeScoreCalc.gameObject.active =false;
		yellowBoxScoreCalc.gameObject.active =false;
		bonusScoreCalc.gameObject.active =false;
		bad.gameObject.active =false;
		good.gameObject.active =false;
		excellent.gameObject.active =false;


	}

	// Use this for initialization
	public IEnumerator Start () {

		levelNumber.Text =currentLevelIndex.ToString();
		// On the last level there is no next level, so its button is disabled.
		if(currentLevelIndex == totalLevelCount)
			nextLevelButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		// The earlier rating is read first, so a lower rating this run never overwrites a higher
		// saved one.
		savedLevelState =PlayerPrefs.GetInt(levelStateSave);

		yield return new WaitForSeconds(1);

			panelSlideSFX1.Play();
			restTimeScorePanel.StartTransition("Bring In Forward");
			levelNamePanel.StartTransition("Bring In Forward");
			yield return new WaitForSeconds(.2f);

			canAnimateRestText =true;
			restTimeScoreCalc.gameObject.active =true;
		restTimeScoreCalc.Text =restTimeCalculatedScore.ToString();

			panelSlideSFX2.Play();
			powerBoxScorePanel.StartTransition("Bring In Forward");
			yield return new WaitForSeconds(.2f);

			canAnimateYellowBox =true;
			yellowBoxScoreCalc.gameObject.active =true;
		yellowBoxScoreCalc.Text =yellowBoxCalculatedScore.ToString();

			panelSlideSFX3.Play();
			bonusScorePanel.StartTransition("Bring In Forward");
			yield return new WaitForSeconds(.2f);

			canAnimateBonus =true;
			bonusScoreCalc.gameObject.active =true;
		bonusScoreCalc.Text =bonusCalculatedScore.ToString();

			yield return new WaitForSeconds(.5f);
		
		// Compares against the best from before this run, not the value Awake just wrote.
		if (levelCalculatedScore  >savedLevelScore) {
			newScoreText.gameObject.active =true;
			newScoreTextBackround.gameObject.active =true;
			newScoreSFX.Play();
		}
		else {
			newScoreText.gameObject.active =false;
			newScoreTextBackround.gameObject.active =false;
		}
		panelSlideSFX4.Play();
		levelScorePanel.StartTransition("Bring In Forward");
		levelScore.Text =levelCalculatedScore.ToString();
		yield return new WaitForSeconds(.8f);

		// The three conditions cover separate score ranges, so only one branch runs. Each branch
		// also reveals the lower ratings, 0.4 seconds apart. With a good limit of 3000 and an
		// excellent limit of 5000, a score of 4000 shows bad then good and rates 2. If both limit
		// keys are unset they read 0, and any score rates 3.
		if(levelCalculatedScore <goodScoreLimit){
			bad.gameObject.active =true;
			Instantiate(particleFX,badParticlePoint.gameObject.transform.position,bad.gameObject.transform.rotation);
			currentLevelState =1 ;
			// Uses >=, so an equal rating just rewrites the same value.
			if(currentLevelState >= savedLevelState)
				PlayerPrefs.SetInt(levelStateSave,1);
			yield return new WaitForSeconds(.4f);
		}
		if(levelCalculatedScore >=goodScoreLimit && levelCalculatedScore <excellentScoreLimit){
			bad.gameObject.active =true;
			Instantiate(particleFX,badParticlePoint.gameObject.transform.position,bad.gameObject.transform.rotation);
			yield return new WaitForSeconds(.4f);
			good.gameObject.active =true;
			Instantiate(particleFX,goodParticlePoint.gameObject.transform.position,bad.gameObject.transform.rotation);
			currentLevelState =2;
			if(currentLevelState >= savedLevelState)
				PlayerPrefs.SetInt(levelStateSave,2);
		}
		if(levelCalculatedScore >=excellentScoreLimit){
			bad.gameObject.active =true;
			Instantiate(particleFX,badParticlePoint.gameObject.transform.position,bad.gameObject.transform.rotation);
			yield return new WaitForSeconds(.4f);
			good.gameObject.active =true;
			Instantiate(particleFX,goodParticlePoint.gameObject.transform.position,bad.gameObject.transform.rotation);
			yield return new WaitForSeconds(.4f);
			excellent.gameObject.active =true;
			Instantiate(particleFX,excellentParticlePoint.gameObject.transform.position,bad.gameObject.transform.rotation);
			currentLevelState =3;
			if(currentLevelState >= savedLevelState)
				PlayerPrefs.SetInt(levelStateSave,3);
		}

			yield return new WaitForSeconds(.2f);
			buttonPanel.StartTransition("Bring In Forward");
		
		// Set only after the button panel starts sliding in, so the back key does nothing during
		// the reveal.
		canBack =true;
	}


	// Update is called once per frame
	public void Update () {
	
		// Turns the badge background 20 degrees per second around z, tied to frame time.
		if(newScoreTextBackround.gameObject.active ==true){
			Vector3 angles =newScoreTextBackround.gameObject.transform.eulerAngles;
			angles.z +=	Time.deltaTime*20;
			newScoreTextBackround.gameObject.transform.eulerAngles =angles;
		}
	}

}
