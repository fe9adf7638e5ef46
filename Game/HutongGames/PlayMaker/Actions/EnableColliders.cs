using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{

    [ActionCategory("_Paladin_Gameplay")]
    [Tooltip("Enables collision on attached object, or if none are found uses the object this script is applied to.")]
    public class EnableColliders : FsmStateAction
    {
        public FsmOwnerDefault gameObject;

        bool ColliderIsTrigger;

        public override void Reset()
        {
            gameObject = null;
        }

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            Enable(go != null ? go : Owner);
            Finish();
        }

        void Enable(GameObject target)
        {
            // Enables every collider on the target and its children, including ones disabled for
            // other reasons; falls back to the owner if no target is set.
            foreach (var child in target.GetComponentsInChildren<Collider>())
            {
                child.enabled = true;
            }

        }
    }
}
