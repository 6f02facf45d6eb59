/*
 * One editable text row: when editing ends, the typed text is compared with the original, the row
 * turns grey if it changed, and the form adds or drops the edit.
 */
using UnityEngine;
using UnityEngine.UI;

public class TranslationItem : MonoBehaviour
{
  public TranslationForm TranslationForm;

  public string text;

  public string textPre;

  public string id;

  private void Start()
  {
  }

  private void Update()
  {
  }

  public void EndEdit()
  {
    SetText(GetComponent<InputField>().text);
  }

  public void SetText(string str)
  {
    text = str;
    bool isUnchanged = str == textPre;
    Color color = isUnchanged ? Colors.White : Colors.rgb(180, 180, 180);
    GetComponent<TextRow>().SetColor(color);
    TranslationForm.SetText(this, isUnchanged);
  }
}
