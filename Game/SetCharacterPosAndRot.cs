/*
 * Places a character at a new position and rotation in the first fixed update after entry, then
 * finishes. Values come from ResetTransform when it is set. Otherwise each nonzero axis of
 * Position and Rotation replaces the current value, and an axis left at zero keeps it. Ball
 * characters are moved through their pinball rigidbody and visual object, not their own transform.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Paladin_Gameplay")]
public class SetCharacterPosAndRot : FsmStateAction
{
	[RequiredField]
	public GameObject Character;
	[HutongGames.PlayMaker.Tooltip("New position and rotations of the Character. If left blank, the vectors Position and Rotation are used")]
	public Transform ResetTransform;
	[HutongGames.PlayMaker.Tooltip("New position of the Character")]
	public Vector3 Position = Vector3.zero;
	[HutongGames.PlayMaker.Tooltip ("New Y rotation of the Character")]
	[HasFloatSlider(0, 360)]
	public Vector3 Rotation = Vector3.zero;

	public override void Awake()
	{
		// Without this flag OnFixedUpdate is not called and the action never finishes.
		Fsm.HandleFixedUpdate = true;
	}

	public override void OnFixedUpdate()
	{
		base.OnFixedUpdate();
		
		Vector3 newPos = Vector3.zero;
		Vector3 newRot = Vector3.zero;
		
		// Balls are read and written through PinballRigidBody and VisualObject, not through
		// Character's transform.
		if (Character.GetComponent<BallController>())
		{
			BallController ball = Character.GetComponent<BallController>();
			
			GameObject visual = ball.VisualObject;
			Rigidbody rigidbody = ball.PinballRigidBody;

			if (ResetTransform != null)
			{
				newPos = ResetTransform.position;
				newRot = ResetTransform.eulerAngles;
			}
			else
			{
				// Zero means keep: Position (0, 5, 0) with the body at (2, 1, 3) gives (2, 5, 3),
				// so an exact zero on an axis cannot be set this way.
				newPos.x = (Position.x == 0) ? rigidbody.position.x : Position.x;
				newPos.y = (Position.y == 0) ? rigidbody.position.y : Position.y;
				newPos.z = (Position.z == 0) ? rigidbody.position.z : Position.z;
				
				newRot.x = (Rotation.x == 0) ? visual.transform.eulerAngles.x : Rotation.x;
				newRot.y = (Rotation.y == 0) ? visual.transform.eulerAngles.y : Rotation.y;
				newRot.z = (Rotation.z == 0) ? visual.transform.eulerAngles.z : Rotation.z;
			}

			rigidbody.position = newPos;
			rigidbody.rotation = Quaternion.Euler(newRot);
			
			// Clears the parent's rotation so the rotation set on the visual is not combined with
			// an older parent rotation.
			visual.transform.parent.localEulerAngles = Vector3.zero;
			visual.transform.localEulerAngles = newRot;
		}
		else
		{
			if (ResetTransform != null)
			{
				newPos = ResetTransform.position;
				newRot = ResetTransform.eulerAngles;
			}
			else
			{
				// The same zero-means-keep rule, here applied to Character's own transform.
				newPos.x = (Position.x == 0) ? Character.transform.position.x : Position.x;
				newPos.y = (Position.y == 0) ? Character.transform.position.y : Position.y;
				newPos.z = (Position.z == 0) ? Character.transform.position.z : Position.z;
				
				newRot.x = (Rotation.x == 0) ? Character.transform.eulerAngles.x : Rotation.x;
				newRot.y = (Rotation.y == 0) ? Character.transform.eulerAngles.y : Rotation.y;
				newRot.z = (Rotation.z == 0) ? Character.transform.eulerAngles.z : Rotation.z;
			}
			
			
			Character.transform.position = newPos;
			Character.transform.eulerAngles = newRot;
		}
		
		
		Finish();
	}
	
	public override void Reset()
	{
		Character = null;
		Position = Vector3.zero;
		Rotation = Vector3.zero;
	}
}
