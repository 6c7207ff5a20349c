/*
 * Clicking a face icon reads a number from the icon's object name, appends the formatted face to
 * the chat input and closes the face picker.
 */
using UnityEngine;

public class IcInsertFaceSymbol : MonoBehaviour
{

	IcCommonUIManager inputs;
	private Transform m_transform;
	int faceBit;

	void Start()
	{
		m_transform = transform;
		faceBit = 2;
	}
	void OnClick()
	{
		inputs = NGUITools.FindInParents<IcCommonUIManager>(gameObject);
		string objName = m_transform.name;
		int index = objName.IndexOf ('f');

		// The two characters after the first 'f' are parsed, so a name like f07 gives 7; a
		// non-number appends nothing, but the picker still closes.
		string tmp = objName.Substring (index + 1, faceBit);

		int faceNumber = 0;
		if (int.TryParse (tmp, out faceNumber)) 
		{
			if (inputs != null) 
			{
				inputs.GetComponentInChildren<IcInput>().Append(IcRichTextUtil.FaceFormat(faceNumber));
			}
		}

		IcChatUIManager chatUIManager = NGUITools.FindInParents<IcChatUIManager>(gameObject);
		if (chatUIManager != null)
		{
			GameObject faceButton = chatUIManager.faceButton;
			if (faceButton != null)
			{
				IcFaceSymbolControl faceControl = faceButton.GetComponentInChildren<IcFaceSymbolControl>();
				if (faceControl != null)
				{
					faceControl.CloseFaceSymbol();
				}
			}
		}
	}
}
