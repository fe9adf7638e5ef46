/*
 * Heart pickup that spins while it is out and, once landed, gives the player one life if fewer
 * than three are left.
 */
using UnityEngine;


public class LootHeart : Loot {
    public float RotationSpeed = 360;
    public AudioClip Sound;
    private float counter;

    private void OnTriggerEnter() {
        // An enabled collider means the heart has landed; at three or more lives the heart stays
        // where it is.
        if (SingletonMonoBehaviour<InventoryManager>.Instance.LivesLeft < 3 && collider.enabled) {
            SingletonMonoBehaviour<AudioManager>.Instance.Play(Sound);
            SingletonMonoBehaviour<InventoryManager>.Instance.SetLifeCount(SingletonMonoBehaviour<InventoryManager>.Instance.LivesLeft + 1);
            _localGameObject.SetRecursivelyActive(false);
        }
    }

    private void LateUpdate() {
        if (!_hasDied && _hasBeenDropped) {
            counter += Time.deltaTime * RotationSpeed;
            Vector3 curRot = _localTransform.localEulerAngles;
            curRot.y = counter % 360;
            _localTransform.localEulerAngles = curRot;
        }
    }
}
