// The stand-in game server, the mailbox: the letters in the state listed a page at a time, read, their
// items taken (points onto the character's points, items into its bag, each told to the client) and deleted.
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Server
    {
        // EERROR_CODE's members as they cross the wire (see Rtn).
        private const short INVALID_POST = -3000;
        private const short NOTFOUND_POSTITEM = -3001;

        /// <summary>Letters in one ANS_POSTLIST.</summary>
        private const int PostPage = 10;

        private Post FindPost(Character c, long Idx)
        {
            return c == null ? null : m_State.PostsOf(c).Find(p => p.Idx == Idx);
        }

        /// <summary>REQ_POSTCOUNT → ANS_POSTCOUNT: whether an unread letter waits.</summary>
        private void PostCount(Link Link)
        {
            ANS_POSTCOUNT ans = new ANS_POSTCOUNT();
            ans.Header = Head(CMD.ANS_POSTCOUNT, Link.Hero == null ? Rtn.NOTFOUND_CHARACTERINFO : Rtn.SUCCESS);
            ans.bNewPost = (byte)(Link.Hero != null && m_State.PostsOf(Link.Hero).Exists(p => !p.Read) ? 1 : 0);
            Answer(Link, ans, "new " + ans.bNewPost);
        }

        /// <summary>REQ_POSTLIST → ANS_POSTLIST: a page of letters, from the top (PostIdx 0) or after the letter named.</summary>
        private void PostList(Link Link, REQ_POSTLIST Req)
        {
            List<Post> posts = Link.Hero == null ? new List<Post>() : m_State.PostsOf(Link.Hero);
            int from = Req.PostIdx == 0 ? 0 : posts.FindIndex(p => p.Idx == Req.PostIdx) + 1;
            List<Post> page = from <= 0 && Req.PostIdx != 0 ? new List<Post>() : posts.GetRange(from, System.Math.Min(PostPage, posts.Count - from));
            ANS_POSTLIST ans = new ANS_POSTLIST();
            ans.Header = Head(CMD.ANS_POSTLIST, Rtn.SUCCESS);
            ans.PageSize = PostPage;
            ans.PostNum = (ushort)page.Count;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            foreach (Post p in page)
            {
                POST_LIST info = new POST_LIST();
                info.Idx = p.Idx;
                info.Type = p.Type;
                info.szSenderName = p.Sender;
                info.szTitle = p.Title;
                info.bRead = (byte)(p.Read ? 1 : 0);
                info.LiftTime = p.LifeTime;
                writer.Write(info);
            }
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_POSTLIST after " + Req.PostIdx + ", " + page.Count + " letters");
        }

        /// <summary>REQ_POSTINFO → ANS_POSTINFO with the letter and its items; the letter is read.</summary>
        private void PostInfo(Link Link, REQ_POSTINFO Req)
        {
            Post post = FindPost(Link.Hero, Req.PostIdx);
            ANS_POSTINFO ans = new ANS_POSTINFO();
            ans.Header = Head(CMD.ANS_POSTINFO, post == null ? INVALID_POST : Rtn.SUCCESS);
            ans.PostInfo.szSenderName = ans.PostInfo.szTitle = ans.PostInfo.szContents = string.Empty;
            CPacketWriter writer = new CPacketWriter();
            if (post != null)
            {
                post.Read = true;
                ans.PostInfo.Idx = post.Idx;
                ans.PostInfo.Type = post.Type;
                ans.PostInfo.szSenderName = post.Sender;
                ans.PostInfo.szTitle = post.Title;
                ans.PostInfo.szContents = post.Contents;
                ans.PostInfo.Read = 1;
                ans.PostItemNum = (ushort)post.Items.Count;
            }
            writer.Write(ans);
            if (post != null)
                foreach (POST_ITEM item in post.Items)
                    writer.Write(item);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_POSTINFO " + Req.PostIdx + " rtn " + ans.Header.Rtn + ", " + ans.PostItemNum + " items");
        }

        /// <summary>
        /// REQ_GET_POSTITEM → ANS_GETPOSTITEM: the letter's items are taken (none left: NOTFOUND_POSTITEM): points
        /// (SYN_UPDATEPOINT with the new balance) and items (SYN_ADDITEM with the bag's records, its Log ESTATE_POST; a full
        /// bag keeps the rest in the letter); experience is not kept.
        /// </summary>
        private void GetPostItem(Link Link, REQ_GET_POSTITEM Req)
        {
            Character c = Link.Hero;
            Post post = FindPost(c, Req.PostIdx);
            short result = post == null ? INVALID_POST : post.Items.Count == 0 ? NOTFOUND_POSTITEM : Rtn.SUCCESS;
            if (result == Rtn.SUCCESS)
            {
                List<ITEM_INFO> added = new List<ITEM_INFO>();
                foreach (POST_ITEM item in post.Items.ToArray())
                {
                    if (item.Type == (ushort)EPOSTITEM_TYPE.POINT)
                        AddPoint(Link, item.ItemId, item.Amount);
                    else if (item.Type == (ushort)EPOSTITEM_TYPE.ITEM)
                    {
                        ITEM_INFO? info = c.AddToBag(item.ItemId, (short)item.Amount);
                        if (info == null)
                            continue;
                        added.Add(info.Value);
                    }
                    post.Items.Remove(item);
                }
                if (added.Count > 0)
                    ItemsAdded(Link, EITEM_LOG_STATE.ESTATE_POST, added);
            }
            ANS_GETPOSTITEM ans = new ANS_GETPOSTITEM();
            ans.Header = Head(CMD.ANS_GETPOSTITEM, result);
            ans.PostIdx = Req.PostIdx;
            Answer(Link, ans, Req.PostIdx + " rtn " + result);
        }

        /// <summary>REQ_DELETEPOST → ANS_DELETEPOST: the letter leaves the mailbox.</summary>
        private void DeletePost(Link Link, REQ_DELETEPOST Req)
        {
            Post post = FindPost(Link.Hero, Req.PostIdx);
            if (post != null)
                m_State.PostsOf(Link.Hero).Remove(post);
            ANS_DELETEPOST ans = new ANS_DELETEPOST();
            ans.Header = Head(CMD.ANS_DELETEPOST, post == null ? INVALID_POST : Rtn.SUCCESS);
            ans.PostIdx = Req.PostIdx;
            Answer(Link, ans, Req.PostIdx + " rtn " + ans.Header.Rtn);
        }

        /// <summary>REQ_CLEARPOSTLIST → ANS_CLEARPOSTLIST: the mailbox is emptied.</summary>
        private void ClearPostList(Link Link)
        {
            if (Link.Hero != null)
                m_State.PostsOf(Link.Hero).Clear();
            Answer(Link, Head(CMD.ANS_CLEARPOSTLIST, Link.Hero == null ? Rtn.NOTFOUND_CHARACTERINFO : Rtn.SUCCESS), "");
        }
    }
}
