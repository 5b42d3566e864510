/*
 * Plays the cloud's disappear animation state when an Animator is attached.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {
	
	public void disapear()
	{
		Animator animator = GetComponent<Animator>();
		if (animator)
		{
			animator.Play("tech_test_cloud_disapear");
		}
	}
}
