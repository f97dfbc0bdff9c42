using UnityEngine;

/// <summary>
/// Marks the label of a criteria row that shows its third parameter.
/// </summary>
public class ParamQuantity3 : MonoBehaviour {
}
