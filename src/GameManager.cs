/*
 * Watches the Android back key and offers a yes/no dialog that fits the loaded scene: quit on
 * MainScreen, return to MainScreen from Map or from Gameplay in survival or endless mode, or
 * return to Map from Gameplay in saga mode. One flag per dialog kind is set when the dialog opens
 * and cleared in its "complete" handler, so holding the key doesn't stack dialogs. The object
 * outlives scene loads, so these flags carry over from one scene to the next.
 */
using System;
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Set while the quit dialog is open, so Update opens no second one.
    /// </summary>
    bool isQuitAppAlertShowing;
    /// <summary>
    /// Shared by the Map dialog and the survival or endless Gameplay dialog, since both lead to
    /// MainScreen.
    /// </summary>
    bool isBackToMainScreenAlertShowing;
    /// <summary>
    /// Set while the dialog that leads back to the Map scene is open.
    /// </summary>
    bool isBackToSagaMapAlertShowing;

    void Awake()
    {
        // Keeps this manager and its flags alive across scene loads; the dialog handlers load new
        // scenes themselves.
        DontDestroyOnLoad(transform.gameObject);
        // All three flags are still at their default false here.
        LogManager.Log("isQuitAppAlertShowing:" + isQuitAppAlertShowing + ",isBackToMainScreenAlertShowing:" + isBackToMainScreenAlertShowing + ",isBackToSagaMapAlertShowing:" + isBackToSagaMapAlertShowing);
    }

    public void Init()
    {
    }

    void Update()
    {
        // GetKey is true on every frame the key is held, so the flags are what limit each scene to
        // one open dialog.
        if (Input.GetKey(KeyCode.Escape))
        {
            if (!isQuitAppAlertShowing && Application.loadedLevelName.Equals("MainScreen"))
            {
                AndroidDialog _androidALert = AndroidDialog.Create("Notice", "Do you want to quit this application?");
                isQuitAppAlertShowing = true;
                _androidALert.addEventListener("complete", OnQuitAppAlert);
                LogManager.Log("Exit");
            }
            if (!isBackToMainScreenAlertShowing && Application.loadedLevelName.Equals("Map"))
            {
                AndroidDialog _androidALert = AndroidDialog.Create("Notice", "Do you want to go Main Menu?");
                isBackToMainScreenAlertShowing = true;
                _androidALert.addEventListener("complete", OnBackToMainScreenAlert);
                LogManager.Log("Go MainMenu");
            }
            // In Gameplay, the mode decides which dialog and flag apply, so survival or endless
            // and saga each get only their own dialog.
            if (!isBackToMainScreenAlertShowing && Application.loadedLevelName.Equals("Gameplay"))
            {
                if (GamePlay.mode == CommonConfig.SURVIVAL_MODE || GamePlay.mode == CommonConfig.ENDLESS_MODE)
                {
                    AndroidDialog _androidALert = AndroidDialog.Create("Notice", "Do you want to go Main Menu?");
                    isBackToMainScreenAlertShowing = true;
                    _androidALert.addEventListener("complete", OnBackToMainScreenAlert);
                    LogManager.Log("Go MainMenu");
                }
            }
            // Mode 3 in Gameplay goes back to the saga map instead.
            if (!isBackToSagaMapAlertShowing && Application.loadedLevelName.Equals("Gameplay"))
            {
                if (GamePlay.mode == CommonConfig.SAGA_MODE)
                {
                    AndroidDialog _androidALert = AndroidDialog.Create("Notice", "Do you want to go Saga Map?");
                    isBackToSagaMapAlertShowing = true;
                    _androidALert.addEventListener("complete", OnBackToSagaMapAlert);
                    LogManager.Log("Go Sagamap");
                }
            }
        }
    }


    void OnQuitAppAlert(CEvent e)
    {
        AndroidDialog dialog = e.dispatcher as AndroidDialog;
        // Unhooked first so a later dialog of the same kind gets no second call on this handler.
        dialog.removeEventListener("complete", OnQuitAppAlert);
        // Any result clears the flag, so a dialog closed without an answer lets back ask again.
        switch ((AndroidDialogResult)(int)e.data)
        {
            case AndroidDialogResult.YES:
                LogManager.Log("Yes button pressed");
                isQuitAppAlertShowing = false;
                Application.Quit();
                break;
            case AndroidDialogResult.NO:
                isQuitAppAlertShowing = false;
                LogManager.Log("NO button pressed");
                break;
            default:
                isQuitAppAlertShowing = false;
                break;
        }
    }

    void OnBackToMainScreenAlert(CEvent e)
    {
        AndroidDialog dialog = e.dispatcher as AndroidDialog;
        dialog.removeEventListener("complete", OnBackToMainScreenAlert);
        switch ((AndroidDialogResult)(int)e.data)
        {
            case AndroidDialogResult.YES:
                LogManager.Log("Yes button pressed");
                isBackToMainScreenAlertShowing = false;
                // MainScreen loads asynchronously here, while the saga path below loads Map
                // synchronously.
                Application.LoadLevelAsync("MainScreen");
                break;
            case AndroidDialogResult.NO:
                isBackToMainScreenAlertShowing = false;
                LogManager.Log("NO button pressed");
                break;
            default:
                isBackToMainScreenAlertShowing = false;
                break;
        }
    }
    void OnBackToSagaMapAlert(CEvent e)
    {
        AndroidDialog dialog = e.dispatcher as AndroidDialog;
        dialog.removeEventListener("complete", OnBackToSagaMapAlert);
        switch ((AndroidDialogResult)(int)e.data)
        {
            case AndroidDialogResult.YES:
                LogManager.Log("Yes button pressed");
                isBackToSagaMapAlertShowing = false;
                // The flag is cleared before the load, so back works again on the Map scene.
                Application.LoadLevel("Map");
                break;
            case AndroidDialogResult.NO:
                isBackToSagaMapAlertShowing = false;
                LogManager.Log("NO button pressed");
                break;
            default:
                isBackToSagaMapAlertShowing = false;
                break;
        }
    }
}
