/*
 * On start, shows an unlocked fruit's gem count as "+N" (gem 5 gives "+5") and hides the label
 * otherwise.
 */
using UnityEngine;

public class DiamondLabel : MonoBehaviour {

    private dfLabel _label;

    Fruit fruit;

    public void Start() {
        _label = GetComponent<dfLabel>();
        fruit = transform.parent.transform.parent.GetComponent<FruitDetailDialog>().fruit;
        if (fruit.hasUnlock) {
            _label.IsVisible = true;
            _label.Text = "+" + fruit.gem;
        } else {
            _label.IsVisible = false;
        }
    }

}
