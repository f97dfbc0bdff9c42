/*
 * Closes the review popup and passes a wait in days to the popup's owner: in saga mode to its
 * WinSagaEvent, in endless or survival mode to its GameOver. When review is unset, both are found
 * on the object tagged PopupReview. Update copies the checkbox state each frame, and OnClick reads
 * that copy to pick the wait before destroying the popup's root.
 */
using UnityEngine;

public class CloseReviewButton : MonoBehaviour {
    public GameObject go;
    public GameObject review;
    public GameObject checkbox;
    public bool check;
    private int onedayWait;
    private int manyDaysWait;

    void Awake() {
        onedayWait = 1;
        manyDaysWait = 3;

        if (review == null && GamePlay.mode == CommonConfig.SAGA_MODE) {
            review = GameObject.FindGameObjectWithTag("PopupReview");
            WinSagaEvent winSagaEvent = review.GetComponent<WinSagaEvent>();
        } else if (review == null && (GamePlay.mode == CommonConfig.ENDLESS_MODE || GamePlay.mode == CommonConfig.SURVIVAL_MODE)) {
            review = GameObject.FindGameObjectWithTag("PopupReview");
            GameOver gameover = review.GetComponent<GameOver>();
        }
    }
    
    public void Update() {
        check = checkbox.GetComponent<dfCheckbox>().IsChecked;
    }
    
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        if (check && GamePlay.mode == CommonConfig.SAGA_MODE) {
            // Checked gives onedayWait * manyDaysWait = 1 * 3 = 3 days; unchecked gives 1.
            review.GetComponent<WinSagaEvent>().ReviewSaveDay((onedayWait * manyDaysWait));
        } else if (!check && GamePlay.mode == CommonConfig.SAGA_MODE) {
            review.GetComponent<WinSagaEvent>().ReviewSaveDay(onedayWait);
        }

        if (check && ((GamePlay.mode == CommonConfig.SURVIVAL_MODE) || (GamePlay.mode == CommonConfig.ENDLESS_MODE))) {
            review.GetComponent<GameOver>().ReviewSaveDay((onedayWait * manyDaysWait));
        } else if (!check && ((GamePlay.mode == CommonConfig.SURVIVAL_MODE) || (GamePlay.mode == CommonConfig.ENDLESS_MODE))) {
            review.GetComponent<GameOver>().ReviewSaveDay(onedayWait);
        }

        // Runs in every mode, even one that matched neither branch above.
        Destroy(transform.root.gameObject);
    }
}
