/*
 * Makes a PlayMaker state skippable: entry fires SKIPPED at once when dialog is set to skip
 * outside cutscene levels, otherwise shows the cutscene panel; each frame a skip reported by the
 * panel fires SKIPPED, and leaving the state hides the panel again.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("_Lumenfield_Gameplay")]
    public class SkippableState : FsmStateAction
    {
        public override void Reset(){}
        
        public override void OnEnter()
        {
            if(GameManager.Instance.playDialogType == GameManager.PlayDialogType.Skip &&
                GameManager.Instance.CurrentLevel.LevelType != LevelType.Cutscene)
                Fsm.Event("SKIPPED");
            else if(CutscenePanelController.Instance)
                CutscenePanelController.Instance.Show();
        }
        
        public override void OnUpdate()
        {
            if(CutscenePanelController.Instance && CutscenePanelController.Instance.IsSkipped() == true)
                Fsm.Event("SKIPPED");
            
            if(stateFinished())
                Finish();
        }
        
        public override void OnExit()
        {
            if(CutscenePanelController.Instance)
                CutscenePanelController.Instance.UnforcedHide();   
        }
        
        private bool stateFinished()
        {
            for(int i=0; i<Fsm.ActiveState.Actions.Length; i++)
            {
                // This action ignores its own unfinished flag, so it finishes last, once every
                // other action in the active state is done.
                if(!Fsm.ActiveState.Actions[i].Finished && Fsm.ActiveState.Actions[i] != this)
                    return false;
            }
            return true;
        }
    }
}
