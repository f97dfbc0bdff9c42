using UnityEngine;

/// <summary>
/// Marks the child of a goal row that carries the fruit sprite.
/// </summary>
public class SpawnImageEvents : MonoBehaviour {
}
