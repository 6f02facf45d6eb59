/*
 * Shows or hides the Menu object through Setup and CloseMenuButton.
 */
using UnityEngine;

// タイトル画面
public class Title : MonoBehaviour {
  public GameObject Menu;

  // メニューボタンを表示
  public void Setup() {
    Menu.SetActive(true);
  }

  public void CloseMenuButton() {
    Menu.SetActive(false);
  }
}
