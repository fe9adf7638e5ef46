/*
 * Turns off colliders under a chosen object when the state is entered and finishes in the same
 * frame.
 */
using UnityEngine;
using HutongGames.PlayMaker;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("_Paladin_Gameplay")]
    [Tooltip("Disables collision on attached object, or if none are found uses the object this script is applied to.")]
    public class DisableColliders : FsmStateAction
    {
        public FsmOwnerDefault gameObject;

        bool ColliderIsTrigger;

        public override void Reset()
        {
            gameObject= null;
        }

        public override void OnEnter()
        {
            // Resolves the owner-default setting to either the FSM owner or a specifically chosen
            // object.
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            Disable(go != null ? go : Owner);
            Finish();
        }

        /// <summary>
        /// Acts on the target and all its children; falls back to the owner if no target is set.
        /// </summary>
        void Disable(GameObject target)
        {

            // GetComponentsInChildren without an argument skips inactive objects, so colliders
            // under inactive children are left as they are.
            foreach (var child in target.GetComponentsInChildren<Collider>())
            {
                child.enabled = false;
            }

            foreach (var child in target.GetComponentsInChildren<MeshCollider>())
            {
                child.enabled = false;
            }
        }
    }
}
