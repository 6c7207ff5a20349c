using UnityEngine;

/// <summary>
/// The chat input box: adds text at the end of its UIInput.
/// </summary>
public class IcInput : MonoBehaviour
{
    public void Append(string text)
    {
        UIInput input = GetComponent<UIInput>();
        if (input != null)
            input.value += text;
    }
}
