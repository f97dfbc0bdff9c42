/*
 * On start, shows the description of the fruit held by the FruitDetailDialog two levels up.
 */
using UnityEngine;

public class DescriptionLabel : MonoBehaviour {

    private dfLabel _label;

    Fruit fruit;

    public void Start() {
        _label = GetComponent<dfLabel>();
        fruit = transform.parent.transform.parent.GetComponent<FruitDetailDialog>().fruit;
        _label.Text = fruit.description;
    }

}
