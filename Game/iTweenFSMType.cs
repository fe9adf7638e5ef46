/*
 * Categories of iTween actions: all, move, rotate, scale, shake, position, value and look.
 */
using HutongGames.PlayMaker;

public enum iTweenFSMType
{
  all,
  move,
  rotate,
  scale,
  shake,
  position,
  value,
  look,
}
