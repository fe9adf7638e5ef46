/*
 * Starts a single shake on the MomoCam singleton when the state is entered and finishes without
 * waiting for the shake to end.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("_Paladin_Camera")]
    public class CameraShake : FsmStateAction
    {

        public CameraShake()
        {
        }

        public override void OnEnter()
        {
            MomoCam.Instance.CameraShake();
            Finish();
        }

        public override void Reset()
        {
        }
    }
}
