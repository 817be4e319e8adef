/*
 * Toggles the keypad's last character between two serialized characters, '-' and '+' by default,
 * then writes the text back.
 */
using UnityEngine;

public class FMCNumpadSpecial : FMCUIButton
{
  [SerializeField]
  private char character = '-';
  [SerializeField]
  private char alt_character = '+';

  public override void PerformClick()
  {
    base.PerformClick();
    string keypadText = FMCScreenRenderer.Instance.GetKeypadText();
    // An empty keypad has no last character to index.
    if (keypadText.Length == 0) return;

    char charAtPos = keypadText[keypadText.Length - 1];
    bool matchedNormal = (charAtPos == character);
    bool matchedAlt = (charAtPos == alt_character);
    
    if (matchedNormal)
    {
      keypadText = keypadText.Remove(keypadText.Length - 1) + alt_character;
    }
    else if (matchedAlt)
    {
      keypadText = keypadText.Remove(keypadText.Length - 1) + character;
    }

    // When neither character matched, the text is written back unchanged.
    FMCScreenRenderer.Instance.SetKeypad(keypadText);

  }
}
