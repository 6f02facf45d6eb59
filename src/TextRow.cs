/*
 * Works on the InputField of the same object: sets its text or placeholder, its font and colour,
 * and fits the row height to the text.
 */
using UnityEngine;
using UnityEngine.UI;

// 翻訳フォームの1行 (InputField と TranslationItem と同じオブジェクト)
public class TextRow : MonoBehaviour
{
  public void SetText(string text)
  {
    GetComponent<InputField>().text = text;
  }

  // isPlaceHolder なら入力欄を空にしてプレースホルダーに表示する
  public void SetText(string text, bool isPlaceHolder)
  {
    if (!isPlaceHolder)
    {
      SetText(text);
      return;
    }
    GetComponent<InputField>().text = string.Empty;
    transform.Find("Placeholder").GetComponent<Text>().text = text;
  }

  public void SetFont(Font font)
  {
    GetComponent<InputField>().textComponent.font = font;
    transform.Find("Placeholder").GetComponent<Text>().font = font;
  }

  public void AdjustHeight()
  {
    // The height is the text's preferred height plus 24, so a text height of 40 gives a row of 64;
    // the width stays as it is.
    gameObject.SetHeight(GetComponent<InputField>().textComponent.preferredHeight + 24f);
  }

  public void SetColor(Color color)
  {
    GetComponent<InputField>().textComponent.color = color;
  }
}
