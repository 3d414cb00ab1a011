/*
 * A Scene marker subtype that adds nothing of its own.
 */
using Engine;
using UnityEngine;

public class Venue : Scene
{
}
