/*
 * Holds a right-to-left flag and shows or hides CheckMark through Checked.
 */
using UnityEngine;

// 翻訳フォームのシーン選択ボタン (UIButton と同じオブジェクト)
public class SceneItemButton : MonoBehaviour
{
  public bool isRtl;
  public GameObject CheckMark;

  public void Checked(bool isChecked)
  {
    CheckMark.SetActive(isChecked);
  }
}
