// The stand-in game server, the characters: beside the list, create, delete and enter answers in Server.cs,
// the change of an entered character's race, hair, gender or name that a ticket item asks for (CRaceChangeWindow).
// The ticket at the position the request names is taken (one of it), and its record comes back.
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>
        /// REQ_UPDATECHARACTERSTATUS → ANS_UPDATECHARACTERSTATUS with the hero's status after the change: no entered
        /// character is not found, nor a ticket at the request's position; a new name follows the create rules (length, taken
        /// in the group).
        /// </summary>
        private void UpdateCharacterStatus(Link Link, REQ_UPDATECHARACTERSTATUS Req)
        {
            Character c = Link.Hero;
            string name = (Req.szName ?? string.Empty).Trim();
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Rtn.SUCCESS;
            int ticket = c == null ? -1 : c.FindItem(Req.InvenPos);
            if (result == Rtn.SUCCESS && ticket < 0)
                result = DONTEXIST_ITEM;
            if (result == Rtn.SUCCESS && name.Length > 0 && name != c.Name)
            {
                if (name.Length < NameMin || name.Length > NameMax)
                    result = Rtn.INVALID_CHARACTERNAME;
                else if (m_State.NameTaken(c.GrpId, name))
                    result = Rtn.ALREADY_EXISTS_CHARACTERNAME;
            }

            ANS_UPDATECHARACTERSTATUS ans = new ANS_UPDATECHARACTERSTATUS();
            ans.Header = Head(CMD.ANS_UPDATECHARACTERSTATUS, result);
            ans.szName = string.Empty;
            if (result == Rtn.SUCCESS)
            {
                if (name.Length > 0)
                    c.Name = name;
                c.Race = Req.Race;
                c.Hair = Req.Hair;
                c.Gender = Req.Gender;
                if (Req.Country != 0)
                    c.Country = Req.Country;
                ans.ItemInfo = c.TakeAt(ticket, 1);
                ans.szName = c.Name;
                ans.Country = c.Country;
                ans.Race = c.Race;
                ans.Hair = c.Hair;
                ans.Gender = c.Gender;
            }
            Answer(Link, ans, "race " + Req.Race + " hair " + Req.Hair + " gender " + Req.Gender + " rtn " + result);
        }
    }
}
