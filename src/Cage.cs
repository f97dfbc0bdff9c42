using UnityEngine;

/// <summary>
/// Marks the cage on a caged tile; its object carries the cage's Animator.
/// </summary>
public class Cage : MonoBehaviour {
}
