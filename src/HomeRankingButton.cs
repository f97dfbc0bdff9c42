/*
 * Closes the ranking view: a click stops the sibling RankingContainer's coroutines and removes its
 * controls, and a finished tween destroys the whole root object.
 */
using UnityEngine;

public class HomeRankingButton : MonoBehaviour
{
    private RankingContainer container;

    public void Start()
    {
        container = transform.parent.GetComponentInChildren<RankingContainer>();
    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {        
        container.StopAllCoroutines();        
        container.removeControl();        
    }

    public void OnTweenCompleted() {
        Destroy(transform.root.gameObject);
    }

}
