using UnityEngine;

/// <summary>
/// Marks the label of a criteria row that shows its second parameter.
/// </summary>
public class ParamQuantity2 : MonoBehaviour {
}
