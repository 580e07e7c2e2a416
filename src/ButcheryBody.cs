/*
 * Each frame the parent controller passes its progress, and the body adds its offset and moves to
 * that point on the controller's looping path.
 */
using UnityEngine;

public class ButcheryBody : MonoBehaviour
{
	public float offset;
	ButcheryRotateController controller;
	void Start()
	{
		controller = GetComponentInParent<ButcheryRotateController>();
	}

	public void UpdatePosition(float progress)
	{

		progress += offset;
		var position = controller.GetPosition(progress);
		transform.position = position;

	}
}
