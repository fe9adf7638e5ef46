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
            Disable(Owner);
            Finish();
        }

        /// <summary>
        /// Acts on the owner and all its children; the gameObject field is not used.
        /// </summary>
        void Disable(GameObject GameObject)
        {

            foreach (var child in GameObject.GetComponentsInChildren<Collider>())
            {
                child.enabled = false;
            }

            // MeshCollider derives from Collider, so the first loop already covers these.
            foreach (var child in GameObject.GetComponentsInChildren<MeshCollider>())
            {
                child.enabled = false;
            }
        }
    }
}
