using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ItemsTests
{
    // The program's scene (start/), then CGameWorld.Init as the update panel runs it once the
    // resources are ready: it makes the item manager, loads the item tables
    // (data/otherdata/attrres) and makes the main role with its backpack and equipment box.
    static CItemManager World()
    {
        TestWorld.Start("items_tests_home");
        return CGameWorld.GetItemManager();
    }

    // One item as the server sends it (CIsObject.ReadDataInfo): the item id, the flag byte and the
    // fields it announces, the quality byte, then the values its type carries.
    static void WriteItem(CG_CmdPacket p, short itemId, EIsType type, int level, int setId, sbyte quality,
        short value1, short value2, short count, short[] endAttrs = null)
    {
        p.WriteShort(itemId);
        sbyte flags = 0;
        if (level > 0) flags |= CIsData.ItemInfo_BASE_LEVEL;
        if (setId > 0) flags |= CIsData.ItemInfo_BASE_TaoZhuang;
        if (endAttrs != null) flags |= CIsData.ItemInfo_BASE_END_ATTR;
        p.WriteByte(flags);
        if (level > 0) p.WriteShort((short)level);
        if (setId > 0) p.WriteShort((short)setId);
        if (endAttrs != null) p.WriteByte((sbyte)(endAttrs.Length / 2));
        p.WriteByte(quality);
        if (type < EIsType.EIS_TaoZhuang)
        {
            p.WriteShort(value1);
            p.WriteShort(value2);
            if (type == EIsType.EIS_Weapon) p.WriteShort(count);
        }
        else
        {
            p.WriteShort(count);
        }
        if (endAttrs != null)
        {
            foreach (short s in endAttrs) p.WriteShort(s);
        }
    }

    static CIsObject ReadOne(CG_CmdPacket p)
    {
        p.BeginRead();
        CIsObject obj = new CIsObject();
        Assert.True(obj.ReadDataInfo(p));
        return obj;
    }

    [Fact]
    public void Backpack_ReadsTheItemListStacksCountsAndPricesFromTheTables()
    {
        CItemManager items = World();
        CG_CmdPacket p = new CG_CmdPacket();
        p.BeginWrite();
        p.WriteShort(3);
        p.WriteInt(101);
        WriteItem(p, 13001, EIsType.EIS_HPBasic, 0, 0, 1, 0, 0, 5);
        p.WriteInt(102);
        WriteItem(p, 13001, EIsType.EIS_HPBasic, 0, 0, 1, 0, 0, 7);
        p.WriteInt(103);
        WriteItem(p, 11001, EIsType.EIS_Weapon, 2, 0, 3, 11, 16, 1, new short[] { 101, 7 });
        p.BeginRead();

        CIsContainer pack = new CIsContainer(6, 5, new IcRole(), false);
        Assert.True(pack.ReadUpdate((int)EItemUpDateType.EIUT_Trip, p, 1));

        // Potions stack: their count is attribute 0; the sword counts once.
        Assert.Equal(12, pack.Count(13001));
        Assert.Equal(1, pack.Count(11001));
        Assert.True(pack.CountMax(13001, 12));
        Assert.False(pack.CountMax(13001, 13));
        Assert.Equal(3, pack.GetItemCount());

        CIsObject potion = pack.FindObject(102);
        Assert.Equal("Small HP Potion", potion.Name);
        Assert.Equal(99, potion.QueryItem().m_iCapacity);
        Assert.Equal(7 * 10, potion.GetPrice());            // count x sell price

        CIsObject sword = pack.FindObject(103);
        CIsData data = sword.QueryData();
        Assert.Equal(2, data.GetAttr((int)EAttrType.EAT_Lvl));
        Assert.Equal((int)EIsQuality.EIS_Rare, data.GetAttr((int)EAttrType.EAT_Star));
        Assert.Equal(11, data.GetAttr((int)EAttrType.EAT_NumMax));
        Assert.Equal(16, data.GetAttr((int)EAttrType.EAT_MaxNum));
        Assert.Equal(50, sword.GetPrice());                 // equipment sells flat
        Assert.Equal(1, data.m_iCountEndAttr);
        Assert.Equal(7, data.m_endAttr[0].m_iValid);
        Assert.Equal(20, data.m_endAttr[0].m_iIndex);       // is_attr row 101 adds attack
        Assert.Equal(EEquipPart.EEP_Weapon, sword.QueryItem().m_ePart);
        Assert.Contains("+2 Iron Sword", sword.QualityName);
        Assert.Equal((int)EItemClassifyType.EICT_Equip, sword.QueryItem().GetItemClassifyType());
        Assert.Equal((int)EItemClassifyType.EICT_Prop, potion.QueryItem().GetItemClassifyType());

        // The list fills the bag's slots in order; a removed item frees its slot.
        Assert.Same(sword, pack.GetItem(2));
        Assert.Same(sword, pack.RemoveItem(103));
        Assert.Null(pack.GetItem(2));
    }

    [Fact]
    public void Backpack_UnknownItemStopsTheListAndChangeRereadsOneItem()
    {
        World();
        CIsContainer pack = new CIsContainer(6, 5, new IcRole(), false);
        CG_CmdPacket p = new CG_CmdPacket();
        p.BeginWrite();
        p.WriteShort(2);
        p.WriteInt(201);
        WriteItem(p, 13002, EIsType.EIS_SLOW_MP, 0, 0, 1, 0, 0, 3);
        p.WriteInt(202);
        p.WriteShort(9999);                                 // not in the item tables
        p.BeginRead();
        Assert.False(pack.ReadUpdate((int)EItemUpDateType.EIUT_Trip, p, 1));
        Assert.Equal(3, pack.Count(13002));
        Assert.Null(pack.FindObject(202));

        // A change of one item re-reads its data in place.
        p.BeginWrite();
        p.WriteInt(201);
        WriteItem(p, 13002, EIsType.EIS_SLOW_MP, 0, 0, 1, 0, 0, 40);
        p.BeginRead();
        Assert.True(pack.ReadUpdate((int)EItemUpDateType.EIUT_Pet, p, 1));
        Assert.Equal(40, pack.Count(13002));

        // A container update needs an owner.
        CIsContainer ownerless = new CIsContainer(6, 5, null, false);
        p.BeginWrite();
        p.WriteShort(0);
        p.BeginRead();
        Assert.False(ownerless.ReadUpdate((int)EItemUpDateType.EIUT_Trip, p, 1));
    }

    [Fact]
    public void Equipment_WornItemsAndTheirSetAddStatsAndTakingOneOffRemovesItsShare()
    {
        World();
        IcRole owner = new IcRole();
        CIsEquipmentBox box = new CIsEquipmentBox(owner, false);
        CG_CmdPacket p = new CG_CmdPacket();
        p.BeginWrite();
        for (int slot = 0; slot < (int)EEquipPart.EEP_COUNT; slot++)
        {
            // Slots come in any order; each item goes to its own part.
            if (slot == 0) { p.WriteInt(301); WriteItem(p, 11002, EIsType.EIS_Weapon, 0, 1, 4, 30, 40, 1); }
            else if (slot == 1) { p.WriteInt(302); WriteItem(p, 12001, EIsType.EIS_Cap, 0, 1, 4, 20, 0, 1); }
            else if (slot == 2) { p.WriteInt(303); WriteItem(p, 12002, EIsType.EIS_Armor, 0, 1, 4, 25, 60, 1); }
            else p.WriteInt(0);
        }
        p.BeginRead();
        Assert.True(box.ReadLookInfo(p, null));

        Assert.Equal(301, box.FindPetItemByPort(EEquipPart.EEP_Weapon).m_oId);
        Assert.Equal(302, box.FindPetItemByPort(EEquipPart.EEP_Cap).m_oId);
        Assert.Equal(3, box.UpTaoZhuang(1));
        // Three pieces of set 1 give its first two bonuses: attack +5 (row 101) and max HP +20 (row
        // 102), which also adds to max MP.
        Assert.Equal(30 + 5, owner.GetTmpAttr((int)ERoleAttr.ERA_Min_Atk));
        Assert.Equal(40, owner.GetTmpAttr((int)ERoleAttr.ERA_Max_Atk));
        Assert.Equal(20, owner.GetTmpAttr((int)ERoleAttr.ERA_MAGIC_DEF));
        Assert.Equal(25, owner.GetTmpAttr((int)ERoleAttr.ERA_Min_Def));
        Assert.Equal(60 + 20, owner.GetTmpAttr((int)ERoleAttr.ERA_MAX_HP));
        Assert.Equal(20, owner.GetTmpAttr((int)ERoleAttr.ERA_MAX_MP));

        CIsObject cap = box.DeadDropItem(EEquipPart.EEP_Cap);
        Assert.Equal(302, cap.m_oId);
        Assert.Null(box.FindPetItemByPort(EEquipPart.EEP_Cap));
        // Two pieces left: only the first bonus stays.
        Assert.Equal(0, owner.GetTmpAttr((int)ERoleAttr.ERA_MAGIC_DEF));
        Assert.Equal(30 + 5, owner.GetTmpAttr((int)ERoleAttr.ERA_Min_Atk));
        Assert.Equal(60, owner.GetTmpAttr((int)ERoleAttr.ERA_MAX_HP));
        Assert.Equal(0, owner.GetTmpAttr((int)ERoleAttr.ERA_MAX_MP));

        box.DeadDropItem(EEquipPart.EEP_Armor);
        box.DeadDropItem(EEquipPart.EEP_Weapon);
        Assert.Equal(0, owner.GetTmpAttr((int)ERoleAttr.ERA_Min_Atk));
        Assert.Equal(0, owner.GetTmpAttr((int)ERoleAttr.ERA_MAX_HP));
        Assert.Null(box.DeadDropItem(EEquipPart.EEP_Weapon));
    }

    [Fact]
    public void Strengthen_RaisesTheLevelAndExtraAttributesUpToTheCapAndAFailLowersIt()
    {
        World();
        CG_CmdPacket p = new CG_CmdPacket();
        p.BeginWrite();
        WriteItem(p, 11001, EIsType.EIS_Weapon, 2, 0, 1, 11, 16, 1, new short[] { 101, 7 });
        CIsObject sword = ReadOne(p);
        CIsData data = sword.QueryData();

        Assert.True(sword.QianghuaItem((int)EItemUpDateType.EIUT_QH, null, 0));
        Assert.Equal(3, data.GetAttr((int)EAttrType.EAT_Lvl));
        Assert.Equal(8, data.m_endAttr[0].m_iValid);       // +1 per level (row 101)
        // The weapon enhancement table adds 15 at level 3 to both values.
        int v1, v2;
        Assert.True(data.GetAttrNumTow(out v1, out v2, sword.QueryItem()));
        Assert.Equal(11 + 15, v1);
        Assert.Equal(16 + 15, v2);

        Assert.True(sword.QianghuaItem((int)EItemUpDateType.EIUT_QH, null, -1));
        Assert.Equal(2, data.GetAttr((int)EAttrType.EAT_Lvl));
        Assert.Equal(7, data.m_endAttr[0].m_iValid);

        // At level 20 the level stays.
        data.SetAttr((int)EAttrType.EAT_Lvl, 20);
        sword.QianghuaItem((int)EItemUpDateType.EIUT_QH, null, 0);
        Assert.Equal(20, data.GetAttr((int)EAttrType.EAT_Lvl));
        // A fail lowers a level 20 item; at level 0 the level and the extra attribute stay.
        sword.QianghuaItem((int)EItemUpDateType.EIUT_QH, null, -1);
        Assert.Equal(19, data.GetAttr((int)EAttrType.EAT_Lvl));
        data.SetAttr((int)EAttrType.EAT_Lvl, 0);
        int extra = data.m_endAttr[0].m_iValid;
        sword.QianghuaItem((int)EItemUpDateType.EIUT_QH, null, -1);
        Assert.Equal(0, data.GetAttr((int)EAttrType.EAT_Lvl));
        Assert.Equal(extra, data.m_endAttr[0].m_iValid);

        // The absorb preview (IcCastXiShouUI) takes the absorbed item's data with the main item's
        // level, and keeps the larger set id of the two.
        p.BeginWrite();
        WriteItem(p, 11001, EIsType.EIS_Weapon, 5, 2, 1, 11, 16, 1);
        CIsObject main = ReadOne(p);
        p.BeginWrite();
        WriteItem(p, 11001, EIsType.EIS_Weapon, 1, 1, 1, 30, 40, 1);
        CIsObject absorbed = ReadOne(p);
        CIsObject preview = new CIsObject();
        Assert.True(preview.BCreateCzXiShouCobj(main, absorbed, main, 0));
        Assert.Equal(5, preview.QueryData().GetAttr((int)EAttrType.EAT_Lvl));
        Assert.Equal(2, preview.QueryData().GetAttr((int)EAttrType.EAT_TwinId));
        Assert.True(preview.BCreateCzXiShouCobj(main, absorbed, main, 99));
        Assert.Equal(2, preview.QueryData().GetAttr((int)EAttrType.EAT_TwinId));

        // Armour uses the armour table by type; a level beyond no table gives the base values.
        p.BeginWrite();
        WriteItem(p, 12002, EIsType.EIS_Armor, 4, 0, 1, 25, 60, 1);
        CIsObject armor = ReadOne(p);
        Assert.True(armor.QueryData().GetAttrNumTow(out v1, out v2, armor.QueryItem()));
        Assert.Equal(25 + 8, v1);
        Assert.Equal(60 + 8, v2);
    }

    [Fact]
    public void Shops_NpcShopTableMallCurrencyListsAndBagSlotsNeeded()
    {
        CItemManager items = World();
        Assert.True(items.LoadNpcShop(1));
        stNpcShop shop = items.GetNpcShop(1);
        Assert.Equal("General Store", shop.strShopName);
        Assert.Equal(3, shop.m_oAllItem.Count);
        Assert.Equal(12003, shop.m_oAllItem[3].iItemId);
        Assert.Equal(80, shop.m_oAllItem[3].iMoney);
        Assert.False(items.LoadNpcShop(99));

        Assert.Single(items.GetVipShopList(EShopMoneyType.EShopMoneyType_Coupon));
        Assert.Equal(2, items.GetVipShopList(EShopMoneyType.EShopMoneyType_Vip).Count);
        Assert.Null(items.GetVipShopList(EShopMoneyType.EShopMoneyType_Max));

        // A stack of potions takes one slot, swords one each, award ids none.
        Assert.Equal(1, items.GetNeedNum(13001, 10));
        Assert.Equal(3, items.GetNeedNum(11001, 3));
        Assert.Equal(0, items.GetNeedNum(15, 5));

        // The 80-gold gloves with 10 gold: the buy button sends nothing and says the gold is short.
        CGameWorld.MainRole().SetSaveAttr((int)EPlayerSaveAttr.EPSA_Money, 10);
        IcNpcShopPanelManager panel = new GameObject("npcshoppanel").AddComponent<IcNpcShopPanelManager>();
        GameObject[] buttons = new GameObject[8];
        for (int i = 0; i < buttons.Length; i++) buttons[i] = new GameObject("button" + i);
        TestWorld.SetField(panel, "m_allButtons", buttons);
        typeof(IcNpcShopPanelManager).GetMethod("InitButtons", System.Reflection.BindingFlags.Instance
            | System.Reflection.BindingFlags.NonPublic).Invoke(panel, null);
        panel.ClickNpcItem(shop.m_oAllItem[3], 0);
        CG_CmdPacket sent = CGameWorld.GetApp().MapNet.BeginWrite();
        EngineLoop.RunFrames(30);                           // half a second since the last click
        UIEventListener.Get(buttons[0], 0).onClickIndex(buttons[0], 0);
        Assert.Equal(0, sent.GetDataSize());
        Queue<string> shown = TestWorld.Field<Queue<string>>(CGameWorld.GetUIManager().MessageQueue, "mMessageQueue");
        Assert.Equal(new[] { "金币不足" }, shown);
    }

    [Fact]
    public void MallQuota_ListEndsAtMinusOneAndItsVersionIsKept()
    {
        CItemManager items = World();
        CG_CmdPacket p = new CG_CmdPacket();
        p.BeginWrite();
        p.WriteInt(42);
        for (short i = 1; i <= 2; i++)
        {
            p.WriteShort(i);
            p.WriteShort((short)(15000 + i));
            p.WriteInt(1);
            p.WriteInt(100 * i);
            p.WriteByte(3);
            p.WriteByte((sbyte)i);
            p.WriteByte((sbyte)EShopMoneyType.EShopMoneyType_Coupon);
            p.WriteInt(0);
        }
        p.WriteShort(-1);
        p.BeginRead();
        items.ReadLimitShopData(p);

        Assert.Equal(42, items.VipShopVersion);
        Assert.Equal(2, items.GetAllLimitShopData().Count);
        stVipShopData second = items.GetAllLimitShopData()[1];
        Assert.Equal(15002, second.m_iItemId);
        Assert.Equal(200, second.m_iNeedMoney);
        Assert.Equal(EShopMoneyType.EShopMoneyType_Coupon, second.m_iMoneyType);
    }
    [Fact]
    public void ItemData_UnknownExtraAttributesAreSkippedAndTheListStopsAtItsCap()
    {
        World();
        CG_CmdPacket p = new CG_CmdPacket();
        p.BeginWrite();
        // Eight extra attributes, one of them unknown: the unknown one still takes its four bytes,
        // and only EEA_COUNT are kept.
        WriteItem(p, 12002, EIsType.EIS_Armor, 1, 0, 2, 25, 60, 1,
            new short[] { 101, 5, 999, 9, 102, 21, 201, 6, 202, 22, 301, 7, 302, 23, 401, 8 });
        p.WriteShort(12345);                                // what follows the item
        CIsObject armor = ReadOne(p);
        CIsData data = armor.QueryData();
        Assert.Equal((int)EQUIP_END_ATTRS.EEA_COUNT, data.m_iCountEndAttr);
        Assert.Equal(101, data.m_endAttr[0].m_iId);
        Assert.Equal(102, data.m_endAttr[1].m_iId);
        Assert.Equal(21, data.m_endAttr[1].m_iValid);
        Assert.Equal(12345, p.ReadShort());

        // The same item read again keeps nothing of the first read.
        p.BeginWrite();
        WriteItem(p, 12002, EIsType.EIS_Armor, 0, 0, 1, 26, 61, 1);
        p.BeginRead();
        Assert.True(armor.ReadDataInfo(p));
        Assert.Equal(0, data.m_iCountEndAttr);
        Assert.Equal(0, data.GetAttr((int)EAttrType.EAT_Lvl));
        Assert.Equal(26, data.GetAttr((int)EAttrType.EAT_NumMax));
    }

    [Fact]
    public void Consignment_ListingReadsItsSellerFieldsAndItsItem()
    {
        World();
        CG_CmdPacket p = new CG_CmdPacket();
        p.BeginWrite();
        p.WriteByte(1);
        p.WriteByte(2);
        p.WriteInt(500);
        p.WriteInt(3600);
        p.WriteInt(77);
        p.WriteString("Bob");
        WriteItem(p, 13001, EIsType.EIS_HPBasic, 0, 0, 1, 0, 0, 20);
        p.BeginRead();
        IcConsignmentline.CargoData cargo = new IcConsignmentline.CargoData();
        cargo.Analysis(p);

        Assert.True(cargo.m_bMy);
        Assert.Equal(2, cargo.m_iStates);
        Assert.Equal(500, cargo.m_iPrices);
        Assert.Equal(3600, cargo.m_iTimeCounts);
        Assert.Equal("Bob", cargo.m_Name);
        Assert.Equal(77, cargo.m_cisObject.m_oData.m_iDataId);
        Assert.Equal("Small HP Potion", cargo.m_cisObject.Name);
        Assert.Equal(20, cargo.m_cisObject.QueryData().GetAttr((int)EAttrType.EAT_Num));

        // The consignment categories come from their table as a tree of parent and child rows.
        Assert.True(IcConsignmentline.ClassifyData());
    }
    [Fact]
    public void Equip_FromTheBackpackTakesTheSlotAndPutsTheOldPieceBack()
    {
        World();
        IcPlayer player = CGameWorld.MainRole();
        player.SetAttr((int)ERoleAttr.ERA_LEVEL, 10);
        CIsContainer pack = player.GetBackPack();
        CIsEquipmentBox box = player.GetEquipBox();
        CG_CmdPacket p = new CG_CmdPacket();
        p.BeginWrite();
        p.WriteShort(3);
        p.WriteInt(401);
        WriteItem(p, 11001, EIsType.EIS_Weapon, 0, 0, 1, 10, 15, 1);
        p.WriteInt(402);
        WriteItem(p, 11001, EIsType.EIS_Weapon, 0, 0, 2, 12, 18, 1);
        p.WriteInt(403);
        WriteItem(p, 12005, EIsType.EIS_Necklace, 0, 0, 3, 50, 0, 1);
        p.BeginRead();
        Assert.True(pack.ReadUpdate((int)EItemUpDateType.EIUT_Trip, p, (int)EItemContainer.ITEM_PACK));
        int atk = player.GetTmpAttr((int)ERoleAttr.ERA_Min_Atk);

        CIsObject first = pack.FindObject(401);
        Assert.True(box.GivePetItem(first, true, false));   // a try changes nothing
        Assert.NotNull(pack.FindObject(401));
        Assert.True(box.GivePetItem(first, false, false));
        Assert.Null(pack.FindObject(401));
        Assert.Same(first, box.FindPetItemByPort(EEquipPart.EEP_Weapon));
        Assert.Equal(atk + 10, player.GetTmpAttr((int)ERoleAttr.ERA_Min_Atk));

        // The second sword takes the slot; the first goes back to the backpack with its bonus.
        Assert.True(box.GivePetItem(pack.FindObject(402), false, false));
        Assert.Equal(402, box.FindPetItemByPort(EEquipPart.EEP_Weapon).m_oId);
        Assert.Same(first, pack.FindObject(401));
        Assert.Equal(atk + 12, player.GetTmpAttr((int)ERoleAttr.ERA_Min_Atk));

        // The necklace needs level 20.
        Assert.False(box.GivePetItem(pack.FindObject(403), false, false));
        Assert.NotNull(pack.FindObject(403));
        Assert.Null(box.FindPetItemByPort(EEquipPart.EEP_Necklace));
    }

    [Fact]
    public void Warehouse_ListFillsTheStorageSlotsAndMarksItsItems()
    {
        World();
        CIsContainer store = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_STORAGE);
        CG_CmdPacket p = new CG_CmdPacket();
        p.BeginWrite();
        p.WriteShort(2);
        p.WriteInt(501);
        WriteItem(p, 15002, EIsType.EIS_Stuff_ATTR, 0, 0, 3, 0, 0, 4);
        p.WriteInt(502);
        WriteItem(p, 12003, EIsType.EIS_Glove, 0, 0, 1, 5, 0, 1);
        p.BeginRead();
        Assert.True(store.ReadUpdate((int)EItemUpDateType.EIUT_Trip, p, (int)EItemContainer.ITEM_STORAGE));

        // 30 slots plus the bought ones; the items fill the first of them.
        Assert.Equal(30 + CGameWorld.MainRole().GetAddStoreCount(), store.GetWarehouseItemList().Count);
        Assert.Equal(501, store.GetWarehouseItemList()[0].m_oId);
        Assert.Equal(502, store.GetWarehouseItemList()[1].m_oId);
        Assert.Null(store.GetWarehouseItemList()[2]);
        Assert.Equal((int)EBagType.BGE_WARE, store.FindObject(501).m_oData.m_iEquidIn);
        Assert.Equal(4, store.Count(15002));

        // The same list sent again refills the storage slots.
        p.BeginRead();
        Assert.True(store.ReadUpdate((int)EItemUpDateType.EIUT_Trip, p, (int)EItemContainer.ITEM_STORAGE));
        Assert.Equal(502, store.GetWarehouseItemList()[1].m_oId);
    }

    // The item window's store button (IcWarehouse.Access): a potion and a sword may leave the bag
    // and go to the storage NPC's warehouse; a mount may not, and is refused.
    [Fact]
    public void Warehouse_APotionAndASwordAreStoredAndAMountIsRefused()
    {
        World();
        CIsContainer pack = CGameWorld.MainRole().GetBackPack();
        CG_CmdPacket p = TestWorld.Packet();
        p.WriteShort(3);
        p.WriteInt(701);
        WriteItem(p, 13001, EIsType.EIS_HPBasic, 0, 0, 1, 0, 0, 3);
        p.WriteInt(702);
        WriteItem(p, 11001, EIsType.EIS_Weapon, 1, 0, 1, 10, 15, 1);
        p.WriteInt(703);
        WriteItem(p, 12006, EIsType.EIS_Ride, 0, 0, 1, 10, 0, 1);
        p.BeginRead();
        Assert.True(pack.ReadUpdate((int)EItemUpDateType.EIUT_Trip, p, (int)EItemContainer.ITEM_PACK));
        IcRole keeper = CGameWorld.GetRoleManager().CreateRole(3001, 900);
        CGameWorld.GetRoleManager().AddRole(keeper);
        IcWarehouse.m_npcId = 3001;
        GameObject window = new GameObject("WarehouseUI");
        window.SetActive(false);
        IcWarehouse warehouse = window.AddComponent<IcWarehouse>();
        warehouse.m_WarehouseContainerUI = TestWorld.Widget<IcWarehouseContainerUI>("store", window);
        CNet net = CGameWorld.GetApp().MapNet;

        foreach (int id in new[] { 701, 702 })
        {
            CG_CmdPacket sent = net.BeginWrite();
            warehouse.Access(true, pack.FindObject(id));
            sent.BeginRead();
            Assert.Equal(1006, sent.ReadShort());
            Assert.Equal(1, sent.ReadSByte());
            Assert.Equal(id, sent.ReadInt());
            Assert.Equal(900, sent.ReadInt());
            Assert.Equal(1, sent.ReadByte());
            Assert.Equal(2, sent.ReadByte());
        }

        warehouse.Access(true, pack.FindObject(703));
        Queue<string> shown = TestWorld.Field<Queue<string>>(CGameWorld.GetUIManager().MessageQueue, "mMessageQueue");
        Assert.Equal(new[] { "该物品不能存仓库!" }, shown);
    }

    [Fact]
    public void Strengthen_TryNeedsARedWeaponWithPointsAndExpDistinctElfTearsAndTheMoney()
    {
        CItemManager items = World();
        IcPlayer player = CGameWorld.MainRole();
        CIsContainer pack = player.GetBackPack();
        CG_CmdPacket p = new CG_CmdPacket();
        p.BeginWrite();
        p.WriteShort(3);
        p.WriteInt(601);
        WriteItem(p, 11001, EIsType.EIS_Weapon, 2, 0, (sbyte)EIsQuality.EIS_Red, 10, 15, 1);
        p.WriteInt(602);
        WriteItem(p, 15001, EIsType.EIS_ELF_TEAR, 0, 0, 2, 0, 0, 3);
        p.WriteInt(603);
        WriteItem(p, 13001, EIsType.EIS_HPBasic, 0, 0, 1, 0, 0, 3);
        p.BeginRead();
        Assert.True(pack.ReadUpdate((int)EItemUpDateType.EIUT_Trip, p, (int)EItemContainer.ITEM_PACK));
        CIsData data = pack.FindObject(601).QueryData();
        data.SetAttr((int)EAttrType.E_BLingShi, 1);
        data.SetAttr((int)EAttrType.EAT_ChengZhangLvl, items.g_iChengZhangExp[2]);
        // Level 2 costs the third entry of the weapon enhancement table.
        player.SetSaveAttr((int)EPlayerSaveAttr.EPSA_Money, 3000);

        Assert.True(items.TryQiangHuaItem(601, -1, new int[] { 602, 0, 0, 0 }));
        Assert.False(items.TryQiangHuaItem(601, -1, new int[] { 602, 602, 0, 0 }));
        Assert.False(items.TryQiangHuaItem(601, -1, new int[] { 601, 0, 0, 0 }));
        Assert.False(items.TryQiangHuaItem(601, -1, new int[] { 603, 0, 0, 0 }));
        Assert.False(items.TryQiangHuaItem(601, -1, new int[] { 602, 0, 0 }));

        player.SetSaveAttr((int)EPlayerSaveAttr.EPSA_Money, 2999);
        Assert.False(items.TryQiangHuaItem(601, -1, new int[] { 0, 0, 0, 0 }));
        player.SetSaveAttr((int)EPlayerSaveAttr.EPSA_Money, 3000);
        Assert.True(items.TryQiangHuaItem(601, -1, new int[] { 0, 0, 0, 0 }));

        data.SetAttr((int)EAttrType.EAT_ChengZhangLvl, items.g_iChengZhangExp[2] - 1);
        Assert.False(items.TryQiangHuaItem(601, -1, new int[] { 0, 0, 0, 0 }));
        data.SetAttr((int)EAttrType.EAT_ChengZhangLvl, items.g_iChengZhangExp[2]);
        data.SetAttr((int)EAttrType.EAT_Star, (int)EIsQuality.EIS_Legend);
        Assert.False(items.TryQiangHuaItem(601, -1, new int[] { 0, 0, 0, 0 }));
    }

    // Each item request carries the sub-command CmdDefine gives its operation: a gem into an
    // extra-attribute slot and out of it (the inlay screen), a debris compound, and the NPC shop's
    // buy, which goes with the shop command as the other shops' buys do.
    [Fact]
    public void Requests_ItemOperationsAndTheNpcShopBuySendCmdDefinesCodes()
    {
        CItemManager items = World();
        CG_CmdPacket p = TestWorld.Packet();
        WriteItem(p, 12002, EIsType.EIS_Armor, 4, 0, 1, 25, 60, 1);
        CIsObject armor = ReadOne(p);
        armor.m_oId = 77;
        GameObject go = new GameObject("CrystalMosaicNew");
        go.SetActive(false);
        IcCrystalMosaicNew inlay = go.AddComponent<IcCrystalMosaicNew>();
        TestWorld.SetField(inlay, "m_cObj", armor);
        CNet net = CGameWorld.GetApp().MapNet;

        CG_CmdPacket sent = net.BeginWrite();
        inlay.XiangQian(30001);
        sent.BeginRead();
        Assert.Equal(CmdDefine.c2r_do_item, sent.ReadShort());
        Assert.Equal(CmdDefine.CMD_ITEM_JOINATTRSTONE, sent.ReadSByte());
        Assert.Equal(30001, sent.ReadInt());
        Assert.Equal(77, sent.ReadInt());

        sent = net.BeginWrite();
        inlay.ZhaiChu(1);
        sent.BeginRead();
        Assert.Equal(CmdDefine.c2r_do_item, sent.ReadShort());
        Assert.Equal(CmdDefine.CMD_ITEM_DROPATTRSTONE, sent.ReadSByte());
        Assert.Equal(77, sent.ReadInt());
        Assert.Equal(1, sent.ReadByte());

        sent = net.BeginWrite();
        CGameWorld.MainRole().CompoundItem(new CIsItem { m_iItemID = 25001, m_eType = EIsType.EIS_ITEM_DEBRIS, m_iVNum0 = 12002 });
        sent.BeginRead();
        Assert.Equal(CmdDefine.c2r_do_item, sent.ReadShort());
        Assert.Equal(CmdDefine.CMD_ITEM_COMPOUND, sent.ReadSByte());
        Assert.Equal(25001, sent.ReadInt());

        Assert.True(items.LoadNpcShop(1));
        go = new GameObject("NpcShop");
        go.SetActive(false);
        IcNpcShopPanelManager shop = go.AddComponent<IcNpcShopPanelManager>();
        TestWorld.SetField(shop, "m_iTypeId", 1);
        TestWorld.SetField(shop, "m_pShopItem", items.GetNpcShop(1).m_oAllItem[3]);
        sent = net.BeginWrite();
        // The confirmation box's OK answer.
        typeof(IcNpcShopPanelManager).GetMethod("SureBuy", System.Reflection.BindingFlags.Instance
            | System.Reflection.BindingFlags.NonPublic).Invoke(shop, new object[] { new object[0] });
        sent.BeginRead();
        Assert.Equal(CmdDefine.c2r_shop_item, sent.ReadShort());
        Assert.Equal(1, sent.ReadInt());
        Assert.Equal(CmdDefine.SHOP_BUY, sent.ReadSByte());
        Assert.Equal(3, sent.ReadShort());
    }
}
