/*
 * Holds inspector settings that Main finds at Start: the level background, a sound-effects switch
 * and three clips.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {

	public GameObject levelBackground;
	public bool areSFXon = true;
	public AudioClip multiMatchSound;
	public AudioClip matchingSound;
	public AudioClip poppingSound;
}
