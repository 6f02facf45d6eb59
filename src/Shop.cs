/*
 * Sets the shop's price labels, records in-app purchases and runs the restore wait and the
 * rewarded video. SetPrice fills three labels according to the language and the platform. The
 * purchase callbacks write a per-product marker and the "purchase" flag to SaveData, then call
 * Story.BuySuccess. Restore shows a start dialog and starts DoRestore. DoRestore waits until one
 * of the purchase callbacks sets restoreResult, or until about five seconds pass, and then reports
 * from the saved flag.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;

public class Shop : MonoBehaviour {
  /// <summary>
  /// Set true by both purchase callbacks and cleared at the start of DoRestore, so a callback can
  /// end the restore wait early.
  /// </summary>
  bool restoreResult = false;
  public List<IAPButton> iapButtons;
  /// <summary>
  /// SetPrice writes indices 0 to 2, so this list needs at least three entries.
  /// </summary>
  public List<Text> buttonLabels;

  void Awake() {
    SetPrice();
  }

  void Update () {
  }

  public void SetPrice(string code = "") {
    // An empty argument falls back to Const.lang, which is what the parameterless call in Awake
    // uses.
    if (code == string.Empty) code = Const.lang;

    bool isAmazon = StandardPurchasingModule.Instance().appStore == AppStore.AmazonAppStore;

    // The branches are checked in order, so a "jp" language shows yen labels even on an iPhone.
    if (code.StartsWith("jp")) {
      buttonLabels[0].text = "１２０えん";
      buttonLabels[1].text = "２４０えん";
      buttonLabels[2].text = "３６０えん";
    } else if (isAmazon) {
      buttonLabels[0].text = "120JPY";
      buttonLabels[1].text = "240JPY";
      buttonLabels[2].text = "360JPY";
    } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
      buttonLabels[0].text = $"0.99$";
      buttonLabels[1].text = $"1.99$";
      buttonLabels[2].text = $"2.99$";
    } else {
      buttonLabels[0].text = $"0.99$";
      buttonLabels[1].text = $"1.99$";
      buttonLabels[2].text = $"3.49$";
    }
  }


  public void ReturnToTitle() {
  }

  public void Restore() {
    Debug.Log("RestoreButton");
    GameManager.Instance.ShowDialog("DialogRestoreStart", false);
    StartCoroutine("DoRestore");
  }

  IEnumerator DoRestore() {
    restoreResult = false;
    yield return new WaitForSeconds(0.1f);
    float wait = 0;
    // Counts frame time rather than real time. The loop ends after roughly five seconds, or
    // earlier once a purchase callback has fired.
    while (wait < 5f) {
      if (restoreResult) break;
      wait += Time.deltaTime;
      yield return new WaitForEndOfFrame();
    }
    // The result comes from the saved flag, not from restoreResult, so a timeout still reports
    // success if an earlier purchase is saved.
    bool isRestored = SaveData.GetBool("purchase", false);
    string resultStr = isRestored ? "DialogRestoreDone" : "DialogRestoreFailed";
    GameManager.Instance.ShowDialog(resultStr, false);
  }

  public void OnPurchaseComplete(Product product) {
    Debug.Log("purchase complete : " + product.definition.id);
    bool isSuccess = false;
    switch (product.definition.id)
    {
      case "noad1" :
        // The marker value 100 (200 and 300 below) is what Story checks to mark an item bought. If
        // the marker is already set, isSuccess stays false, so a repeat delivery does not save
        // again or call BuySuccess.
        if (SaveData.GetInt("key1", 0) != 100) {
          isSuccess = true;
          SaveData.SetInt("key1", 100);
        }
        break;

      case "noad2" :
        if (SaveData.GetInt("key2", 0) != 200) {
          isSuccess = true;
          SaveData.SetInt("key2", 200);
        }
        break;
      case "noad3" :
        if (SaveData.GetInt("key3", 0) != 300) {
          isSuccess = true;
          SaveData.SetInt("key3", 300);
        }
        break;
    }
    // Set for every product id, including unknown ones, so that DoRestore stops waiting.
    restoreResult = true;
    if (isSuccess) {
      SaveData.SetBool("purchase", true);
      SaveData.Save();
      Story.Instance.BuySuccess();
    }
  }

  public void OnPurchaseFail(Product product, PurchaseFailureReason reason) {
    Debug.Log("purchase fail : " + product.definition.id + ", " + reason.ToString());
    restoreResult = true;
  }

  public void ShowUnityAds() {
    Debug.Log("ShowUnityAds called");
    ShowOptions options = new ShowOptions();
    options.resultCallback = HandleShowResult;
    Advertisement.Show("video", options);
  }

  void HandleShowResult( ShowResult result ) {
    // Only Failed returns early. Finished and Skipped both go on to switch to the other story and
    // reload.
    if ( result == ShowResult.Finished ) {
      Debug.Log("Video completed - Offer a reward to the player");
    }
    else if ( result == ShowResult.Skipped ) {
      Debug.LogWarning("Video was skipped - Do NOT reward the player");
    }
    else if ( result == ShowResult.Failed ) {
      Debug.LogError("Video failed to show");
      GameManager.Instance.ShowDialog("DialogAdFailed", false);
      return;
    }
    Const.isAnother = true;
    GameManager.Instance.Reload(true);
  }
}
