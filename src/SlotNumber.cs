using UnityEngine;
/// <summary>
/// Holds the index of the slot being pressed.
/// </summary>
public class SlotNumber : MonoBehaviour {

    // the slot number that player currently is pressing
    public int slotNumber;
}
