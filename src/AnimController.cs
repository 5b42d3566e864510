using UnityEngine;

/// <summary>
/// Drives an Animator from a colour index: UpdateAnimController applies the colour, SetColor
/// hands it to the Animator's "color" parameter.
/// </summary>
[ExecuteInEditMode]
public class AnimController : MonoBehaviour
{
	public int color;

	public Animator animator;

	void Awake()
	{
		if (animator == null) animator = GetComponent<Animator>();
	}

	void Update()
	{
		UpdateAnimController();
	}

	public virtual void UpdateAnimController() {}

	public void SetColor(int colorIndex)
	{
		if (animator != null) animator.SetInteger("color", colorIndex);
	}
}
