/*
 * Shows a loading screen with a title sprite, a randomly chosen background and tooltip, a status
 * label and a progress slider. InitWindow fills in the visuals, then callers push status text and
 * progress through UpdateLoading, which animates the slider, or SetLoading, which sets it at once.
 * The background's atlas id is kept so its texture can be released when the window deactivates or
 * is destroyed.
 */
using System;
using UnityEngine;
/// <summary>
/// 화면 전환 시간이 오래 걸릴 경우 _50% 등으로 정했어도 100% 까지 채우지 않아서
/// 모자란 시간 동안에 강제로 진행바를 채우는 방식
/// </summary>

public class CLoadingWindow : CWindow
{
	public UI2DSprite	m_LoadingBack;
    public UISprite     m_Title;
	public UILabel		m_Label;
	public UILabel		m_ToolTipLabel;
	public TweenSlider	m_LoadingSlider;
    
    /// <summary>
    /// Zero means there is nothing to release. The id is cleared only when RemoveAtlasTexture
    /// reports success, so a failed release is tried again on the next call.
    /// </summary>
    UInt32 m_LoadImgAtlasId = 0;	//후에 바꿔치기 방지용

    protected override void InitWindow()
    {
        SetLoading();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if(!bActive)
        {
            m_LoadingBack = null;
            RemoveLoadingTexture();
        }
    }

    void OnDestroy()
    {
        RemoveLoadingTexture();
    }

    void RemoveLoadingTexture()
    {
        if( m_LoadImgAtlasId != 0 &&
            IGlobal.AssetBundleMgr.RemoveAtlasTexture(m_LoadImgAtlasId) )
        {
            m_LoadImgAtlasId = 0;
        }
    }

	private void SetLoading()
	{
        // 타이틀 이미지
        if (!m_Title.gameObject.activeSelf)
            m_Title.gameObject.SetActive(true);
        IGlobal.DataMgr.SetAtlasSprite(GlobalLocal.LoginTitleAtlasId, m_Title);

        // Only ids 1 to 3 get a size here; any other id keeps the sprite's current size.
        switch (GlobalLocal.LoginTitleAtlasId)
        {// 굳이 데이터 테이블에 넣지 않아서 하드코딩.
            case 1/*AID_LBASE_TITLE1*/:
                m_Title.width = 240; m_Title.height = 112;
                break;
            case 2/*AID_LBASE_TITLE2*/:
                m_Title.width = 200; m_Title.height = 131;
                break;
            case 3/*AID_LBASE_TITLE3*/:
                m_Title.width = 180; m_Title.height = 138;
                break;
        }

		SLoadingInfo? info = IGlobal.DataMgr.GetRandomLoadingInfo();
		if (info.HasValue)
		{
			m_ToolTipLabel.text = info.Value.ToolTipText;
            // 배경 이미지
            m_LoadImgAtlasId = info.Value.ImageId;

			if(!m_LoadingBack.gameObject.activeSelf)
				m_LoadingBack.gameObject.SetActive(true);

            IGlobal.DataMgr.SetAtlasSprite2D(info.Value.ImageId, m_LoadingBack, false);
		}
	}

	public void UpdateLoading(string str, float fProgress)
	{
		m_Label.text = str;

        // 로딩시간이 오래 걸리 경우 로딩이 멈추지 않도록 꾸미기
		float tweenDuration = 0.0f;
		// Example: slider at 0.3 and fProgress 0.6 tweens over 0.5 s, and fProgress 1.0 over 0.1
		// s. When fProgress is not ahead of the slider, the duration stays 0 and the value is
		// applied immediately.
		if (m_LoadingSlider.value < fProgress)
        {
            if (fProgress >= 1.0f)
            {
                tweenDuration = 0.1f;
            }
            else
            {
                tweenDuration = 0.5f;
            }
        }

        TweenSlider.Begin(m_LoadingSlider.gameObject, tweenDuration, fProgress);
    }

	public void SetLoading(string str, float fProgress)
	{
		m_Label.text = str;
		m_LoadingSlider.value = fProgress;
	}
}
