/*
 * Keeps a fire animating by setting a random one of three Animator triggers when enabled and again
 * each time OnAnimateComplete is called.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class TowerFire : MonoBehaviour {

	//EVENT HANDLERS
	private void Awake () {
		_animator = GetComponent<Animator>();
	}
	
	private void OnEnable () {
		PlayRandomAnimation();
	}
	
	public void OnAnimateComplete () {
		PlayRandomAnimation();
	}
	
	//PRIVATE
	private void PlayRandomAnimation () {
		// Yields 0, 1 or 2, so the trigger names set below run from "1" to "3".
		int animationIndex = (int)(UnityEngine.Random.value*100) % 3;
		_animator.SetTrigger( (animationIndex+1).ToString() );
	}
	private Animator _animator;
	
}
