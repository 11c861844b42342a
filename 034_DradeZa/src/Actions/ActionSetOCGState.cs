/*
 * Executes a SetOCGState action by walking its State array, where the names ON, OFF and Toggle set
 * a mode applied to each layer reference that follows. Change notifications bracket the walk,
 * ending in a full refresh.
 */
using DradeZa.JavaScript;
using DradeZa.OptionalContent;
using DradeZa.PDFTypes;
using DradeZa.Properties;

namespace DradeZa.Actions;

public class ActionSetOCGState : AAction
{
	private enum StateEnum
	{
		None,
		On,
		Off,
		Toggle
	}

	private const string KEY_STATE = "State";

	private const string KEY_PRESERVERB = "PreserveRB";

	internal ActionSetOCGState(Document pDoc, PDFDictionary pDict)
		: base(pDoc, pDict)
	{
	}

	public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
	{
		PDFArray pDFArray = m_oDict["State"] as PDFArray;
		if (pDFArray != null)
		{
			m_oDoc.Documents.DoOptionalContentBeforeChanged(m_oDoc);
			// The mode starts as None, so references before the first name are left unchanged; [ON
			// r1 r2 OFF r3] turns r1 and r2 on and r3 off.
			StateEnum stateEnum = StateEnum.None;
			foreach (PDFObject item in pDFArray)
			{
				if (item is PDFName)
				{
					switch ((item as PDFName).Value)
					{
					case "ON":
						stateEnum = StateEnum.On;
						break;
					case "OFF":
						stateEnum = StateEnum.Off;
						break;
					case "Toggle":
						stateEnum = StateEnum.Toggle;
						break;
					}
				}
				else
				{
					if (!(item is PDFXRefPtr))
					{
						continue;
					}
					// References that do not resolve to an optional content group are skipped.
					if (m_oDoc.DocCatalog.OCPropertiesLookup(item as PDFXRefPtr) is OCGroup oCGroup)
					{
						switch (stateEnum)
						{
						case StateEnum.On:
							oCGroup.SetOnState(true);
							break;
						case StateEnum.Off:
							oCGroup.SetOnState(false);
							break;
						case StateEnum.Toggle:
							oCGroup.SetOnState(!oCGroup.On);
							break;
						}
					}
				}
			}
			m_oDoc.Documents.DoOptionalContentChanged(m_oDoc, OCChangedModeEnum.FullRefresh);
		}
		// Returns true even when State is missing, in which case no notifications are raised.
		return true;
	}

	public override string TextType => Resources.MsgLayers;

	public override string TextDescription => Resources.MsgChangeLayerState;
}
