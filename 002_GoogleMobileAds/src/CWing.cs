/// <summary>
/// Tracks a unit's wing: its grade definition looked up from game data, growth experience, a
/// visible or hidden state, and an optional costume id whose model overrides the grade model. Init
/// stores these and calls SetEquip when the owner has a unit. SetEquip, Equip and EquipCostume
/// choose which model id goes to the item manager, and set IsEquipLoadingLock when they request a
/// load. GrowingUp swaps in a new grade definition and reloads the model only when the model
/// changed. The remaining queries compare the grade's main price, secondary price and material cost
/// with the hero's currencies and inventory to decide whether the wing can grow, and how many
/// times.
/// </summary>
public class CWing {
    private ushort m_CostumeID;

    private ushort m_CurExp;

    private EWING_STATE m_State;

    private CBaseObject m_ParentBaseObject;

    /// <summary>
    /// Null when no wing is held, which IsActive reports. The cost queries read .Value, which
    /// throws on null, so they need an active wing.
    /// </summary>
    public System.Nullable<SWingDEF> m_WingDef;

    /// <summary>
    /// Single-slot array; GrowingUp and SetActive read slot 0 for the loaded wing object.
    /// </summary>
    public CPartsInfo[] m_PartsInfo;

    public uint m_EquipModelID;

    public ushort m_PreviewWingGrade;

    public ushort m_PreviewCostumeID;

    /// <summary>
    /// Set when an equip request goes out; while it is set, Equip does not send another grade-model
    /// request.
    /// </summary>
    private bool m_EquipLoadingLock;

    public bool IsActive
    {
        get
        {
            System.Nullable<SWingDEF> wingDef = this.m_WingDef;
            return wingDef.HasValue;
        }
    }

    public bool IsCostume
    {
        get
        {
            bool result;
            if (this.m_CostumeID == 0)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }
    }

    public ushort CostumeID
    {
        get
        {
            return this.m_CostumeID;
        }
    }

    public EWING_STATE State
    {
        get
        {
            return this.m_State;
        }
    }

    public bool IsEquipLoadingLock
    {
        get
        {
            return this.m_EquipLoadingLock;
        }
        set
        {
            this.m_EquipLoadingLock = value;
        }
    }

    public ushort CurExp
    {
        get
        {
            return this.m_CurExp;
        }
    }

    public CWing(CBaseObject baseObject)
    {
        this.m_ParentBaseObject = baseObject;
        this.m_PartsInfo = new CPartsInfo[1];
    }

    /// <summary>
    /// The definition is replaced even when the owner has no unit yet; in that case nothing is
    /// equipped until SetEquip is called again.
    /// </summary>
    public void Init(ushort Grade, ushort Exp, EWING_STATE State, ushort CostumeID, bool bAsync, bool bVisible)
    {
        this.m_CurExp = Exp;
        this.m_State = State;
        this.m_CostumeID = CostumeID;
        this.m_WingDef = IGlobal.DataMgr.GetWing(Grade);
        if (this.m_ParentBaseObject == null || this.m_ParentBaseObject.Unit == null)
        {
            return;
        }
        this.SetEquip(bAsync, bVisible);
    }

    public void SetEquip(bool bAsync, bool bVisible)
    {
        // Both guards clear the lock, so a wing skipped here does not stay blocked for the next
        // attempt.
        if (this.m_ParentBaseObject == null || (this.m_ParentBaseObject != null && this.m_ParentBaseObject.Unit == null))
        {
            this.IsEquipLoadingLock = false;
            return;
        }
        if (this.m_ParentBaseObject != null && this.m_ParentBaseObject.Unit != null && !this.m_ParentBaseObject.Unit.LoadModelComplete)
        {
            this.IsEquipLoadingLock = false;
            return;
        }
        // A costume takes precedence. A visible wing with no costume equips the grade model
        // through Equip, any costume id equips the costume model whatever the state, and a hidden
        // wing without a costume equips nothing here.
        if (this.m_State == EWING_STATE.VISIBLE)
        {
            if (this.m_CostumeID == 0)
            {
                this.Equip(this.m_State, bAsync, bVisible);
            }
            else
            {
                this.EquipCostume(this.m_CostumeID, bAsync, bVisible);
            }
        }
        else if (this.m_CostumeID != 0)
        {
            this.EquipCostume(this.m_CostumeID, bAsync, bVisible);
        }
        // For the hero, an open hero menu window refreshes its equipment view.
        if (this.m_ParentBaseObject != null && this.m_ParentBaseObject.GetObjectType() == EOBJECT_TYPE.HERO)
        {
            CHeroMenuWindow activeWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (activeWindow != null && activeWindow.IsActive())
            {
                activeWindow.UpdateEquipment(true);
            }
        }
    }

    /// <summary>
    /// Nulling the definition makes IsActive false, and the state returns to HIDE.
    /// </summary>
    public void Clear()
    {
        this.m_WingDef = null;
        this.m_CostumeID = 0;
        this.m_CurExp = 0;
        this.m_State = EWING_STATE.HIDE;
    }

    public void RemoveCostumeID()
    {
        this.m_CostumeID = 0;
    }

    /// <summary>
    /// Skips the lookup when a definition exists and the grade is unchanged or 0; with no
    /// definition the lookup always runs. The model is not reloaded here.
    /// </summary>
    public void ChangeGrade(ushort Grade)
    {
        System.Nullable<SWingDEF> wingDef = this.m_WingDef;
        if (wingDef.HasValue && (this.m_WingDef.Value.Grade == Grade || Grade == 0))
        {
            return;
        }
        this.m_WingDef = IGlobal.DataMgr.GetWing(Grade);
    }

    public void GrowingUp(ushort WingGrade, ushort WingExp)
    {
        // The old model id is captured before the definition is replaced (0 when there was none),
        // so the two can be compared afterwards.
        uint wingId = 0u;
        System.Nullable<SWingDEF> wingDef = this.m_WingDef;
        if (wingDef.HasValue)
        {
            wingId = this.m_WingDef.Value.ModelId;
        }
        this.m_WingDef = IGlobal.DataMgr.GetWing(WingGrade);
        this.m_CurExp = WingExp;
        if (this.m_State == EWING_STATE.VISIBLE && this.CostumeID == 0)
        {
            // When a part is already loaded and the new grade uses the same model id, the load is
            // skipped.
            if (this.m_PartsInfo[0] != null)
            {
                if (wingId == this.m_WingDef.Value.ModelId)
                {
                    return;
                }
            }
            if (this.m_PreviewWingGrade != 0)
            {
                this.m_PreviewWingGrade = 0;
            }
            // Preview values are cleared before the new grade model is equipped, asynchronously
            // and visible.
            this.m_PreviewCostumeID = 0;
            Global.ItemMgr.EquipWing(this.m_ParentBaseObject, this.m_WingDef.Value.ModelId, true, true);
        }
    }

    public void Equip(EWING_STATE State, bool bAsync, bool bVisible)
    {
        this.m_State = State;
        // Showing requests the grade model only when no load is pending and a definition exists,
        // and sets the lock first.
        if (this.m_State == EWING_STATE.VISIBLE)
        {
            if (!this.IsEquipLoadingLock)
            {
                System.Nullable<SWingDEF> wingDef = this.m_WingDef;
                if (wingDef.HasValue)
                {
                    this.IsEquipLoadingLock = true;
                    Global.ItemMgr.EquipWing(this.m_ParentBaseObject, this.m_WingDef.Value.ModelId, bAsync, bVisible);
                }
            }
        }
        else
        {
            // Hiding clears the lock and unequips, then the costume branch below can equip the
            // costume model.
            if (this.IsEquipLoadingLock)
            {
                this.IsEquipLoadingLock = false;
            }
            Global.ItemMgr.UnEquipWing(this.m_ParentBaseObject);
            if (this.m_CostumeID > 0 && !this.IsEquipLoadingLock)
            {
                CBooty booty = Global.BootyMgr.GetBooty((ushort)this.m_CostumeID);
                if (booty != null)
                {
                    this.IsEquipLoadingLock = true;
                    Global.ItemMgr.EquipWing(this.m_ParentBaseObject, booty.Def.Value.ModelId, bAsync, bVisible);
                }
            }
        }
        // For the hero, the item manager resets its UI after any change.
        if (this.m_ParentBaseObject != null && this.m_ParentBaseObject.GetObjectType() == EOBJECT_TYPE.HERO)
        {
            Global.ItemMgr.UIReset(true, bAsync);
        }
    }

    public void EquipCostume(ushort CosId, bool bAsync, bool bVisible)
    {
        this.m_CostumeID = CosId;
        // Costume id 0 removes the wing model. An unknown costume id logs a warning and returns
        // before the UI reset, while m_CostumeID keeps that id.
        if (this.m_CostumeID == 0)
        {
            Global.ItemMgr.UnEquipWing(this.m_ParentBaseObject);
        }
        else
        {
            System.Nullable<SBootyDEF> bootyDef = IGlobal.DataMgr.GetBootyDef((ushort)CosId);
            if (!bootyDef.HasValue)
            {
                UnityEngine.Debug.LogWarning("Booty == null");
                return;
            }
            this.IsEquipLoadingLock = true;
            Global.ItemMgr.EquipWing(this.m_ParentBaseObject, bootyDef.Value.ModelId, bAsync, bVisible);
        }
        if (this.m_ParentBaseObject != null && this.m_ParentBaseObject.GetObjectType() == EOBJECT_TYPE.HERO)
        {
            Global.ItemMgr.UIReset(true, bAsync);
        }
    }

    /// <summary>
    /// Needs an active wing; true when the grade equals the data's maximum grade.
    /// </summary>
    public bool IsGrowingUpMax()
    {
        if (this.m_WingDef.Value.Grade == IGlobal.DataMgr.GetWingGradeMax())
        {
            return true;
        }
        return false;
    }

    public bool IsGrowingUpItem()
    {
        uint itemCount_Inven = Global.ItemMgr.GetItemCount_Inven(this.m_WingDef.Value.MaterialItemId);
        if (itemCount_Inven < this.m_WingDef.Value.Amount)
        {
            return false;
        }
        return true;
    }

    public bool IsGrowingUpPrice()
    {
        if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)this.m_WingDef.Value.PriceType) < this.m_WingDef.Value.Price)
        {
            return false;
        }
        return true;
    }

    public bool IsGrowingUpPriceEX()
    {
        if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)this.m_WingDef.Value.PriceTypeEx) < this.m_WingDef.Value.PriceEx)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A positive result is the shortfall in the secondary currency, zero or negative means enough;
    /// for example, PriceEx 100 with 30 held gives 70.
    /// </summary>
    public long RemainGrowingupPriceEX()
    {
        long currencyEx = Global.HERO.Money.GetCurrency((EPOINT_TYPE)this.m_WingDef.Value.PriceTypeEx);
        return this.m_WingDef.Value.PriceEx - currencyEx;
    }

    public SGrowingUpMaxInfo GetGrowingUpMaxInformation()
    {
        SGrowingUpMaxInfo result = default(SGrowingUpMaxInfo);
        // The remaining experience is the largest number of growth steps; for example, Exp 10 and
        // CurExp 4 give 6.
        ushort remainExp = (ushort)(this.m_WingDef.Value.Exp - this.m_CurExp);
        ushort maxCount = remainExp;
        uint itemCount_Inven = Global.ItemMgr.GetItemCount_Inven(this.m_WingDef.Value.MaterialItemId);
        // Without enough materials for one step, growth is paid in both currencies; otherwise it
        // is paid in the main currency plus materials.
        if (itemCount_Inven == 0u || itemCount_Inven < this.m_WingDef.Value.Amount)
        {
            result.UsePointTypeEx = (EPOINT_TYPE)this.m_WingDef.Value.PriceTypeEx;
            long currencyEx = Global.HERO.Money.GetCurrency(result.UsePointTypeEx);
            bool lackPriceEx = false;
            if (this.m_WingDef.Value.PriceEx * (long)((ulong)maxCount) > currencyEx)
            {
                lackPriceEx = true;
            }
            result.UsePointType = (EPOINT_TYPE)this.m_WingDef.Value.PriceType;
            long currency = Global.HERO.Money.GetCurrency(result.UsePointType);
            bool lackPrice = false;
            if (this.m_WingDef.Value.Price * (long)((ulong)maxCount) > currency)
            {
                lackPrice = true;
            }
            ushort count;
            // The count is the smaller of what each currency affords. For example, Price 10 and
            // PriceEx 5 for 8 steps, with 50 and 20 held: 80 exceeds 50, so countByPrice is 5 and
            // countByPriceEx is 4, giving 4 steps costing 40 and 20.
            if (lackPriceEx || lackPrice)
            {
                ushort countByPrice = 0;
                if (currency != 0L)
                {
                    countByPrice = (ushort)(currency / this.m_WingDef.Value.Price);
                }
                ushort countByPriceEx = 0;
                if (currencyEx != 0L)
                {
                    countByPriceEx = (ushort)(currencyEx / this.m_WingDef.Value.PriceEx);
                }
                if (countByPrice >= countByPriceEx)
                {
                    count = countByPriceEx;
                }
                else
                {
                    count = countByPrice;
                }
            }
            else
            {
                count = maxCount;
            }
            // When not even one step is affordable, the count stays 0. The secondary price of one
            // step is still reported, and the main price is reported only if that much is held.
            if (count == 0)
            {
                if (currency >= this.m_WingDef.Value.Price)
                {
                    result.UsePrice = this.m_WingDef.Value.Price;
                }
                else
                {
                    result.UsePrice = 0L;
                }
                result.UsePriceEx = this.m_WingDef.Value.PriceEx;
            }
            else
            {
                result.UsePrice = (long)((ulong)count * (ulong)this.m_WingDef.Value.Price);
                result.UsePriceEx = (long)((ulong)count * (ulong)this.m_WingDef.Value.PriceEx);
            }
            result.RecursiveCnt = count;
        }
        else
        {
            result.UsePointType = (EPOINT_TYPE)this.m_WingDef.Value.PriceType;
            long currency = Global.HERO.Money.GetCurrency(result.UsePointType);
            bool lackPrice = false;
            if (this.m_WingDef.Value.Price * (long)((ulong)maxCount) > currency)
            {
                lackPrice = true;
            }
            bool lackItem = false;
            // Amount 3 per step for 8 steps needs 24 items. With 10 items and currency for 10
            // steps at Price 10, the count is 3, costing 30.
            if ((long)((ulong)this.m_WingDef.Value.Amount * (ulong)maxCount) > (long)((ulong)itemCount_Inven))
            {
                lackItem = true;
            }
            ushort count;
            if (lackPrice || lackItem)
            {
                ushort countByPrice = 0;
                if (currency != 0L)
                {
                    countByPrice = (ushort)(currency / this.m_WingDef.Value.Price);
                }
                ushort countByItem = 0;
                if (itemCount_Inven != 0u)
                {
                    countByItem = (ushort)(itemCount_Inven / this.m_WingDef.Value.Amount);
                }
                if (countByPrice >= countByItem)
                {
                    count = countByItem;
                }
                else
                {
                    count = countByPrice;
                }
            }
            else
            {
                count = maxCount;
            }
            result.UsePrice = (long)((ulong)count * (ulong)this.m_WingDef.Value.Price);
            // Material growth uses no secondary currency, so its price is 0 and its type is set to
            // LIMITED_CASH.
            result.UsePointTypeEx = EPOINT_TYPE.LIMITED_CASH;
            result.UsePriceEx = 0L;
            result.RecursiveCnt = count;
        }
        return result;
    }

    public bool IsPriceEx()
    {
        if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)this.m_WingDef.Value.PriceTypeEx) < this.m_WingDef.Value.PriceEx)
        {
            return false;
        }
        return true;
    }

    public void SetActive(bool active)
    {
        // Only acts once a wing object is loaded into slot 0.
        if (this.m_PartsInfo[0] != null && this.m_PartsInfo[0].m_Go != null)
        {
            this.m_PartsInfo[0].m_Go.SetActive(active);
        }
    }

    public void UpdateWingUpgradeAlarm()
    {
        // Adds the upgrade alarm only when the hero can afford one step in money and materials and
        // no such alarm exists yet, so repeated calls create no duplicates.
        if (this.IsGrowingUpPrice() && this.IsGrowingUpItem() && !Global.NoticeMgr.IsNoticeAlarm(ENoticeAlarmType.INVENTORY, ENoticeAlarmSubType.UPGRADE_WING))
        {
            Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.INVENTORY, ENoticeAlarmSubType.UPGRADE_WING, IGlobal.DataMgr.GetInterFaceText(1303u), null, 0f, true, true);
        }
    }
}
