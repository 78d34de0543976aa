/*
 * Decodes chat and system-notice packets and hands the results to the chat and notice managers.
 * Each handler wraps the buffer in a reader and reads the fixed header struct first. It then reads
 * any trailing data, either a Unicode message of MsgLen or GuildNum guild-name records, because
 * the reader's position advances with each read. Every handler returns true, including on errors
 * and skipped messages.
 */
using System;

using NetWork.Tcp;
using UnityEngine;
using PacketDataDef;
using PacketDef;

public class CRecvParser_Chat
{
	public CRecvParser_Chat()
    {

    }


	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void	DisplayPacket(string MethodName, string Value)
	{
	}

	//설명 :	응답 : 채팅메세지 응답	
	//규칙 :	일반채팅,귓속말,거래요청,문파초대 패킷이																					
	public bool AnsChattingMsg(CBuffer PacketBuff)
	{
		CPacketReader	Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHATTINGMSG	ansDataChattingMsg = Reader.Read<ANS_CHATTINGMSG>();		

		// A negative return code only shows the matching error text as a popup, and the handler
		// returns before reading any message text.
		if( ansDataChattingMsg.Header.Rtn < 0 )	
		{	
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansDataChattingMsg.Header.Rtn));
			return true;
		}
		
		// Text is read only when MsgLen is positive. A blocked sender's message is dropped unless
		// its type is MSG.
		if(  ansDataChattingMsg.MsgLen > 0 )
		{
			// 차단된 유저는 메시지 표시 하지 않음
			if(Global.FriendMgr.IsBlockUser(ansDataChattingMsg.CharacterInfo.Idx) && ansDataChattingMsg.Type != (short)ECHAT_TYPE.MSG)
			{
				return true;
			}				

			// 메시지 받기
			string strMessage = Reader.ReadUnicode( ansDataChattingMsg.MsgLen ); 

			// UI 채팅창에 출력
			Global.ChatMgr.AnsChattingMsg( ansDataChattingMsg.CharacterInfo, strMessage, (ECHAT_TYPE)ansDataChattingMsg.Type );
		}
		
		return true;
	}

	public	bool	SynSystemNotice( CBuffer PacketBuff )
	{
		CPacketReader								Reader						= new CPacketReader( PacketBuff.Buff , PacketBuff.BuffSize );

		SYN_SYSTEMNOTICE			SynData				= Reader.Read< SYN_SYSTEMNOTICE >();			

		Global.ChatMgr.SynSystemNotice(SynData);
		
		return true;
	}

	public bool SynSystemNoticeEx(CBuffer PacketBuff)
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff , PacketBuff.BuffSize);

		SYN_SYSTEMNOTICEEX SynData = Reader.Read< SYN_SYSTEMNOTICEEX >();

		Global.ChatMgr.SynSystemNoticeEX(SynData);

		return true;
	}

	public bool SynSystemGuildNotice(CBuffer PacketBuff)
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff , PacketBuff.BuffSize);

		SYN_SYSTEMGUILDNOTICE SynData = Reader.Read<SYN_SYSTEMGUILDNOTICE>();
		// Guild-name records follow the header. When GuildNum is zero or less, nothing more is
		// read and no guild notice reaches the chat manager.
		if(SynData.GuildNum > 0)
		{
			GUILDNAME_INFO[] GuildInfo = new GUILDNAME_INFO[(int)SynData.GuildNum];
			for (int i = 0 ; i < SynData.GuildNum; ++i)
			{
				GuildInfo[i] = Reader.Read< GUILDNAME_INFO >();
			}
			
			Global.ChatMgr.SynSystemGuildNotice(SynData, GuildInfo);
		}
		
		return true;
	}

	public bool SynSystemNoticeMsg( CBuffer PacketBuff )
	{

		CPacketReader Reader = new CPacketReader( PacketBuff.Buff , PacketBuff.BuffSize );

		SYN_SYSTEMNOTICEMSG SynData = Reader.Read< SYN_SYSTEMNOTICEMSG >();			

		// SYN 메시지의 경우 MsgLen 이 0보다 클수 있음 ( 예: GMTool 에서 친 공지 )
		if( SynData.MsgLen > 0 )
		{
			// 메시지 받기
			string strMessage = Reader.ReadUnicode( SynData.MsgLen ); 

			// 세팅한 시스템 Notice 메시지를 채팅창 맨 위줄에 출력
			Global.ChatMgr.AnsChattingMsg( null, strMessage , ECHAT_TYPE.INFO );

			// The same text goes to chat with no character info and INFO type, then to the
			// headline.
			Global.NoticeMgr.AddMsgHeadLine( strMessage );
		}
		
		return true;
	}



}
