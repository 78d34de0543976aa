/*
 * Scrolls headline messages across a panel as a ticker. AddMsgHeadLine clones the label template
 * for each message and places it behind the previous one. It then stretches its tween so longer
 * texts scroll further and for longer, and keeps the entry in m_HeadLineTable. RemoveList destroys
 * a finished clone and, once the table is empty, hides the panel and the window.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// One ticker entry: the text, Time.time when it was added, and its cloned label.
/// </summary>
public struct SMessageData
{
	private string szStr;
	public float fStartTime;
	public GameObject m_HeadLineObj;

	public string szMsg
	{
		get
		{
			return szStr;
		}
		set
		{
			szStr = value;
		}
	}
};

public class CSystemMsgWindow : CWindow
{
    public GameObject m_TextPanel;
	public GameObject m_HeadLineLabel;
	public GameObject HeadLineStartPos;
	public UISprite m_BackGround;

	public List<SMessageData> m_HeadLineTable = new List<SMessageData>();
	
	protected override void InitWindow()
    {
		m_HeadLineLabel.gameObject.SetActive (false);
        m_TextPanel.SetActive(false);
		base.StopCoroutine ("Coroutine_PlayMsg");
	}

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
    }

	public void Clear()
	{
	}
    
	public void AddMsgHeadLine(string str)
    {
		if (IsActive() == false)
			SetActiveWindow(true);

        if (m_TextPanel.activeSelf == false)
            m_TextPanel.SetActive(true);

		SMessageData stMsg;
		stMsg = new SMessageData ();
		stMsg.szMsg = str;
		stMsg.fStartTime = Time.time;

		// The template stays inactive; each message gets its own clone under HeadLineStartPos.
		GameObject _newHeadLineLabel = m_HeadLineLabel;
		if(null != _newHeadLineLabel)
		{
			_newHeadLineLabel = NGUITools.AddChild(HeadLineStartPos, _newHeadLineLabel);
			NGUITools.SetChildLayer(HeadLineStartPos.transform, HeadLineStartPos.layer);
			
			UILabel newHeadLineLabel = _newHeadLineLabel.GetComponent<UILabel>();
			TweenPosition newHeadLineTween = _newHeadLineLabel.GetComponent<TweenPosition>();
			newHeadLineLabel.text = str;
			stMsg.m_HeadLineObj = _newHeadLineLabel;			
			newHeadLineLabel.gameObject.SetActive(true);

			if(0 < m_HeadLineTable.Count)
			{
				UILabel oldHeadLineLabel = m_HeadLineTable[m_HeadLineTable.Count-1].m_HeadLineObj.GetComponent<UILabel>();
				// Holds while the previous label's right edge is still right of minus half the
				// background width. The new label then starts half a background width behind that
				// edge: background 800, previous x -100 and width 300 give a start of 200 + 400 =
				// 600.
				if(m_BackGround.width/2 >= -(oldHeadLineLabel.transform.localPosition.x + oldHeadLineLabel.width))
				{
					newHeadLineTween.value = new Vector3(oldHeadLineLabel.transform.localPosition.x + oldHeadLineLabel.width + m_BackGround.width/2, oldHeadLineLabel.transform.localPosition.y, oldHeadLineLabel.transform.localPosition.z);
				}
			}

			float endPos = newHeadLineTween.to.x - newHeadLineLabel.width;
			// The scroll extends past to.x by the label's width, and the duration grows with the
			// distance. For example, to.x -500, width 300 and start 600 give an end of -800, a
			// factor of 900 / 500 = 1.8, and a duration of 10 becomes 28.
			float endTimeCount = (newHeadLineLabel.width + newHeadLineTween.value.x)/System.Math.Abs(newHeadLineTween.to.x);
			
			newHeadLineTween.from.x = newHeadLineTween.value.x;
			newHeadLineTween.to.x = endPos;
			
			newHeadLineTween.duration += newHeadLineTween.duration * endTimeCount;
			
			newHeadLineTween.ResetToBeginning();
			newHeadLineTween.PlayForward();
			m_HeadLineTable.Add(stMsg);
		}
	}

	public void RemoveList(GameObject Obj)
	{
		for (int i = 0; i < m_HeadLineTable.Count; ++i)
		{
			if(m_HeadLineTable[i].m_HeadLineObj == Obj)
			{
				SMessageData stMsg = m_HeadLineTable[i];
				Destroy(stMsg.m_HeadLineObj);
				// Remove on the struct matches by field equality and removes the first equal
				// entry.
				m_HeadLineTable.Remove(stMsg);
				break;
			}
		}

		// Once the last headline has gone, the panel and the window are hidden until the next
		// message.
		if(0 == m_HeadLineTable.Count)
        {
            m_TextPanel.gameObject.SetActive(false);
			SetActiveWindow(false);
        }
	}
}
