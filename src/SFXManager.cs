/*
 * Plays one-shot sound effects through a single AudioSource, mapping each SFXType to a fixed slot
 * in the clips array; every request is dropped while UIManager's sound flag is off.
 */
using UnityEngine;

public class SFXManager : MonoBehaviour {

	public static SFXManager instance;

	public AudioSource aSource;

	public AudioClip[] clips;

	public enum SFXType{Kick, FootStep, Miss, Stumble, Stumble2, 
						EnemyHit, FireBall, WindBall, ThunerBall,
						DoorFly, OpenPopup, ButtonClick};

	void Awake(){
		instance=this;
	}

	public void SFXPlay(SFXType type){

		if(!UIManager.isSoundOnOff)
			return;

		// Each member maps to the clip index equal to its position in the enum, Kick 0 through
		// ButtonClick 11, so clips needs twelve entries and the enum and array must be reordered
		// together.
		switch(type){

		case SFXType.Kick:
			aSource.PlayOneShot(clips[0]);	
			break;
		case SFXType.FootStep:
			aSource.PlayOneShot(clips[1]);
			break;
		case SFXType.Miss:
			aSource.PlayOneShot(clips[2]);
			break;
		case SFXType.Stumble:
			aSource.PlayOneShot(clips[3]);
			break;
		case SFXType.Stumble2:
			aSource.PlayOneShot(clips[4]);
			break;
		case SFXType.EnemyHit:
			aSource.PlayOneShot(clips[5]);
			break;
		case SFXType.FireBall:
			aSource.PlayOneShot(clips[6]);
			break;
		case SFXType.WindBall:
			aSource.PlayOneShot(clips[7]);
			break;
		case SFXType.ThunerBall:
			aSource.PlayOneShot(clips[8]);
			break;
		case SFXType.DoorFly:
			aSource.PlayOneShot(clips[9]);
			break;
		case SFXType.OpenPopup:
			aSource.PlayOneShot(clips[10]);
			break;
		case SFXType.ButtonClick:
			aSource.PlayOneShot(clips[11]);
			break;
	
		}

	}

}
