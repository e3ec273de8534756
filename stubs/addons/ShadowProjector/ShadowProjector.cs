// Stands in for Fast Shadow Projector's ShadowProjector: a component (on the arrow) that the game
// only turns on and off; it draws nothing.
using UnityEngine;

public class ShadowProjector : Behaviour
{
}
