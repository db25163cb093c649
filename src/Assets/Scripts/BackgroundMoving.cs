/*
 * Slides this object between local x 700 and -700 forever, each leg taking 120 seconds.
 */
using UnityEngine;


public class BackgroundMoving : MonoBehaviour {

	void Start () {
		moveLeft ();
	}

	void moveRight () {
		LeanTween.moveLocalX (gameObject, -700f, 120f).setOnComplete (moveLeft);
	}

	void moveLeft () {
		LeanTween.moveLocalX (gameObject, 700f, 120f).setOnComplete (moveRight);
	}
}
