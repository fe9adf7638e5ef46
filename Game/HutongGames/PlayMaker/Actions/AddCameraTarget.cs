/*
 * On state entry fetches the BallController component from the given object and asks it to add
 * itself to the camera. If the component is absent it logs an error; it finishes in the same
 * frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("_Paladin_Camera")]
    public class AddCameraTarget : FsmStateAction
    {
		public GameObject BallController;
		
		public override void OnEnter()
		{
            BallController myController = BallController.GetComponent<BallController>();

            if (myController != null)
            {
                myController.AddToCamera();
            }
            else {
                Debug.LogError("Does not contain a Float Controller.");
            }

			base.OnEnter();
			Finish();
		}

        public override void Reset()
        {
        }
    }
}
