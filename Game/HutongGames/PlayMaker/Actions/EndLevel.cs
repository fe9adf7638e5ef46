/*
 * Reports the level as completed to the GameManager after a short wait, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("_Paladin_Gameplay")]
    public class EndLevel : FsmStateAction
    {
        public EndLevel()
        {
        }
        private float timer;

        public override void OnEnter()
        {
            base.OnEnter();

        }

        public override void Reset()
        {
            timer = 0;
        }

        public override void OnUpdate()
        {
            timer += Time.deltaTime; //we need a small amout of tme for the upper bar to load

            // CompletedLevel is called once, on the first update where accumulated frame time
            // passes 0.1 seconds.
            if (timer > 0.1f)
            {
                GameManager.Instance.CompletedLevel();
                Finish();
            }

            base.OnUpdate();

        }
        
    }
}
