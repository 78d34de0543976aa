// The stand-in game server, the cash shop: the shop's category events (the data's cashshopcategoryevent rows
// that the hero can still take), each category's products (ALL: every product; NON: the growth plan's) and the
// purchase of a product with a point the character holds (its price taken, its points given, its count kept); the
// monthly pay's two products are sold for real money only; the payment log (of real-money payments) stays empty; a
// category event's character event is ready until the hero takes its gift (REQ_CHARACTEREVENT: the charactereventrewardlist
// rows of the event's Attrib, points at once, items by mail), then runs to the day's end.
// It knows the products of the client's data rows (cashshopdef, cashproduct, cashproductitemlist) by the few facts
// its answers need. A product sold for real money is never sold here: the client's store purchase goes through
// the store's stand-in, which answers unpaid (the server gives the purchase its payload and takes its cancel).
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    /// <summary>How many of each product a character bought.</summary>
    public partial class Character
    {
        public Dictionary<ushort, uint> ShopBought = new Dictionary<ushort, uint>();
        /// <summary>The day on which the hero last took each character event's gift.</summary>
        public Dictionary<ushort, System.DateTime> EventTaken = new Dictionary<ushort, System.DateTime>();
    }

    public partial class Server
    {
        /// <summary>A product: its category, price (EPROPERTY_TYPE, the point it is paid with), limit and the point it gives.</summary>
        public struct ProductInfo
        {
            public ushort Id;
            public ushort Category;
            public ushort PriceType;
            public ushort PriceId;
            public int Price;
            public string Code;
            public uint LimitCount;
            public ushort GivePoint;
            public uint GiveAmount;
        }

        public static readonly ProductInfo[] Products =
        {
            new ProductInfo { Id = 1, Category = (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_SUPPLIES, PriceType = (ushort)EPROPERTY_TYPE.POINT,
                PriceId = (ushort)EPOINT_TYPE.GOLD, Price = 300, Code = string.Empty, LimitCount = 3, GivePoint = (ushort)EPOINT_TYPE.MILEAGE, GiveAmount = 50 },
            new ProductInfo { Id = 2, Category = (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_DIAMOND_CASH, PriceType = (ushort)EPROPERTY_TYPE.BY_REAL,
                Price = 1200, Code = "diamond_100", GivePoint = (ushort)EPOINT_TYPE.CASH, GiveAmount = 100 },
            new ProductInfo { Id = 3, Category = (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_MONTHSUPPORT, PriceType = (ushort)EPROPERTY_TYPE.CASH,
                Price = 5500, Code = "vip_month", LimitCount = 1, GivePoint = (ushort)EPOINT_TYPE.CASH, GiveAmount = 300 },
            new ProductInfo { Id = 4, Category = (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_MONTHSUPPORT, PriceType = (ushort)EPROPERTY_TYPE.CASH,
                Price = 33000, Code = "vip_permanent", LimitCount = 1, GivePoint = (ushort)EPOINT_TYPE.CASH, GiveAmount = 1000 },
            new ProductInfo { Id = 5, Category = (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_GROWTHPLAN, PriceType = (ushort)EPROPERTY_TYPE.POINT,
                PriceId = (ushort)EPOINT_TYPE.GOLD, Price = 500, Code = string.Empty, LimitCount = 1, GivePoint = (ushort)EPOINT_TYPE.MILEAGE, GiveAmount = 200 },
        };

        public static ProductInfo? FindProduct(ushort Id)
        {
            foreach (ProductInfo p in Products)
                if (p.Id == Id)
                    return p;
            return null;
        }

        /// <summary>
        /// The result of buying a product with points: the client's own codes for an unknown product, one sold only for
        /// real money or past its limit, and a balance below the price.
        /// </summary>
        public static short BuyResult(ProductInfo? Product, long Balance, uint Bought)
        {
            if (Product == null)
                return (short)EERROR_CODE.NOTFOUND_CASHITEM;
            if (Product.Value.PriceType != (ushort)EPROPERTY_TYPE.POINT)
                return (short)EERROR_CODE.CANOTBUY_CASHITEM;
            if (Product.Value.LimitCount != 0 && Bought >= Product.Value.LimitCount)
                return (short)EERROR_CODE.CANOTBUY_CASHITEM;
            if (Balance < Product.Value.Price)
                return (short)EERROR_CODE.NOTENOUGH_POINT;
            return Rtn.SUCCESS;
        }

        /// <summary>Shop requests; false for a command that is not the shop's.</summary>
        private bool OnShopPacket(Link Link, CMD Cmd, NetWork.Tcp.CPacketReader Reader)
        {
            switch (Cmd)
            {
                case CMD.REQ_CASHITEMEVENTLIST: CashItemEventList(Link); return true;
                case CMD.REQ_CASHITEMLIST: CashItemList(Link, Reader.Read<REQ_CASHITEMLIST>()); return true;
                case CMD.REQ_BUYCASHITEM: BuyCashItem(Link, Reader.Read<REQ_BUYCASHITEM>()); return true;
                case CMD.REQ_PAYMENTLOGLIST: PaymentLogList(Link, Reader.Read<REQ_PAYMENTLOGLIST>()); return true;
                case CMD.REQ_CHARACTEREVENT: CharacterEvent(Link, Reader.Read<REQ_CHARACTEREVENT>()); return true;
                case CMD.REQ_PAYMENTPAYLOAD: PaymentPayload(Link, Reader.Read<REQ_PAYMENTPAYLOAD>()); return true;
                case CMD.REQ_CANCELPAYMENTPURCHASE: CancelPaymentPurchase(Link, Reader.Read<REQ_CANCELPAYMENTPURCHASE>()); return true;
            }
            return false;
        }

        /// <summary>
        /// A category event of the data's event table (cashshopcategoryevent, one row each): its purchases are the
        /// hero's buys of the category's products, up to their limits; its comment is the row's name text.
        /// </summary>
        public static CASHSHOPITEMEVENT CashEvent(Character c, uint Idx, SCashShopCategoryEvent Row)
        {
            CASHSHOPITEMEVENT e = new CASHSHOPITEMEVENT { Idx = Idx, Category = Row.Category, szComment = Data.Tables.GetNameText(Row.NameId) ?? string.Empty };
            foreach (ProductInfo p in Products)
            {
                if (p.Category != Row.Category)
                    continue;
                uint bought;
                c.ShopBought.TryGetValue(p.Id, out bought);
                e.Count += (int)bought;
                e.MaxCount += (int)p.LimitCount;
            }
            return e;
        }

        /// <summary>The character events that the category events name (ANS_CHARACTERINFO's records): one whose gift the hero
        /// took today runs to the day's end, the others are ready (0).</summary>
        public static List<CHARACTEREVENT_INFO> CharacterEvents(Character c, System.DateTime Now)
        {
            List<CHARACTEREVENT_INFO> events = new List<CHARACTEREVENT_INFO>();
            foreach (List<SCashShopCategoryEvent> rows in Data.Tables.GetCashShopCategoryEventDic().Values)
                foreach (SCashShopCategoryEvent row in rows)
                    events.Add(new CHARACTEREVENT_INFO { EventId = row.CharacterEventId, InitTime = EventTime(c, row.CharacterEventId, Now) });
            return events;
        }

        /// <summary>The seconds until a character event is ready: to the day's end when its gift was taken today, else 0.</summary>
        public static int EventTime(Character c, ushort EventId, System.DateTime Now)
        {
            System.DateTime taken;
            return c.EventTaken.TryGetValue(EventId, out taken) && taken == Now.Date ? (int)(Now.Date.AddDays(1) - Now).TotalSeconds : 0;
        }

        /// <summary>Whether the hero may take a character event's gift: an event of the data (characterevent) that is ready.</summary>
        public static short CheckCharacterEvent(Character c, ushort EventId, System.DateTime Now)
        {
            if (Data.Tables.GetCharacterEvent(EventId) == null)
                return (short)EERROR_CODE.INVALID_EVENT;
            if (EventTime(c, EventId, Now) > 0)
                return (short)EERROR_CODE.CANTRECV_EVENTREWARD;
            return Rtn.SUCCESS;
        }

        /// <summary>
        /// REQ_CHARACTEREVENT → ANS_CHARACTEREVENT with the event's time to the day's end: its gift is given, the
        /// charactereventrewardlist rows of the event's Attrib (points at once, SYN_UPDATEPOINT; items by mail).
        /// </summary>
        private void CharacterEvent(Link Link, REQ_CHARACTEREVENT Req)
        {
            Character c = Link.Hero;
            System.DateTime now = System.DateTime.Now;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : CheckCharacterEvent(c, Req.EventId, now);
            if (result == Rtn.SUCCESS)
                c.EventTaken[Req.EventId] = now.Date;
            ANS_CHARACTEREVENT ans = new ANS_CHARACTEREVENT();
            ans.Header = Head(CMD.ANS_CHARACTEREVENT, result);
            ans.EventId = Req.EventId;
            ans.InitTime = c != null ? EventTime(c, Req.EventId, now) : 0;
            Answer(Link, ans, "event " + Req.EventId + " rtn " + result + ", " + ans.InitTime + " s");
            if (result != Rtn.SUCCESS)
                return;
            List<SCharacterEventReward> gift = null;
            Data.Tables.GetCharacterEventRewardListByAttrib(Data.Tables.GetCharacterEvent(Req.EventId).Value.Attrib, ref gift);
            foreach (SCharacterEventReward r in gift ?? new List<SCharacterEventReward>())
                RewardGiven(Link, r.Type, r.ItemId, r.MinAmount, "운영자", "캐시샵 선물", "캐시샵 이벤트의 선물입니다.");
        }

        /// <summary>REQ_CASHITEMEVENTLIST → ANS_CASHITEMEVENTLIST with the category events of the data's event table that
        /// the hero can still take (its purchases below their limits).</summary>
        private void CashItemEventList(Link Link)
        {
            List<CASHSHOPITEMEVENT> events = new List<CASHSHOPITEMEVENT>();
            if (Link.Hero != null)
                foreach (List<SCashShopCategoryEvent> rows in Data.Tables.GetCashShopCategoryEventDic().Values)
                    foreach (SCashShopCategoryEvent row in rows)
                    {
                        CASHSHOPITEMEVENT e = CashEvent(Link.Hero, (uint)events.Count + 1, row);
                        if (e.Count < e.MaxCount)
                            events.Add(e);
                    }
            ANS_CASHITEMEVENTLIST ans = new ANS_CASHITEMEVENTLIST();
            ans.Header = Head(CMD.ANS_CASHITEMEVENTLIST, Link.Hero == null ? Rtn.NOTFOUND_CHARACTERINFO : Rtn.SUCCESS);
            ans.CashItemEventNum = (ushort)events.Count;
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(ans);
            foreach (CASHSHOPITEMEVENT e in events)
                writer.Write(e);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_CASHITEMEVENTLIST " + events.Count + " events");
        }

        /// <summary>Whether a product gives an achievement (an ACHIEVE row of its cashproductitemlist rows): the growth plan.</summary>
        public static bool GivesAchieve(ushort ProductId)
        {
            List<SCashProductitemList> rows = Data.Tables.GetCashProductItemList(ProductId);
            return rows != null && rows.Exists(r => r.Type == (int)EPROPERTY_TYPE.ACHIEVE);
        }

        /// <summary>A category's products (ALL: every product; NON, the growth plan's ask after its purchase: the products
        /// that give an achievement) and how many of each the hero bought.</summary>
        public static List<CASHSHOPITEM> CashItems(Character c, ushort Category)
        {
            List<CASHSHOPITEM> items = new List<CASHSHOPITEM>();
            foreach (ProductInfo p in Products)
            {
                if (p.Category != Category && Category != (ushort)ECASHSHOP_CATEGORY_TYPE.ALL
                    && (Category != (ushort)ECASHSHOP_CATEGORY_TYPE.NON || !GivesAchieve(p.Id)))
                    continue;
                uint bought;
                c.ShopBought.TryGetValue(p.Id, out bought);
                items.Add(new CASHSHOPITEM { ProductId = p.Id, Category = p.Category, PriceType = p.PriceType, PriceId = p.PriceId,
                    Price = p.Price, PriceRate = 1.0f, szCode = p.Code, Count = bought });
            }
            return items;
        }

        /// <summary>REQ_CASHITEMLIST → ANS_CASHITEMLIST with the category's products (CashItems); NON's under their category.</summary>
        private void CashItemList(Link Link, REQ_CASHITEMLIST Req)
        {
            Character c = Link.Hero;
            List<CASHSHOPITEM> items = c != null ? CashItems(c, Req.Category) : new List<CASHSHOPITEM>();
            ANS_CASHITEMLIST ans = new ANS_CASHITEMLIST();
            ans.Header = Head(CMD.ANS_CASHITEMLIST, c == null ? Rtn.NOTFOUND_CHARACTERINFO : Rtn.SUCCESS);
            ans.Category = Req.Category == (ushort)ECASHSHOP_CATEGORY_TYPE.NON && items.Count > 0 ? items[0].Category : Req.Category;
            ans.CashItemNum = (ushort)items.Count;
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(ans);
            foreach (CASHSHOPITEM item in items)
                writer.Write(item);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_CASHITEMLIST category " + ans.Category + ", " + items.Count + " products");
        }

        /// <summary>
        /// REQ_BUYCASHITEM → ANS_BUYCASHITEM: the price is taken from the point it is paid with and the product's point
        /// given; both new balances follow as POINT_INFO. A product that gives an achievement (the growth plan's) then sends
        /// the hero's achievements that moved (SYN_ACHIEVEINFO), so the plan's progress reaches the client.
        /// </summary>
        private void BuyCashItem(Link Link, REQ_BUYCASHITEM Req)
        {
            Character c = Link.Hero;
            ProductInfo? p = FindProduct(Req.Id);
            short result = Rtn.NOTFOUND_CHARACTERINFO;
            long balance = 0;
            uint bought = 0;
            if (c != null)
            {
                if (p != null)
                {
                    balance = c.Point(p.Value.PriceId);
                    c.ShopBought.TryGetValue(p.Value.Id, out bought);
                }
                result = BuyResult(p, balance, bought);
            }
            ANS_BUYCASHITEM ans = new ANS_BUYCASHITEM();
            ans.Header = Head(CMD.ANS_BUYCASHITEM, result);
            if (result != Rtn.SUCCESS)
            {
                Answer(Link, ans, "product " + Req.Id + " rtn " + result);
                return;
            }
            ProductInfo product = p.Value;
            c.Points[product.PriceId] = balance - product.Price;
            c.Points[product.GivePoint] = c.Point(product.GivePoint) + product.GiveAmount;
            c.ShopBought[product.Id] = bought + 1;

            ans.PointNum = 2;
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(ans);
            writer.Write(new POINT_INFO { Type = product.PriceId, Balance = c.Point(product.PriceId) });
            writer.Write(new POINT_INFO { Type = product.GivePoint, Balance = c.Point(product.GivePoint) });
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_BUYCASHITEM product " + product.Id + " rtn 0, point " + product.PriceId + " now " + c.Point(product.PriceId));
            if (GivesAchieve(product.Id))
                AchievesChanged(Link);
        }

        /// <summary>
        /// REQ_PAYMENTPAYLOAD → ANS_PAYMENTPAYLOAD: the purchase's token for the build's store, the character's and
        /// the product's ids; the store's stand-in then answers unpaid and the client cancels it.
        /// </summary>
        private void PaymentPayload(Link Link, REQ_PAYMENTPAYLOAD Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : FindProduct(Req.ProductId) == null ? (short)EERROR_CODE.NOTFOUND_CASHITEM : Rtn.SUCCESS;
            ANS_PAYMENTPAYLOAD ans = new ANS_PAYMENTPAYLOAD();
            ans.Header = Head(CMD.ANS_PAYMENTPAYLOAD, result);
            ans.ProductId = Req.ProductId;
            ans.szPayload = result == Rtn.SUCCESS ? c.Idx + "-" + Req.ProductId : string.Empty;
            Answer(Link, ans, "product " + Req.ProductId + " rtn " + result + ", payload " + ans.szPayload);
        }

        /// <summary>REQ_CANCELPAYMENTPURCHASE → ANS_CANCELPAYMENTPURCHASE: the store's purchase is dropped (nothing was bought).</summary>
        private void CancelPaymentPurchase(Link Link, REQ_CANCELPAYMENTPURCHASE Req)
        {
            ANS_CANCELPAYMENTPURCHASE ans = new ANS_CANCELPAYMENTPURCHASE();
            ans.Header = Head(CMD.ANS_CANCELPAYMENTPURCHASE, Link.Hero == null ? Rtn.NOTFOUND_CHARACTERINFO : Rtn.SUCCESS);
            Answer(Link, ans, "payload " + Req.szPayload);
        }

        /// <summary>REQ_PAYMENTLOGLIST → ANS_PAYMENTLOGLIST: the log of real-money payments, empty (the store stand-ins take none).</summary>
        private void PaymentLogList(Link Link, REQ_PAYMENTLOGLIST Req)
        {
            ANS_PAYMENTLOGLIST ans = new ANS_PAYMENTLOGLIST();
            ans.Header = Head(CMD.ANS_PAYMENTLOGLIST, Link.Hero == null && Link.Account == null ? Rtn.INVALID_USER : Rtn.SUCCESS);
            ans.PageSize = 10;
            Answer(Link, ans, "from " + Req.PaymentIdx + ", 0 payments");
        }
    }
}
