/*
 * Holds inspector-set slot and name arrays; its Start and Awake do nothing.
 */
using UnityEngine;

public class DisableItem : MonoBehaviour {

    public SelectItem[] listItem;

    public string[] disableList;

    // Use this for initialization
    void Start() {

    }

    public void Awake() {
    }
}
