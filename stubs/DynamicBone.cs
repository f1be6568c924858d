// Stand-in for DynamicBone, the bone-physics plug-in: a component the game turns off and on. Not
// DynamicBone.
using UnityEngine;

public class DynamicBone : MonoBehaviour { }
