using UnityEngine;

/// <summary>
/// Marks the label of a criteria row that shows its first parameter.
/// </summary>
public class ParamQuantity : MonoBehaviour {
}
