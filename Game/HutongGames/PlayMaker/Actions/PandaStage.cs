/*
 * Ordered stages of the panda encounter, ending at Finished; the enum is internal.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    enum PandaStage { Juggling, Hit, StartSwapping, EndSwapping, Finished };
}
