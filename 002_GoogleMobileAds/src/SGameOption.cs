/*
 * Holds the player's settings (audio, effects, post-processing, terrain detail, frame rate,
 * visible-player count, input, notifications, language, camera presets and screen resolution) and
 * moves them between memory, PlayerPrefs and the running engine. LoadData reads every key named
 * after an EPREF_NAME member and derives the dependent values (visible user count, quality level,
 * frame rate), applying some of them at once. CheckVersion then migrates older stored data;
 * SetDefault instead rebuilds defaults from device memory size. The Save methods write subsets of
 * the fields back: some flush with PlayerPrefs.Save and some leave the flush to a later call.
 * SetAutoGraphicQuality and the two Priority methods retune options at run time, while
 * CalcResolution with CalcAspectScreenSize picks a lower screen size from aspect-ratio tables.
 * Being a struct, the type is copied on assignment, so changes made through a copy stay in that
 * copy.
 */
using UnityEngine;
using PacketDataDef;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

[System.Serializable]
public struct SGameOption
{
	/// <summary>
	/// Each member's ToString() text is the PlayerPrefs key for its setting. Renaming a member
	/// makes values stored under the old name unreadable, and LoadData falls back to its defaults
	/// for them.
	/// </summary>
	public enum EPREF_NAME
	{
		AccountType,
		BGM,
		BGMVolume,
		SE,
		SEVolume,
		SEOtherUser,
		UserSetting,
		Effect,
		EffectOtherUser,
		EffectMonster,
		EffectDamage,
		PostEffect,
		PP_Bloom,
		PP_Color,
		PP_Vignette,
		TerrainViewLevel,
		FrameRate,
		ScreenUserCNTPercent,
		InputSystem,
		EnableInputButton,
		EnableMapTouchMove,
		GraphicQualityPercent,
		CameraViewIndex,
		GCMRegId,
		UseGCM,
		ViewTimeNetwork,
		AutoQuality,
		ResolutionIdx,
		ResolutionWidthDEF,
		ResolutionHeightDEF,
		ResolutionWidth,
		ResolutionHeight,
		Version,
		NightPush,
		Language,	
		SocialLink,
	}

	/// <summary>
	/// Maps the frame-rate index 0..4 onto 0..1 in quarter steps; index 2 gives 0.5 and index 4
	/// gives 1.0.
	/// </summary>
	public float FrameRatePercent
	{
		get
		{
			return (FrameRateIdx * 0.25f);
		}

	}


	/// <summary>
	/// Current terrain values. The TerrainViewLevel setter and SetZoomTerrain fill these from a
	/// preset and then copy them onto the active terrain.
	/// </summary>
	public float m_TerrainPixelError;
	public float m_TerrainDetailDistance;
	public float m_TerrainDetailDensity;
	public float m_TerrainBaseMapDist;

	/// <summary>
	/// Index into CameraOptions; LoadData and NextCameraView keep it in 0..3. It also chooses the
	/// detail distance in the TerrainViewLevel setter.
	/// </summary>
	public int CameraViewIndex;
	/// <summary>
	/// Null until CameraDefault fills it with five presets.
	/// </summary>
	public SCameraOption[] CameraOptions;

	public bool BGM;
	public float BGMVolume;

	public bool SE;
	public float SEVolume;
	public bool SEOtherUser;


	public bool UserSetting;
	public bool Effect;
	public bool EffectOtherUser;
	public bool EffectMonster;
	public bool EffectDamage;
	public bool PostEffect;



	/// <summary>
	/// Backing value of TerrainViewLevel. SetDefault writes it directly, so the terrain itself is
	/// not touched there.
	/// </summary>
	private int _TerrainViewLevel;


	public int FrameRateIdx;
	/// <summary>
	/// Fraction of _MAXScreenUserCnt (50); CalcScreenUserCNT turns it into the whole number
	/// ScreenUserCNT.
	/// </summary>
	public float ScreenUserCNTPercent;
	/// <summary>
	/// Fraction of MAXGraphicQuality. CalcGraphicQuality turns it into GraphicQualityNumber, which
	/// LoadData hands to QualitySettings as the quality level.
	/// </summary>
	public float GraphicQualityPercent;

	public int ScreenUserCNT;
	public int GraphicQualityNumber;


	/// <summary>
	/// Stored as 1 or 0 under the AutoQuality key by SaveAutoQuality and SaveData, and read back in
	/// LoadData.
	/// </summary>
	public bool autoQuality { get; set; }
	public bool PP_Bloom;
	public bool PP_Color;
	public bool PP_Vignette;


	//Backup
	public float BackupWavingGrassSpeed;
	/// <summary>
	/// These backup grass values are copied onto the active terrain only at terrain view level 2.
	/// Other levels set the terrain's grass values to zero and leave these fields untouched, so
	/// they must already hold the values to restore.
	/// </summary>
	public float BackupWavingGrassStrength;
	public float BackupWavingGrassAmount;


	EINPUT_SYSTEM m_InputSystem;
	public EINPUT_SYSTEM InputSystem
	{
		set
		{
			m_InputSystem = value;
		}

		get
		{
			return m_InputSystem;
		}
	}

	bool m_EnableTargetButton;
	public bool EnableTargetButton
	{
		set
		{
			m_EnableTargetButton = value;
		}

		get
		{
			return m_EnableTargetButton;
		}
	}

	public bool EnableMapTouchMove { get; set; }

	/// <summary>
	/// Registration ID as last loaded or saved; IsChangeGCMData compares against it.
	/// </summary>
	private string m_GCMRegID;
	bool m_UseGCM;
	public bool UseGCM
	{
		set
		{
			m_UseGCM = value;
		}

		get
		{
			return m_UseGCM;
		}
	}

	public int NightPush {get; set;}
	public int Language {get; set;}
	public bool ViewTimeNetwork { get; set; }


	/// <summary>
	/// Has no setter, so changes go through SaveDataAccountType, which keeps memory and PlayerPrefs
	/// in step.
	/// </summary>
	EACCOUNT_TYPE m_AccountType;
	public EACCOUNT_TYPE AccountType
	{
		get
		{
			return m_AccountType;
		}
	}

	/// <summary>
	/// True when the stored SocialLink string is non-empty; SaveSocialLink and LoadData maintain
	/// it.
	/// </summary>
	public bool SocialLink { get; set; }

		
	/// <summary>
	/// Rounds 50 × ScreenUserCNTPercent to whole users, so 0.3 gives 15 and 0.5 gives 25.
	/// </summary>
	public void CalcScreenUserCNT()
	{
		ScreenUserCNT = Mathf.RoundToInt((float)_MAXScreenUserCnt * ScreenUserCNTPercent);
	}

	/// <summary>
	/// Index 0 and 1 give 30, 2 gives 40, 3 gives 50 and 4 gives 60 frames per second. Any other
	/// index only logs a warning and leaves the previous target frame rate in place.
	/// </summary>
	public void CalcFrameRate()
	{
		switch( FrameRateIdx )
		{
			case 0:
				Application.targetFrameRate = 30;
				break;
			case 1:
				Application.targetFrameRate = 30;
				break;
			case 2:
				Application.targetFrameRate = 40;
				break;
			case 3:
				Application.targetFrameRate = 50;
				break;
			
			case 4:
				Application.targetFrameRate = 60;
				break;
			default:
				Debug.LogWarning( "Out of Range framerate");
				break;
		}
	}

	/// <summary>
	/// With _MAXGraphicQuality at 2, a percent of 0.5 gives level 1 and 0 gives level 0. Before
	/// LoadData sets the maximum, it is still 0, so the result is 0 whatever the percent.
	/// </summary>
	public void CalcGraphicQuality()
	{
		GraphicQualityNumber = (int)Mathf.RoundToInt( (float)_MAXGraphicQuality * GraphicQualityPercent );
	}

	/// <summary>
	/// Setting this selects a terrain preset (0 lowest, 2 highest) and applies it at once to
	/// Terrain.activeTerrain when one exists; reading it returns the stored level.
	/// </summary>
	public int TerrainViewLevel
	{
		set
		{
			// The value is stored before it is checked. An out-of-range level is therefore kept
			// and returned by the getter, even though the default branch returns without changing
			// the presets or the terrain.
			_TerrainViewLevel = value;
			
			switch( _TerrainViewLevel )
			{
				case 0:
					m_TerrainPixelError = 130.0f;
					m_TerrainBaseMapDist = 60.0f;
					m_TerrainDetailDistance = 0.0f;
					m_TerrainDetailDensity = 0.0f;
					break;
				case 1:
					m_TerrainPixelError = 81.0f;
					m_TerrainBaseMapDist = 60.0f;
					m_TerrainDetailDensity = 0.01f;

					// At levels 1 and 2 the detail distance follows the camera preset: index 1
					// uses 50 and indexes 0, 2 and 3 use 60. Any other index logs a warning and
					// keeps whatever detail distance the field held before.
					switch( CameraViewIndex )
					{
						case 0:
							m_TerrainDetailDistance = 60f;
							break;
						case 1:
							m_TerrainDetailDistance = 50f;
							break;
						case 2:
							m_TerrainDetailDistance = 60f;
							break;
						
						case 3:
							m_TerrainDetailDistance = 60f;
							break;
						default:
							Debug.LogWarning( "Out of Range" );
							break;
					}
					break;
				case 2:
					m_TerrainPixelError = 60.0f;
					m_TerrainBaseMapDist = 60.0f;
					m_TerrainDetailDensity = 0.05f;
					switch( CameraViewIndex )
					{
						case 0:
							m_TerrainDetailDistance = 60f;
							break;
						case 1:
							m_TerrainDetailDistance = 50f;
							break;
						case 2:
							m_TerrainDetailDistance = 60f;
							break;
						
						case 3:
							m_TerrainDetailDistance = 60f;
							break;
						default:
							Debug.LogWarning( "Out of Range" );
							break;
					}
					break;
				default:
					Debug.Log( "Out of Range terrain" );
					return;
			}

			// With no active terrain, the preset stays in the fields only and nothing is logged.
			Terrain ActiveTerrain = Terrain.activeTerrain;

			if( ActiveTerrain != null )
			{
				// The heightmap pixel error is left as it is while IsInDun is true; the other
				// terrain values are applied in both cases.
				if( Global.InDungeonMgr.IsInDun == false )
				{
					ActiveTerrain.heightmapPixelError = m_TerrainPixelError;
				}
				ActiveTerrain.basemapDistance		= m_TerrainBaseMapDist;				
				ActiveTerrain.detailObjectDistance	= m_TerrainDetailDistance;
				ActiveTerrain.detailObjectDensity	= m_TerrainDetailDensity;
				if( _TerrainViewLevel == 2 )	// 그래픽 최상 옵션에서는 바람에 의한 잡초 움직임 처리
				{
					ActiveTerrain.terrainData.wavingGrassSpeed = BackupWavingGrassSpeed;
					ActiveTerrain.terrainData.wavingGrassStrength = BackupWavingGrassStrength;
					ActiveTerrain.terrainData.wavingGrassAmount = BackupWavingGrassAmount;
				}
				else
				{
					ActiveTerrain.terrainData.wavingGrassSpeed = 0f;
					ActiveTerrain.terrainData.wavingGrassStrength = 0f;
					ActiveTerrain.terrainData.wavingGrassAmount = 0f;
				}
			}
		}

		get
		{	return _TerrainViewLevel;
		}
	}

	/// <summary>
	/// Re-applies the current level's preset to the active terrain, like the TerrainViewLevel
	/// setter. Unlike the setter, it uses a detail distance of 60 at levels 1 and 2 whatever
	/// CameraViewIndex is, and it logs a warning when no terrain is active.
	/// </summary>
	public void SetZoomTerrain()
	{
		switch( _TerrainViewLevel )
		{
			case 0:
				m_TerrainPixelError = 130.0f;
				m_TerrainBaseMapDist = 60.0f;
				m_TerrainDetailDistance = 0.0f;
				m_TerrainDetailDensity = 0.0f;
				break;
			case 1:
				m_TerrainPixelError = 81.0f;
				m_TerrainBaseMapDist = 60.0f;
				m_TerrainDetailDistance = 60f;
				m_TerrainDetailDensity = 0.01f;
				break;
			case 2:
				m_TerrainPixelError = 60.0f;
				m_TerrainBaseMapDist = 60.0f;
				m_TerrainDetailDistance = 60f;
				m_TerrainDetailDensity = 0.05f;
				break;
			default:
				Debug.Log( "Out of Range setzoomterain" );
				return;
		}
		
		Terrain ActiveTerrain = Terrain.activeTerrain;
		
		if( ActiveTerrain != null )
		{
			if( Global.InDungeonMgr.IsInDun == false )
			{
				ActiveTerrain.heightmapPixelError = m_TerrainPixelError;
			}
			ActiveTerrain.basemapDistance		= m_TerrainBaseMapDist;				
			ActiveTerrain.detailObjectDistance	= m_TerrainDetailDistance;
			ActiveTerrain.detailObjectDensity	= m_TerrainDetailDensity;
			
			if( _TerrainViewLevel == 2)	// 그래픽 최상 옵션에서는 바람에 의한 잡초 움직임 처리
			{
				ActiveTerrain.terrainData.wavingGrassSpeed = BackupWavingGrassSpeed;
				ActiveTerrain.terrainData.wavingGrassStrength = BackupWavingGrassStrength;
				ActiveTerrain.terrainData.wavingGrassAmount = BackupWavingGrassAmount;
			}
			else
			{
				ActiveTerrain.terrainData.wavingGrassSpeed = 0f;
				ActiveTerrain.terrainData.wavingGrassStrength = 0f;
				ActiveTerrain.terrainData.wavingGrassAmount = 0f;
			}
		}
		else
		{
			Debug.LogWarning( "Terrain == null" );
		}
	}
	

	/// <summary>
	/// Upper bound of visible users; ScreenUserCNT is this times ScreenUserCNTPercent, rounded.
	/// </summary>
	const int _MAXScreenUserCnt = 50;

	/// <summary>
	/// Zero until LoadData sets it to 2, and every quality level derived before then is 0.
	/// </summary>
	int _MAXGraphicQuality;
	

	public int MAXScreenUserCnt
	{
		get
		{
			return _MAXScreenUserCnt;
		}
	}

	public int MAXGraphicQuality
	{
		get
		{
			return _MAXGraphicQuality;
		}
	}

	/// <summary>
	/// Cache for DevieMemoryLevel; the value 0 makes the getter recompute it from system memory.
	/// </summary>
	EDEVICE_MEMORY_LEVEL m_DeviceMemoryLevel;

	/// <summary>
	/// Resets options to defaults chosen by device memory without writing PlayerPrefs.
	/// GraphicQualityPercent still takes a stored value when one exists, and the derived frame rate
	/// is applied to the engine at once.
	/// </summary>
	public void SetDefault()
	{		
		// Clearing the cache forces DevieMemoryLevel to re-read SystemInfo.systemMemorySize in the
		// switches below.
		m_DeviceMemoryLevel = 0;
		m_TerrainPixelError = 30.0f;
		m_TerrainDetailDistance = 60f;
		m_TerrainBaseMapDist = 50;
		m_TerrainDetailDensity = 0.1f;

		BGM = true;
		SE = true;
		SEOtherUser = true;
		BGMVolume = 0.8f;
		SEVolume = 1.0f;

		UserSetting = false;
		Effect = true;
		EffectOtherUser = true;
		EffectMonster = true;
		EffectDamage = true;
		
		PP_Bloom = true;
		PP_Color = true;
		PP_Vignette = true ;
		
		_TerrainViewLevel = 1;		


		// Low gives 0.2 (10 users), Middle gives 0.3 (15 users), and High or anything else gives
		// 0.5 (25 users). These counts match DeviceScreenUserCNTMin.
		switch( DevieMemoryLevel )
		{
			case EDEVICE_MEMORY_LEVEL.Low:		
				ScreenUserCNTPercent = 0.2f;
				break;
				
			case EDEVICE_MEMORY_LEVEL.Middle:
				ScreenUserCNTPercent = 0.3f;
				break;
				
			case EDEVICE_MEMORY_LEVEL.High:
				ScreenUserCNTPercent = 0.5f;
				break;
				
			default:
				ScreenUserCNTPercent = 0.5f;

				break;
		}			
			
		CalcScreenUserCNT();

		m_EnableTargetButton = true;
		m_InputSystem = EINPUT_SYSTEM.Joystick;

		float defaultGraphicQualityPercent = 0.0f;
		// Every branch yields 0.5, and a stored GraphicQualityPercent overrides it.
		switch ( DevieMemoryLevel  )
		{
		case EDEVICE_MEMORY_LEVEL.Low:
			defaultGraphicQualityPercent = 0.5f;
			break;
			
		case EDEVICE_MEMORY_LEVEL.Middle:
			defaultGraphicQualityPercent = 0.5f;
			break;
			
		case EDEVICE_MEMORY_LEVEL.High:
			defaultGraphicQualityPercent = 0.5f;
			break;
			
		default:
			defaultGraphicQualityPercent = 0.5f;
			break;
		}
		GraphicQualityPercent = PlayerPrefs.GetFloat ( EPREF_NAME.GraphicQualityPercent.ToString (), defaultGraphicQualityPercent );

		// On devices with 1024 MB or less, a positive quality percent is forced to 0, so the
		// lowest quality level is used.
		if (!IsSystemMemory1G) 			
		{												
			if (GraphicQualityPercent > 0f)
			{
				GraphicQualityPercent = 0f;
			}			

		}
		

		CalcGraphicQuality();
		// The frame-rate index is the quality level plus one: level 0 gives index 1 (30 fps), 1
		// gives 2 (40 fps), 2 gives 3 (50 fps) and 3 gives 4 (60 fps). Other levels fall back to
		// index 1 with a warning.
		switch( GraphicQualityNumber )
		{
			case 0:
				FrameRateIdx = 1;
				break;		
			case 1:
				FrameRateIdx = 2;
				break;		
			case 2:
				FrameRateIdx = 3;
				break;		
			case 3:
				FrameRateIdx = 4;
				break;
			default:
				FrameRateIdx = 1;
				Debug.LogWarning( "out of Range GQN");
				break;		
		}
		CalcFrameRate();

		autoQuality = true;
	}

	/// <summary>
	/// Reads every option from PlayerPrefs, using the default given in each call when a key is
	/// missing. Boolean options are stored as ints, and only the value 1 means true. The terrain
	/// preset, quality level and frame rate are applied to the engine during the load.
	/// </summary>
	public void LoadData()
	{
		m_AccountType = (EACCOUNT_TYPE)PlayerPrefs.GetInt( EPREF_NAME.AccountType.ToString(), (int)(EACCOUNT_TYPE.ACCOUNT_NONE) );
		// GetString returns the null default for a missing key; null or empty both mean not
		// linked.
		SocialLink = (string.IsNullOrEmpty (PlayerPrefs.GetString (EPREF_NAME.SocialLink.ToString (), null)) == true) ? false : true;
		// Must be set before CalcGraphicQuality below, or the quality level rounds to 0.
		_MAXGraphicQuality = 2;

		BGMVolume = PlayerPrefs.GetFloat( EPREF_NAME.BGMVolume.ToString(), 0.8f );
		int bgmoption = PlayerPrefs.GetInt( EPREF_NAME.BGM.ToString() ,1 );
		if( bgmoption == 1 )
		{
			BGM = true;
		}
		else
		{
			BGM = false;
		}
		SEVolume = PlayerPrefs.GetFloat( EPREF_NAME.SEVolume.ToString(), 1.0f );
		int sebgm = PlayerPrefs.GetInt( EPREF_NAME.SE.ToString(), 1 );
		if( sebgm == 1 )
		{
			SE = true;
		}
		else
		{
			SE = false;
		}
			
		int sebgmotheruser = PlayerPrefs.GetInt( EPREF_NAME.SEOtherUser.ToString() ,1 );
		if( sebgmotheruser == 1 )
		{
			SEOtherUser = true;
		}
		else
		{
			SEOtherUser = false;
		}

		int enableusersetting = PlayerPrefs.GetInt( EPREF_NAME.UserSetting.ToString(), 0 );
		if( enableusersetting ==1 )
		{
			UserSetting = true;
		}
		else
		{
			UserSetting = false;
		}

		int effect = PlayerPrefs.GetInt( EPREF_NAME.Effect.ToString(), 1 );
		if( effect == 1 )
		{
			Effect = true;
		}
		else
		{
			Effect = false;
		}


		int effectotheruser = PlayerPrefs.GetInt( EPREF_NAME.EffectOtherUser.ToString(), 1 );
		if( effectotheruser == 1 )
		{
			EffectOtherUser = true;
		}
		else
		{
			EffectOtherUser = false;
		}
		int effmonster = PlayerPrefs.GetInt( EPREF_NAME.EffectMonster.ToString(), 1 );
		if( effmonster == 1 )
		{
			EffectMonster = true;
		}
		else
		{
			EffectMonster = false;
		}
		int effdmg = PlayerPrefs.GetInt( EPREF_NAME.EffectDamage.ToString(), 1 );
		if( effdmg == 1 )
		{
			EffectDamage = true;
		}
		else
		{
			EffectDamage = false;
		}
		

		int PPB = PlayerPrefs.GetInt( EPREF_NAME.PP_Bloom.ToString(), 1 );
		if( PPB == 1 )
		{
			PP_Bloom = true;
		}
		else
		{
			PP_Bloom = false;
		}
		int ppc = PlayerPrefs.GetInt( EPREF_NAME.PP_Color.ToString(), 1 );
		if( ppc == 1 )
		{
			PP_Color = true;
		}
		else
		{
			PP_Color = false;
		}
		int ppv = PlayerPrefs.GetInt( EPREF_NAME.PP_Vignette.ToString(), 1 );
		if( ppv == 1 )
		{
			PP_Vignette = true;
		}
		else
		{
			PP_Vignette = false;
		}

		int terrainviewlevel = PlayerPrefs.GetInt( EPREF_NAME.TerrainViewLevel.ToString(), 1 );

		// Goes through the setter, so the terrain preset is applied now. At this point
		// CameraViewIndex still holds its value from before LoadData, since it is loaded further
		// down.
		TerrainViewLevel = terrainviewlevel;

		float percentValue = 0;
		float defaultGraphicQualityPercent = 0;

		// Used only when no value is stored. The visible-user fraction is 0.2, 0.5 or 0.8 for Low,
		// Middle or High memory (10, 25 or 40 users), and quality is 0.5 everywhere.
		switch ( DevieMemoryLevel )
		{
			case EDEVICE_MEMORY_LEVEL.Low:						
				defaultGraphicQualityPercent = 0.5f;
				percentValue = 0.2f;
				break;
				
			case EDEVICE_MEMORY_LEVEL.Middle:
				defaultGraphicQualityPercent = 0.5f;
				percentValue = 0.5f;
				break;
				
			case EDEVICE_MEMORY_LEVEL.High:				
				defaultGraphicQualityPercent = 0.5f;
				percentValue = 0.8f;
				break;
			default:	

				defaultGraphicQualityPercent = 0.5f;
				percentValue = 0.5f;
				break;
		}

		ScreenUserCNTPercent = PlayerPrefs.GetFloat( EPREF_NAME.ScreenUserCNTPercent.ToString(), percentValue );
		CalcScreenUserCNT();

		GraphicQualityPercent = PlayerPrefs.GetFloat( EPREF_NAME.GraphicQualityPercent.ToString(), defaultGraphicQualityPercent );		
		
		if (!IsSystemMemory1G) 			
		{												
			if (GraphicQualityPercent > 0f)
			{
				GraphicQualityPercent = 0f;
			}			
		}
	
		CalcGraphicQuality();
		// Applies the derived level to Unity's quality settings, passing false so expensive
		// changes are not applied immediately.
		QualitySettings.SetQualityLevel( GraphicQualityNumber, false );

		// -1 marks a missing frame-rate value. Only then is the index derived from the quality
		// level, using the same mapping as SetDefault.
		FrameRateIdx = PlayerPrefs.GetInt( EPREF_NAME.FrameRate.ToString(), -1 );
		if( FrameRateIdx == -1 )
		{
			switch( GraphicQualityNumber )
			{			
				case 0:
					FrameRateIdx = 1;
					break;
				case 1:
					FrameRateIdx = 2;
					break;		
				case 2:
					FrameRateIdx = 3;
					break;		
				case 3:
					FrameRateIdx = 4;
					break;
				default:
					FrameRateIdx = 1;
					Debug.LogWarning( "out of Range GQN");
					break;		
			}
		}
		CalcFrameRate();

		int useAutoQuality = PlayerPrefs.GetInt( EPREF_NAME.AutoQuality.ToString(), 1 );
		if( useAutoQuality == 1 )
		{
			autoQuality = true;
		}
		else
		{
			autoQuality = false;
		}

		// Defaults to preset 3, and stored values of 4 or more wrap to 0.
		CameraViewIndex = PlayerPrefs.GetInt( EPREF_NAME.CameraViewIndex.ToString(), 3 );
		if( CameraViewIndex >= 4 )
		{
			CameraViewIndex = 0;
		}


		// No default is given, so a missing key reads as 0 and casts to the enum's zero value.
		InputSystem = (EINPUT_SYSTEM)PlayerPrefs.GetInt( EPREF_NAME.InputSystem.ToString() );
		int enableInputButton = PlayerPrefs.GetInt( EPREF_NAME.EnableInputButton.ToString(), 1);

		if( enableInputButton == 1 )
		{
			m_EnableTargetButton = true;
		}
		else
		{
			m_EnableTargetButton = false;
		}

		int enableMapTouchMove = PlayerPrefs.GetInt( EPREF_NAME.EnableMapTouchMove.ToString(), 1);

		if( enableMapTouchMove == 1 )
		{
			EnableMapTouchMove = true;
		}
		else
		{
			EnableMapTouchMove = false;
		}

		// Stays null when no ID was stored, and IsChangeGCMData then treats any non-empty ID as
		// changed.
		m_GCMRegID = PlayerPrefs.GetString (EPREF_NAME.GCMRegId.ToString (), null);
		int useNotification = PlayerPrefs.GetInt( EPREF_NAME.UseGCM.ToString(), 1);

		NightPush = PlayerPrefs.GetInt( EPREF_NAME.NightPush.ToString(), 0);	// 야간 푸쉬 끔 켬

		if( useNotification == 1 )
		{
			m_UseGCM = true;
		}
		else
		{
			m_UseGCM = false;
		}

		Language = PlayerPrefs.GetInt( EPREF_NAME.Language.ToString(), 0);	// 언어

		// 네트워크 
		int viewTimeNetwork = PlayerPrefs.GetInt( EPREF_NAME.ViewTimeNetwork.ToString(), 1);

		if( viewTimeNetwork == 1 )
		{
			ViewTimeNetwork = true;
		}
		else
		{
			ViewTimeNetwork = false;
		}

		// -1 and 0 mean no resolution has been chosen yet; CalcResolution tests the width and
		// height for 0.
		ResolutionIdx = PlayerPrefs.GetInt( EPREF_NAME.ResolutionIdx.ToString(), -1);		
		ResolutionWidthDEF = PlayerPrefs.GetInt( EPREF_NAME.ResolutionWidthDEF.ToString(), 0);
		ResolutionHeightDEF = PlayerPrefs.GetInt( EPREF_NAME.ResolutionHeightDEF.ToString(), 0);

		ResolutionWidth = PlayerPrefs.GetInt( EPREF_NAME.ResolutionWidth.ToString(), 0);
		ResolutionHeight = PlayerPrefs.GetInt( EPREF_NAME.ResolutionHeight.ToString(), 0);	
		
		Version = PlayerPrefs.GetInt( EPREF_NAME.Version.ToString(), 0);

		// Runs last because a migration may overwrite the resolution values just loaded.
		CheckVersion();
	}

	/// <summary>
	/// When the stored Version differs from CurVersion (2), applies the branch for that old version
	/// and then stores 2. A fresh install reads 0, so it resets the resolution values to their
	/// unset state. Stored version 1 clears Unity's cache instead, and any other mismatch is only
	/// re-stamped.
	/// </summary>
	void CheckVersion()
	{
		if( Version != CurVersion )
		{
			switch( Version )
			{
				case 0:
					Debug.Log( "Reset Version == 0" );
					ResolutionWidthDEF = ResolutionHeightDEF = ResolutionWidth = ResolutionHeight = 0;
					ResolutionIdx = -1;
					break;
				case 1:
					Debug.Log( "Reset Version == 1" );
					Caching.CleanCache();
					break;
			}			

			Version = CurVersion;
			SaveVersion();			
		}
	}

	public void SaveVersion()
	{
		// Written and flushed at once, so the migration does not run again on the next start.
		PlayerPrefs.SetInt( EPREF_NAME.Version.ToString(), Version );
		PlayerPrefs.Save();
	}

	//  메모리가 1기가 이상 기기 
	public bool IsSystemMemory1G
	{
		get
		{
			// True only above 1024 MB, so a device reporting exactly 1024 MB counts as below the
			// threshold.
			if (SystemInfo.systemMemorySize > 1024)
			{
				return true;
			}
			return false;			
		}
	}
	
	public EDEVICE_MEMORY_LEVEL DevieMemoryLevel
	{
		get
		{
			// Computed on first read, then reused while the cached field is non-zero. 1024 MB or
			// less gives Low, up to 2048 MB gives Middle, and more gives High, so 3072 MB gives
			// High.
			if (m_DeviceMemoryLevel == 0)
			{
				if( SystemInfo.systemMemorySize <= 1024 )
				{
					m_DeviceMemoryLevel = EDEVICE_MEMORY_LEVEL.Low;
				}
				else if( SystemInfo.systemMemorySize <= 2048 )
				{
					m_DeviceMemoryLevel = EDEVICE_MEMORY_LEVEL.Middle;
				}
				else
				{
					m_DeviceMemoryLevel = EDEVICE_MEMORY_LEVEL.High;
				}
			}
			return m_DeviceMemoryLevel;
		}
	}

	

	/// <summary>
	/// Clears user info, stores ACCOUNT_NONE, requests a Facebook logout and blanks the social
	/// link. The Save flag governs only the account-type write, because SaveSocialLink flushes
	/// PlayerPrefs on its own.
	/// </summary>
	public void ClearAccountType( bool Save )
	{
		CAccountManager.ClearUserInfo();

		SaveDataAccountType( EACCOUNT_TYPE.ACCOUNT_NONE, Save );
		Global.FacebookMgr.RequestLogout();
		SaveSocialLink (EACCOUNT_TYPE.ACCOUNT_NONE, null);
	}
	public void SaveDataAccountType( EACCOUNT_TYPE type, bool Save = true)
	{
		m_AccountType = type;
		PlayerPrefs.SetInt( EPREF_NAME.AccountType.ToString(), (int)m_AccountType );

		if (Save)
		{
			PlayerPrefs.Save();	
		}
		
	}

	/// <summary>
	/// Writes the input settings without PlayerPrefs.Save, so they reach disk only when a later
	/// call flushes.
	/// </summary>
	public void SaveDataInput()
	{
		PlayerPrefs.SetInt( EPREF_NAME.InputSystem.ToString(), (int)m_InputSystem );

		PlayerPrefs.SetInt( EPREF_NAME.EnableInputButton.ToString(), m_EnableTargetButton==true ? 1 : 0 );
		PlayerPrefs.SetInt( EPREF_NAME.EnableMapTouchMove.ToString(), EnableMapTouchMove==true ? 1 : 0 );
	}

	/// <summary>
	/// With ACCOUNT_NONE it stores an empty string, which LoadData reads back as not linked.
	/// Otherwise it stores the MD5 of "{Type} {Idx}" as 32 lowercase hex characters, two per digest
	/// byte. A null Idx formats as empty, giving the type name followed by a space.
	/// </summary>
	public void SaveSocialLink( EACCOUNT_TYPE Type, string Idx)
	{
		if (Type == EACCOUNT_TYPE.ACCOUNT_NONE)
		{
			PlayerPrefs.SetString( EPREF_NAME.SocialLink.ToString(), string.Empty );
			PlayerPrefs.Save();	
			SocialLink = false;
			return;
		}

		SocialLink = true;
		StringBuilder sb = new StringBuilder();

		using (MD5 md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(string.Format("{0} {1}", Type.ToString (), Idx)));

			for (int i = 0; i < hash.Length; i++)
			{
				sb.Append(hash[i].ToString("x2"));
			}
		}
		PlayerPrefs.SetString( EPREF_NAME.SocialLink.ToString(), sb.ToString ());
		PlayerPrefs.Save();	
	}

	/// <summary>
	/// Rebuilds the same hash as SaveSocialLink and returns false only when it equals the stored
	/// string. A missing key (null) or the empty string left by an unlink never equals a digest, so
	/// those cases return true.
	/// </summary>
	public bool IsSocialLinkChange( EACCOUNT_TYPE Type, string Idx)
	{
		StringBuilder sb = new StringBuilder();

		using (MD5 md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(string.Format("{0} {1}", Type.ToString (), Idx)));

			for (int i = 0; i < hash.Length; i++)
			{
				sb.Append(hash[i].ToString("x2"));
			}
		}

		string LoginedString = PlayerPrefs.GetString( EPREF_NAME.SocialLink.ToString(), null);
		if( string.Equals( LoginedString, sb.ToString () ) )	 
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Also writes NightPush, so set NightPush before calling this when both should persist.
	/// </summary>
	public void SaveDataUseGCM( bool Use, bool Save = true )
	{
		m_UseGCM = Use;
		PlayerPrefs.SetInt( EPREF_NAME.UseGCM.ToString(), m_UseGCM==true ? 1 : 0 );

		PlayerPrefs.SetInt( EPREF_NAME.NightPush.ToString(),  NightPush );
		if (Save)
		{
			PlayerPrefs.Save();	
		}		
	}

	public void SaveDataUseGCMRegID( string RegID, bool Save = true )
	{		
		m_GCMRegID = RegID;
		PlayerPrefs.SetString( EPREF_NAME.GCMRegId.ToString(), m_GCMRegID );
		if (Save)
		{
			PlayerPrefs.Save();	
		}
	}

	/// <summary>
	/// Returns true only when a non-empty ID differs from the one last loaded or saved. A null or
	/// empty current ID is reported as no change.
	/// </summary>
	public bool IsChangeGCMData( string CurGCMRegID )
	{
		if (string.IsNullOrEmpty(CurGCMRegID))
		{
			return false;	
		}

		if (m_GCMRegID == CurGCMRegID)
		{
			return false;
		}

		return true;
	}



	/// <summary>
	/// Writes without flushing; a later PlayerPrefs.Save makes it durable.
	/// </summary>
	public void SaveViewTimeNetwork()
	{
		PlayerPrefs.SetInt( EPREF_NAME.ViewTimeNetwork.ToString(), ViewTimeNetwork==true ? 1 : 0 );
	}

	/// <summary>
	/// Writes without flushing; SaveData also writes this key and does flush.
	/// </summary>
	public void SaveAutoQuality()
	{
		PlayerPrefs.SetInt( EPREF_NAME.AutoQuality.ToString(), autoQuality==true ? 1 : 0 );
	}

	/// <summary>
	/// Calls SaveBackupGameOption on Global.GameMgr first, then writes the audio, effect,
	/// post-processing, terrain, frame-rate, auto-quality, user-count and quality values and
	/// flushes. Input, camera, notification, language, resolution and network-time values have
	/// their own save methods and are not written here.
	/// </summary>
	public void SaveData()
	{			
		Global.GameMgr.SaveBackupGameOption( );
		
		PlayerPrefs.SetFloat( EPREF_NAME.ScreenUserCNTPercent.ToString(), ScreenUserCNTPercent );

		PlayerPrefs.SetFloat( EPREF_NAME.BGMVolume.ToString(), BGMVolume );
		PlayerPrefs.SetInt( EPREF_NAME.BGM.ToString(), BGM==true ? 1 : 0 );

		PlayerPrefs.SetFloat( EPREF_NAME.SEVolume.ToString(), SEVolume );

		PlayerPrefs.SetInt( EPREF_NAME.SE.ToString(),  SE==true ? 1 : 0 );
		PlayerPrefs.SetInt( EPREF_NAME.SEOtherUser.ToString(), SEOtherUser==true ? 1 : 0 );

		PlayerPrefs.SetInt( EPREF_NAME.UserSetting.ToString(), UserSetting==true ? 1 : 0);
		PlayerPrefs.SetInt( EPREF_NAME.Effect.ToString(), Effect==true ? 1 : 0 );
		PlayerPrefs.SetInt( EPREF_NAME.EffectOtherUser.ToString(), EffectOtherUser==true ? 1 : 0);
		PlayerPrefs.SetInt( EPREF_NAME.EffectMonster.ToString(), EffectMonster==true ? 1 : 0);
		PlayerPrefs.SetInt( EPREF_NAME.EffectDamage.ToString(), EffectDamage==true ? 1 : 0);

		PlayerPrefs.SetInt( EPREF_NAME.PP_Bloom.ToString(), PP_Bloom==true ? 1 : 0 );
		PlayerPrefs.SetInt( EPREF_NAME.PP_Color.ToString(), PP_Color==true ? 1 : 0 );
		PlayerPrefs.SetInt( EPREF_NAME.PP_Vignette.ToString(), PP_Vignette==true ? 1 : 0 );

		PlayerPrefs.SetInt( EPREF_NAME.TerrainViewLevel.ToString(), _TerrainViewLevel );

		PlayerPrefs.SetInt( EPREF_NAME.FrameRate.ToString(), FrameRateIdx);

		PlayerPrefs.SetInt( EPREF_NAME.AutoQuality.ToString(), autoQuality==true ? 1 : 0 );

		PlayerPrefs.SetFloat( EPREF_NAME.ScreenUserCNTPercent.ToString(), ScreenUserCNTPercent );
		PlayerPrefs.SetFloat( EPREF_NAME.GraphicQualityPercent.ToString(), GraphicQualityPercent );


		PlayerPrefs.Save();	
	}
	
	public void SaveLanguage()
	{	
		PlayerPrefs.SetInt( EPREF_NAME.Language.ToString(), Language);		
		PlayerPrefs.Save();	
	}

	/// <summary>
	/// Forwards only disabled options to the sound system: a false BGM stops and clears the music
	/// and sets IsBGM to false, and a false SE sets IsSE to false. True values leave IsBGM and IsSE
	/// as they are, while both volumes are always copied.
	/// </summary>
	public void CheckSystem()
	{
		if( BGM == false )
		{
			IGlobal.SoundAction.StopBGM();
			IGlobal.SoundAction.ClearBGM();
			IGlobal.SoundAction.IsBGM = BGM;
		}
		if( SE == false )
		{
			IGlobal.SoundAction.IsSE = SE;
		}

		IGlobal.SoundAction.BGMVolume = BGMVolume;
		IGlobal.SoundAction.SEVolume = SEVolume;
		
	}

	/// <summary>
	/// Builds five camera presets; CameraOptions stays null until this runs. NextCameraView and
	/// LoadData keep CameraViewIndex in 0..3, so entry 4 is reached only by indexing it directly.
	/// </summary>
	public void CameraDefault()
	{			
		CameraOptions = new SCameraOption[5];

		CameraOptions[1].Near = 9;
		CameraOptions[1].Far = 52;
		CameraOptions[1].FollowDist = 18.2f;
		CameraOptions[1].FollowHeight = 16.8f;
		CameraOptions[1].FollowRot = 41;
		CameraOptions[1].FOV = 30;

		CameraOptions[0].Near = 12;
		CameraOptions[0].Far = 60;
		CameraOptions[0].FollowDist = 24;
		CameraOptions[0].FollowHeight = 22;
		CameraOptions[0].FollowRot = 41;
		CameraOptions[0].FOV = 30;

		CameraOptions[2].Near = 5;
		CameraOptions[2].Far = 100;
		CameraOptions[2].FollowDist = 18;
		CameraOptions[2].FollowHeight = 9;
		CameraOptions[2].FollowRot = 23;
		CameraOptions[2].FOV = 29;

		CameraOptions[3].Near = 5;
		CameraOptions[3].Far = 120;
		CameraOptions[3].FollowDist = 28;
		CameraOptions[3].FollowHeight = 12;
		CameraOptions[3].FollowRot = 21;
		CameraOptions[3].FOV = 29;


		CameraOptions[4].Near = 0.1f;
		CameraOptions[4].Far = 100;
		CameraOptions[4].FollowDist = 10;
		CameraOptions[4].FollowHeight = 3.4f;
		CameraOptions[4].FollowRot = 10;
		CameraOptions[4].FOV = 29;
		
	}

	/// <summary>
	/// Cycles 0 to 1 to 2 to 3 and back to 0, storing the new index without flushing.
	/// </summary>
	public int NextCameraView()
	{
		CameraViewIndex++;
		if( CameraViewIndex >= 4 )
		{
			CameraViewIndex = 0;
		}

		PlayerPrefs.SetInt( EPREF_NAME.CameraViewIndex.ToString(), CameraViewIndex );

		return CameraViewIndex;						
	}

	public void SetUserSetting( bool enable )
	{
		UserSetting = enable;
	}
	/// <summary>
	/// Applies a fixed preset for the current GraphicQualityNumber unless UserSetting is true;
	/// levels outside 0..3 change nothing and nothing is persisted. Each branch goes through the
	/// TerrainViewLevel setter, so the terrain updates too. For example, level 2 on a High-memory
	/// device turns post effects on, selects terrain level 1 and 50 fps, and sets the fraction to
	/// 0.8 (40 users).
	/// </summary>
	public void SetAutoGraphicQuality()
	{
		if (UserSetting) 
		{
			return;
		}

		switch( GraphicQualityNumber )
		{
			case 0:
				Effect = true;
				EffectOtherUser = false;
				EffectMonster = true;
				EffectDamage = true;
				PostEffect = false;
				PP_Bloom = false;
				PP_Color = false;
				PP_Vignette = false;
				TerrainViewLevel = 0;
				FrameRateIdx = 1;
				CalcFrameRate();
				ScreenUserCNTPercent = 0.2f;						
				CalcScreenUserCNT();
				break;
			case 1:				
				Effect = true;
				EffectOtherUser = true;
				EffectMonster = true;
				EffectDamage = true;
				PostEffect = false;
				PP_Bloom = false;
				PP_Color = false;
				PP_Vignette = false;
				TerrainViewLevel = 1;
				FrameRateIdx = 2;
				CalcFrameRate();

				// Low memory, and any level not listed, stays at 0.2 (10 users) in every quality
				// branch.
				switch( DevieMemoryLevel )
				{
					case EDEVICE_MEMORY_LEVEL.Middle:
						ScreenUserCNTPercent = 0.3f;
						break;
					case EDEVICE_MEMORY_LEVEL.High:
						ScreenUserCNTPercent = 0.5f;
						break;
					default:					
						ScreenUserCNTPercent = 0.2f;
						break;
				}
				CalcScreenUserCNT();
				break;
			case 2:				
				Effect = true;
				EffectOtherUser = true;
				EffectMonster = true;
				EffectDamage = true;
				PostEffect = true;
				PP_Bloom = true;
				PP_Color = true;
				PP_Vignette = true;
				TerrainViewLevel = 1;
				FrameRateIdx = 3;
				CalcFrameRate();

				switch( DevieMemoryLevel )
				{
					case EDEVICE_MEMORY_LEVEL.Middle:
						ScreenUserCNTPercent = 0.5f;
						break;
					case EDEVICE_MEMORY_LEVEL.High:
						ScreenUserCNTPercent = 0.8f;
						break;
					default:					
						ScreenUserCNTPercent = 0.2f;
						break;
				}
				CalcScreenUserCNT();
				break;
			case 3:				
				Effect = true;
				EffectOtherUser = true;
				EffectMonster = true;
				EffectDamage = true;
				PostEffect = true;
				PP_Bloom = true;
				PP_Color = true;
				PP_Vignette = true;
				TerrainViewLevel = 2;
				FrameRateIdx = 4;
				CalcFrameRate();

				switch( DevieMemoryLevel )
				{
					case EDEVICE_MEMORY_LEVEL.Middle:
						ScreenUserCNTPercent = 0.8f;
						break;
					case EDEVICE_MEMORY_LEVEL.High:
						ScreenUserCNTPercent = 1.0f;
						break;
					default:					
						ScreenUserCNTPercent = 0.2f;
						break;
				}
				CalcScreenUserCNT();
				break;
		}
	}
	
	/// <summary>
	/// Adds 3 points for each of six enabled flags plus TerrainViewLevel + 1. The result runs from
	/// 1 (all off, level 0) to 21 (all on, level 2).
	/// </summary>
	int GetQualityPoint()
	{	
		int Point = 0;
		Point += (SEOtherUser)?3:0;
		Point += (EffectOtherUser)?3:0;
		Point += (EffectMonster)?3:0;
		Point += (Effect)?3:0;
		Point += (EffectDamage )?3:0;
		Point += TerrainViewLevel +1;
		Point += (PostEffect )?3:0;

		return Point;
	}
	
	


	/// <summary>
	/// Minimum visible users per memory level, equal to 50 times the SetDefault fractions 0.2, 0.3
	/// and 0.5. Any other level gives 0.
	/// </summary>
	public int DeviceScreenUserCNTMin
	{	
		get
		{
			switch( DevieMemoryLevel )
			{
				case EDEVICE_MEMORY_LEVEL.Low:
					return Mathf.RoundToInt( 10.0f);
				case EDEVICE_MEMORY_LEVEL.Middle:
					return Mathf.RoundToInt( 15);
				case EDEVICE_MEMORY_LEVEL.High:
					return Mathf.RoundToInt( 25 );			
				default:				
					break;
			}
			return 0;
		}
	}

	
	/// <summary>
	/// Lowers the fraction by 0.1 per call with a floor of 0.1 (5 users) and returns true once at
	/// the floor. For example, 0.15 drops to 0.05, is raised to 0.1 and returns true.
	/// </summary>
	public bool PriorityScreenUserCNTDown()
	{
		const float changeValue = 0.1f;

		ScreenUserCNTPercent-= changeValue;
		if( ScreenUserCNTPercent <= changeValue )
		{
			ScreenUserCNTPercent = changeValue;
		}
		CalcScreenUserCNT();

		if( ScreenUserCNTPercent == changeValue)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Raises the fraction by 0.1 per call, capped at the backup option held by Global.GameMgr, and
	/// returns true only when the cap is applied. With a cap of 0.5, 0.45 becomes 0.55, is cut to
	/// 0.5 and returns true. Landing exactly on the cap returns false, and the next call then
	/// returns true.
	/// </summary>
	public bool PriorityScreenUserCNTUp()
	{		
		const float changeValue = 0.1f;


		ScreenUserCNTPercent+= changeValue;
		if( ScreenUserCNTPercent > Global.GameMgr.m_BackupOption.ScreenUserCNTPercent )
		{
			ScreenUserCNTPercent = Global.GameMgr.m_BackupOption.ScreenUserCNTPercent;
			CalcScreenUserCNT();
			return true;
		}
		CalcScreenUserCNT();
		return false;
	}

	/// <summary>
	/// Needs a chosen ResolutionIdx. It stores the index, looks up that entry in the Android table
	/// built from the DEF size, and stores and applies it in fullscreen. When the table is null,
	/// only the index is written, and the flush happens only when Save is true.
	/// </summary>
	public void SaveResolution( bool Save = false)
	{		
		if( ResolutionIdx == -1 )
		{
			Debug.Log( "Error ResolutionIdx==-1" );
			return;						
		}
		PlayerPrefs.SetInt( EPREF_NAME.ResolutionIdx.ToString(), ResolutionIdx);		

			List<ScreenSize> sizeList = GetScreenSizeFromAndroid();
			if( sizeList != null )
			{
				ResolutionWidth = sizeList[ResolutionIdx].w;
				ResolutionHeight = sizeList[ResolutionIdx].h;
				PlayerPrefs.SetInt( EPREF_NAME.ResolutionWidth.ToString(), ResolutionWidth);
				PlayerPrefs.SetInt( EPREF_NAME.ResolutionHeight.ToString(), ResolutionHeight);

				Screen.SetResolution (ResolutionWidth, ResolutionHeight, true);
			}
		
		if (Save)
		{
			PlayerPrefs.Save();	
		}
	}

		
	public int ResolutionIdx
	{
		get;
		set;
	}

	public int ResolutionWidthDEF
	{
		get;
		set;
	}

	public int ResolutionHeightDEF
	{
		get;
		set;
	}

	public int ResolutionWidth
	{
		get;
		set;
	}

	public int ResolutionHeight
	{
		get;
		set;
	}

	public  int Version
	{
		get;
		set;
	}
	
	/// <summary>
	/// CheckVersion compares the stored Version against this value.
	/// </summary>
	const int CurVersion = 2;

		
	/// <summary>
	/// With no stored size, takes the current resolution as the device's native size and lets
	/// CalcAspectScreenSize step it down. The result is persisted and applied only when a table
	/// entry matched; otherwise the DEF values return to 0 and the screen is left alone. With a
	/// stored size, that size is simply re-applied in fullscreen.
	/// </summary>
	public void CalcResolution()
	{
		if( ResolutionWidth == 0 || ResolutionHeight == 0 )
		{
			Resolution res = Screen.currentResolution;
			
			ResolutionWidthDEF = res.width;
			ResolutionHeightDEF = res.height;

			Debug.Log( string.Format("cur Resoulution: {0} X {1} ScreenSize:{2} X {3}", res.width, res.height, Screen.width, Screen.height ));
			// CalcAspectScreenSize reads ResolutionWidthDEF and ResolutionHeightDEF, so they must
			// be set just above.
			CalcAspectScreenSize( ref res ); 
			if( ResolutionIdx == -1 )
			{
				ResolutionWidthDEF = ResolutionHeightDEF = 0;
			}
			else
			{
				ResolutionWidth = res.width;
				ResolutionHeight = res.height;
				PlayerPrefs.SetInt( EPREF_NAME.ResolutionWidthDEF.ToString(), ResolutionWidthDEF);
				PlayerPrefs.SetInt( EPREF_NAME.ResolutionHeightDEF.ToString(), ResolutionHeightDEF);			
				PlayerPrefs.SetInt( EPREF_NAME.ResolutionWidth.ToString(), ResolutionWidth);
				PlayerPrefs.SetInt( EPREF_NAME.ResolutionHeight.ToString(), ResolutionHeight);
				PlayerPrefs.SetInt( EPREF_NAME.ResolutionIdx.ToString(), ResolutionIdx);
				PlayerPrefs.Save();

				Screen.SetResolution (res.width, res.height, true);	

			}
			
		}
		else
		{
			Screen.SetResolution (ResolutionWidth, ResolutionHeight, true);	
		}			
	}

	/// <summary>
	/// Width and height pair used for the resolution tables.
	/// </summary>
	public struct ScreenSize
	{
		public int w;
		public int h;

		public  ScreenSize( int width, int height )
		{
			w = width;
			h = height;
		}
		
	}

	/// <summary>
	/// Returns the sizes for the device's aspect ratio, largest first, keeping only those whose
	/// table threshold the DEF width meets. The ratio is rounded to two decimals: 1920×1080 gives
	/// 1.78, so the list is 1920×1080, 1280×720, 960×540 and 854×480. Returns null when the DEF
	/// size is unset, the ratio is not listed, or no size qualifies.
	/// </summary>
	public List< ScreenSize > GetScreenSizeFromAndroid()
	{
		if( ResolutionWidthDEF == 0 || ResolutionHeightDEF == 0 )
		{
			Debug.LogError( "set Android ResolutionWidthDEF or ResolutionHeightDEF" );
			return null;
		}

		float s = (float)System.Math.Round ( ResolutionWidthDEF/(float)ResolutionHeightDEF, 2 ); 

		List< ScreenSize > sizeList = null;

		// s=2.056706 2960 
		if( s == 2.06f )
		{
			sizeList = new List< ScreenSize >();

			if( ResolutionWidthDEF >= 2960 )
			{
				sizeList.Add( new ScreenSize( 2960, 1440 ) );				
			}
			if( ResolutionWidthDEF >= 2220 )
			{
				sizeList.Add( new ScreenSize( 2220, 1080 ) );				
			}
			if( ResolutionWidthDEF >= 1480 )
			{
				sizeList.Add( new ScreenSize( 1480, 720 ) );				
			}		
			
		}

		// 18:9
		else if( s == 2f )
		{
			sizeList = new List< ScreenSize >();			
			if( ResolutionWidthDEF >= 2880 )
			{
				sizeList.Add( new ScreenSize( 2880, 1440 ) );				
			}
			if( ResolutionWidthDEF >= 1920 )
			{
				sizeList.Add( new ScreenSize( 2160, 1080 ) );				
			}
			if( ResolutionWidthDEF >= 1440 )
			{
				sizeList.Add( new ScreenSize( 1440, 720 ) );				
			}
		}// 16:9
		else if( s == 1.78f	) 
		{
			sizeList = new List< ScreenSize >();			
			if( ResolutionWidthDEF >= 3840 )
			{
				sizeList.Add( new ScreenSize( 3840, 2160 ) );				
			}
			if( ResolutionWidthDEF >= 2560 )
			{
				sizeList.Add( new ScreenSize( 2560, 1440 ) );				
			}
			if( ResolutionWidthDEF >= 1920 )
			{
				sizeList.Add( new ScreenSize( 1920, 1080 ) );				
			}
			if( ResolutionWidthDEF >= 1280 )
			{
				sizeList.Add( new ScreenSize( 1280, 720 ) );				
			}
			if( ResolutionWidthDEF >= 960 )
			{
				sizeList.Add( new ScreenSize( 960, 540 ) );				
			}
			if( ResolutionWidthDEF >= 854 )
			{
				sizeList.Add( new ScreenSize( 854, 480 ) );				
			}
		}
		// 16:10
		else if( s == 1.6f )
		{
			sizeList = new List< ScreenSize >();			
			if( ResolutionWidthDEF >= 2560 )
			{
				sizeList.Add( new ScreenSize( 2560, 1600 ) );				
			}
			if( ResolutionWidthDEF >= 1920 )
			{
				sizeList.Add( new ScreenSize( 1920, 1200 ) );				
			}
			if( ResolutionWidthDEF >= 1680 )
			{
				sizeList.Add( new ScreenSize( 1680, 1050 ) );				
			}
			if( ResolutionWidthDEF >= 1400 )
			{
				sizeList.Add( new ScreenSize( 1400, 900 ) );				
			}
			if( ResolutionWidthDEF >= 1280 )
			{
				sizeList.Add( new ScreenSize( 1280, 800 ) );				
			}
		}// 3:2
		else if( s == 1.5f	) 
		{
			sizeList = new List< ScreenSize >();			
			if( ResolutionWidthDEF >= 1440 )
			{
				sizeList.Add( new ScreenSize( 1440, 960 ) );				
			}
			if( ResolutionWidthDEF >= 1280 )
			{
				sizeList.Add( new ScreenSize( 1280, 854 ) );				
			}
			if( ResolutionWidthDEF >= 1152 )
			{
				sizeList.Add( new ScreenSize( 1152, 768 ) );				
			}
		}// 4:3
		else if( s == 1.33f )
		{
			sizeList = new List< ScreenSize >();			
			if( ResolutionWidthDEF >= 2048 )
			{
				sizeList.Add( new ScreenSize( 2048, 1536 ) );				
			}
			if( ResolutionWidthDEF >= 1600 )
			{
				sizeList.Add( new ScreenSize( 1600, 1200 ) );				
			}
			if( ResolutionWidthDEF >= 1536 )
			{
				sizeList.Add( new ScreenSize( 1536, 1152 ) );				
			}
			if( ResolutionWidthDEF >= 1400 )
			{
				sizeList.Add( new ScreenSize( 1400, 1050 ) );				
			}
			if( ResolutionWidthDEF >= 1280 )
			{
				sizeList.Add( new ScreenSize( 1280, 960 ) );				
			}
			if( ResolutionWidthDEF >= 1024 )
			{
				sizeList.Add( new ScreenSize( 1024, 768 ) );				
			}
			if( ResolutionWidthDEF >= 800 )
			{
				sizeList.Add( new ScreenSize( 800, 600 ) );				
			}
		}// 5:4
		else if( s == 1.25f	) 
		{
			sizeList = new List< ScreenSize >();			
			if( ResolutionWidthDEF >= 2560 )
			{
				sizeList.Add( new ScreenSize( 2560, 2048 ) );				
			}
			if( ResolutionWidthDEF >= 1280 )
			{
				sizeList.Add( new ScreenSize( 1280, 1024 ) );				
			}
		}
		//5:3
		else if( s == 1.67f	) 
		{
			sizeList = new List< ScreenSize >();			
			if( ResolutionWidthDEF >= 2560 )
			{
				sizeList.Add( new ScreenSize( 2560, 1536 ) );				
			}
			if( ResolutionWidthDEF >= 1920 )
			{
				sizeList.Add( new ScreenSize( 1920, 1152 ) );				
			}			
			if( ResolutionWidthDEF >= 1280 )
			{
				sizeList.Add( new ScreenSize( 1280, 768 ) );				
			}
			if( ResolutionWidthDEF >= 800 )
			{
				sizeList.Add( new ScreenSize( 800, 480 ) );				
			}
		}
		else
		{
			return null;
		}

		if( sizeList.Count == 0 )
		{
			sizeList = null;
		}
		
		return sizeList;
	}

	/// <summary>
	/// Same scheme with iOS tables. The 16:9 case accepts both 1.78 and 1.77, and an unset DEF size
	/// logs a warning rather than an error.
	/// </summary>
	public List< ScreenSize > GetScreenSizeFromIOS()
	{
		if( ResolutionWidthDEF == 0 || ResolutionHeightDEF == 0 )
		{
			Debug.LogWarning( "set IOS ResolutionWidthDEF or ResolutionHeightDEF" );
			return null;
		}
		float s = (float)System.Math.Round ( ResolutionWidthDEF/(float)ResolutionHeightDEF, 2 ); 

		List< ScreenSize > sizeList = null;

		// 16:9
		if( s == 1.78f || s == 1.77f ) 
		{
			sizeList = new List< ScreenSize >();			
			if( ResolutionWidthDEF >= 3840 )
			{
				sizeList.Add( new ScreenSize( 3840, 2160 ) );				
			}
			if( ResolutionWidthDEF >= 2560 )
			{
				sizeList.Add( new ScreenSize( 2560, 1440 ) );				
			}
			if( ResolutionWidthDEF >= 2208 )
			{
				sizeList.Add( new ScreenSize( 2208, 1242 ) );				
			}
			if( ResolutionWidthDEF >= 1920 )
			{
				sizeList.Add( new ScreenSize( 1920, 1080 ) );				
			}
			if( ResolutionWidthDEF >= 1334 )
			{
				sizeList.Add( new ScreenSize( 1334, 750 ) );				
			}
			if( ResolutionWidthDEF >= 1136 )
			{
				sizeList.Add( new ScreenSize( 1136, 640 ) );				
			}
			if( ResolutionWidthDEF >= 960 )
			{
				sizeList.Add( new ScreenSize( 960, 540 ) );				
			}
			if( ResolutionWidthDEF >= 854 )
			{
				sizeList.Add( new ScreenSize( 854, 480 ) );				
			}
		}// 3:2
		else if( s == 1.5f	) 
		{
			sizeList = new List< ScreenSize >();			
			if( ResolutionWidthDEF >= 960 )
			{
				sizeList.Add( new ScreenSize( 960, 640 ) );				
			}
			if( ResolutionWidthDEF >= 480 )
			{
				sizeList.Add( new ScreenSize( 480, 320 ) );				
			}
		}// 4:3
		else if( s == 1.33f )
		{
			sizeList = new List< ScreenSize >();			
			if( ResolutionWidthDEF >= 2732 )
			{
				sizeList.Add( new ScreenSize( 2732, 2048 ) );				
			}
			if( ResolutionWidthDEF >= 2048 )
			{
				sizeList.Add( new ScreenSize( 2048, 1536 ) );				
			}
			if( ResolutionWidthDEF >= 1600 )
			{
				sizeList.Add( new ScreenSize( 1600, 1200 ) );				
			}
			if( ResolutionWidthDEF >= 1400 )
			{
				sizeList.Add( new ScreenSize( 1400, 1050 ) );				
			}
			if( ResolutionWidthDEF >= 1280 )
			{
				sizeList.Add( new ScreenSize( 1280, 960 ) );				
			}
			if( ResolutionWidthDEF >= 1024 )
			{
				sizeList.Add( new ScreenSize( 1024, 768 ) );				
			}
		}
		else
		{
			return null;
		}

		if( sizeList.Count == 0 )
		{
			sizeList = null;
		}

		return sizeList;
	}

	/// <summary>
	/// Finds the exact match for size in the Android table and steps to the next smaller entry,
	/// writing it back into size and its index into ResolutionIdx. Without a table or an exact
	/// match, ResolutionIdx stays -1 and size is unchanged. For example, 1920×1080 matches index 0
	/// and steps to 1280×720, while 1280×720 stays put because the next entry, 960×540, is below
	/// 1280×720 in both dimensions.
	/// </summary>
	public void CalcAspectScreenSize( ref Resolution size )
	{
		ResolutionIdx = -1;

		List< ScreenSize > sizeList = GetScreenSizeFromAndroid();

		if( sizeList == null )
		{
			Debug.Log( "Not Support" );
			return;
		}

		for( int i = 0; i < sizeList.Count; i++ )
		{
			if (sizeList[i].w == size.width)
			{
				if (sizeList[i].h == size.height)
				{
					ResolutionIdx = i;
					break;
				}
				
			}
		}

		if( ResolutionIdx != -1 )		
		{
			// The last entry has no smaller neighbour, so an exact match there is kept.
			if( ResolutionIdx != sizeList.Count-1 )
			{
				int next = ResolutionIdx+1;
				if(sizeList[next].w<1280)
				{
					if(sizeList[next].h<720)
					{
						next--;
					}
				}

				ResolutionIdx = next;
			}
		}

		if( ResolutionIdx == -1 )
		{
			Debug.Log( "resolution search not found" );
			return;
		}


		// When the chosen entry is not smaller in either dimension, which happens after stepping
		// back to the exact match, the index is searched again and set to that exact match.
		if( sizeList[ResolutionIdx].w >= size.width || sizeList[ResolutionIdx].h >= size.height )
		{
			for( int i = 0; i < sizeList.Count; i++ )
			{
				if (sizeList[i].w == size.width)
				{
					if (sizeList[i].h == size.height)
					{
						ResolutionIdx = i;
						break;
					}

				}
			}
		}

		
		size.width = sizeList[ResolutionIdx].w;
		size.height = sizeList[ResolutionIdx].h;
		Debug.Log( string.Format( "Set Resolution:{0} x {1}", size.width, size.height ));

	}


	/// <summary>
	/// Colour-correction path the device can use. NotSupport is the zero value and holds until
	/// CheckShaderSupport runs.
	/// </summary>
	enum ESUPPORT_SHADER_COLOR_TYPE
	{
		NotSupport,
		ColorGrading,
		ColorSuite,
	}

	ESUPPORT_SHADER_COLOR_TYPE m_eSupportShaderColorType;

	/// <summary>
	/// Always false before CheckShaderSupport has run.
	/// </summary>
	public bool IsSupportColorGrading
	{
		get
		{								
			if( m_eSupportShaderColorType == ESUPPORT_SHADER_COLOR_TYPE.ColorGrading )
			{
				return true;
			}

			return false;
		}		
	}

	/// <summary>
	/// OpenGLES3 or Vulkan with half-float ARGB render textures selects ColorGrading. Other
	/// graphics APIs, or the missing format, select ColorSuite.
	/// </summary>
	public void CheckShaderSupport()
	{
		switch( SystemInfo.graphicsDeviceType )
		{
			case UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3:
			case UnityEngine.Rendering.GraphicsDeviceType.Vulkan:

					if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf))
					{
						m_eSupportShaderColorType = ESUPPORT_SHADER_COLOR_TYPE.ColorGrading;						
					}
					else
					{
						m_eSupportShaderColorType = ESUPPORT_SHADER_COLOR_TYPE.ColorSuite;						
					}
			break;

			default:
			m_eSupportShaderColorType = ESUPPORT_SHADER_COLOR_TYPE.ColorSuite;
			break;		

		}
	}
}
