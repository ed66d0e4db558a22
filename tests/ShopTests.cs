/*
 * Walks from ModePanel into the shop with keyboard and pad presses, then checks the shop's tabs,
 * the equip menu and strengthening. Results are checked against the Bag's static values and the
 * gamedata.xml file that the game writes into the test's own save folder. toModePanel boots the
 * scenes, openShop opens the shop with A, nextTab turns one tab, and select confirms with the
 * pad's Start. The text and on helpers read a UILabel's text or a UIToggle's value at a path under
 * a panel. saved returns the whole save file, so tests can see that a change was written.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop from ModePanel: items (J14), recharge (J15, J8), equipment (J16), the equip menu (J17) and
/// strengthening (J18).
/// </summary>
public class ShopTests : GameTest {
	/// <summary>
	/// The path prefix for list entries, joined with names such as Item01 or Item02/Label.
	/// </summary>
	const string list = "ShopPanel/Panel/ShopList/";

	void toModePanel() {
		Scenes.boot();
		Host.run(3f);
		press(KeyCode.Return);
		Host.run(2f);
	}

	/// <summary>
	/// L1 (keyboard A) on ModePanel; the shop opens on its items tab.
	/// </summary>
	static ShopPanel openShop() {
		press(KeyCode.A);
		Host.run(1f);
		return ShopPanel.instance;
	}

	/// <summary>
	/// The pad's Start: Return is read while held, so it would reach the panel underneath again.
	/// </summary>
	static void select() {
		press(KeyCode.JoystickButton7);
	}

	/// <summary>
	/// L1 (keyboard A) turns the shop to its next tab.
	/// </summary>
	static void nextTab() {
		press(KeyCode.A);
		Host.run(0.5f);
	}

	static string text(Component panel, string path) {
		return panel.transform.Find(path).GetComponent<UILabel>().text;
	}

	static bool on(Component panel, string path) {
		return panel.transform.Find(path).GetComponent<UIToggle>().value;
	}

	/// <summary>
	/// Reads only this test's own save folder, so saves from other tests never show up here.
	/// </summary>
	string saved() {
		return File.ReadAllText(Path.Combine(saveDir, "gamedata.xml"));
	}

	[Fact]
	public void itemsAreBoughtByCountIntoTheBagAndSaved() {
		toModePanel();
		Bag.gold = 200;
		ShopPanel shop = openShop();
		Assert.Equal("魔法药水", text(shop, list + "Item02/Label"));
		press(KeyCode.RightArrow);
		Assert.True(on(shop, list + "Item02") && !on(shop, list + "Item01"));
		select();
		// Two Up presses raise the count in the count panel from 1 to 3. Three items take 200 down
		// to 80, so each costs 40.
		press(KeyCode.UpArrow);
		press(KeyCode.UpArrow);
		select();
		Host.run(0.5f);
		Assert.Equal(80, Bag.gold);
		Assert.Equal(3, Bag.findByType(ItemType.Mp).count);
		Assert.Equal("x3", text(shop, "Bag/BagList/Item00/Label"));
		Assert.Contains("<gold>80</gold>", saved());
	}

	[Fact]
	public void typedCountsAreHeldTo1To100AndShortGoldTurnsToRecharge() {
		toModePanel();
		Bag.gold = 100;
		ShopPanel shop = openShop();
		select();
		UIInput input = ShopBuyCountPanel.instance.transform.Find("Input").GetComponent<UIInput>();
		// Typed counts are clamped on assignment: 150 reads back as 100, and 0 as 1.
		input.value = "150";
		Assert.Equal("100", input.value);
		input.value = "0";
		Assert.Equal("1", input.value);
		// An emptied field confirms the count last shown.
		input.value = "";
		select();
		Host.run(0.5f);
		Assert.False(UIContainer.getInstance().isPanelActive("ShopBuyCountPanel"));
		// The single Hp item took 50 of the 100 gold.
		Assert.Equal(1, Bag.findByType(ItemType.Hp).count);
		Assert.Equal(50, Bag.gold);
		select();
		input = ShopBuyCountPanel.instance.transform.Find("Input").GetComponent<UIInput>();
		// Three more would cost 150 with only 50 left, so a message appears instead and no gold is
		// spent.
		input.value = "3";
		select();
		Assert.Equal("金币不足，请充值", text(MessagePanel.instance, "TitleLabel"));
		Assert.Equal(50, Bag.gold);
		// Confirming the message turns the shop to the recharge tab: Flag3 is on, Flag1 is off,
		// and the list shows the gold offers.
		select();
		Host.run(0.5f);
		Assert.Equal("100金币", text(shop, list + "Item01/Label"));
		Assert.True(on(shop, "TitleLabel/Grid/Flag3") && !on(shop, "TitleLabel/Grid/Flag1"));
	}

	[Fact]
	public void rechargeIsUnpaidUnlessTheServiceAnswersPaid() {
		toModePanel();
		ShopPanel shop = openShop();
		// Two tab turns from the items tab reach the recharge tab.
		nextTab();
		nextTab();
		select();
		Host.run(0.5f);
		// With no paid answer set, the payment is reported failed and gold stays at 0.
		Assert.Equal("支付失败，请联系客服！", text(MessagePanel.instance, "TitleLabel"));
		Assert.Equal(0, Bag.gold);
		select();
		Host.run(0.5f);

		// The next payment comes back paid, so 100 gold is added, shown in GoldLabel and saved.
		Vxinyou.SdkUtil.answerNextPaymentPaid();
		select();
		Host.run(0.5f);
		Assert.Equal("支付(1元)成功,现有金币:100", text(MessagePanel.instance, "TitleLabel"));
		Assert.Equal(100, Bag.gold);
		Assert.Equal("100", text(shop, "GoldLabel/Value"));
		Assert.Contains("<gold>100</gold>", saved());
	}

	[Fact]
	public void rechargeIsAnsweredAfterAReturnToTheTitle() {
		toModePanel();
		openShop();
		// The first Escape closes the shop.
		press(KeyCode.Escape);
		Host.run(0.5f);
		// A new title screen registers itself for the payment service's messages.
		press(KeyCode.Escape);
		Host.run(3f);
		press(KeyCode.Return);
		Host.run(2f);
		// The kept shop opens at once, and the A still held turns it to the equipment tab.
		ShopPanel shop = openShop();
		nextTab();
		Assert.Equal(2, shop.type);
		select();
		Host.run(0.5f);
		Assert.Equal("支付失败，请联系客服！", text(MessagePanel.instance, "TitleLabel"));
	}

	[Fact]
	public void equipmentIsPreviewedBoughtAndEquipped() {
		toModePanel();
		Bag.gold = 1000;
		ShopPanel shop = openShop();
		nextTab();
		// The equipment tab shows a preview model that carries the weapon under Model3.
		Assert.NotNull(GameObject.Find("Model3/Player/body/weapon1"));
		Assert.Equal("[ee4444]未购买[-]", text(shop, list + "Item01/Status"));
		select();
		// The first equipment entry costs 300, leaving 700 of the 1000.
		Assert.Equal("购买【铁爪】，需要花费 300金币。", text(MessagePanel.instance, "TitleLabel"));
		select();
		Host.run(0.5f);
		Assert.Equal(700, Bag.gold);
		Assert.Equal("[5555ee]未装备[-]", text(shop, list + "Item01/Status"));

		// Selecting a bought item opens EquipMenuPanel, and its first option equips it.
		select();
		Assert.Equal("装备", text(EquipMenuPanel.instance, "Grid/Option01/Label"));
		select();
		Host.run(0.5f);
		Assert.Equal("[44ee44]已装备[-]", text(shop, list + "Item01/Status"));
		Assert.Equal("80", text(shop, "CharacterPanel/AttackValue"));
		// Each saved equipment entry reads id, equip flag, equip_vocation and qianghua, in the
		// order of setEquipEquiped's arguments; the strengthening test's change from 1,True,1,9 to
		// 1,True,1,10 bears this out.
		Assert.Contains("<string>1,True,1,1</string>", saved());
	}

	[Fact]
	public void equippingSwapsTheSameSlotAndGearServesOneCareerAtATime() {
		toModePanel();
		ShopPanel shop = openShop();
		// Item 1 is equipped and 2 is only bought, so equipping 2 below shows that the two share a
		// slot. Item 11 is equipped for career 2.
		Bag.setEquipBuyed("1");
		Bag.setEquipEquiped("1", true, 1, 1);
		Bag.setEquipBuyed("2");
		Bag.setEquipBuyed("11");
		Bag.setEquipEquiped("11", true, 2, 1);
		nextTab();
		// RightArrow moves to Item02. The first select opens the menu and the second equips.
		press(KeyCode.RightArrow);
		select();
		select();
		Host.run(0.5f);
		Assert.False(Bag.findEquipById("1").equip);
		Assert.Equal("[5555ee]未装备[-]", text(shop, list + "Item01/Status"));
		Assert.Equal("[44ee44]已装备[-]", text(shop, list + "Item02/Status"));
		Assert.Contains("<string>2,True,1,1</string>", saved());

		press(KeyCode.RightArrow);
		// Item03 is item 11, held by career 2, so it shows as occupied and refuses to equip; its
		// equip_vocation stays 2.
		Assert.Equal("[222222]已占用[-]", text(shop, list + "Item03/Status"));
		select();
		// Strengthening is for weapons only, so the cursor stays on the first option.
		press(KeyCode.DownArrow);
		Assert.True(on(EquipMenuPanel.instance, "Grid/Option01") && !on(EquipMenuPanel.instance, "Grid/Option02"));
		select();
		Host.run(0.5f);
		Assert.Equal("【生命护符】已被占用，请先卸下！", text(MessagePanel.instance, "TitleLabel"));
		Assert.Equal(2, Bag.findEquipById("11").equip_vocation);
	}

	[Fact]
	public void strengtheningTakesTheGoldAndRaisesTheLevelOnASuccessfulRoll() {
		toModePanel();
		Bag.gold = 200;
		openShop();
		Bag.setEquipBuyed("1");
		// A level 9 weapon, equipped for career 1.
		Bag.setEquipEquiped("1", true, 1, 9);
		nextTab();
		select();
		press(KeyCode.DownArrow);
		select();
		Host.run(0.5f);
		QiangHuaPanel panel = QiangHuaPanel.instance;
		// At level 9 the panel shows +13 attack, a cost of 60 gold and a 40% chance.
		Assert.Equal("+13", text(panel, "Panel1/Attribute/Value"));
		Assert.Equal("60", text(panel, "GoldLabel"));
		Assert.Equal("40%", text(panel, "Ratio/Value"));

		// Rolls 0.91, above the 40% chance, then 0.16.
		Random.seed = 8;
		select();
		Assert.Equal("强化失败，请继续努力！", text(panel, "TipsPanel/Label"));
		Assert.Equal(9, Bag.findEquipById("1").qianghua);
		// A failed roll still costs 60: 200 drops to 140. The success takes 60 more, down to 80,
		// and raises the level from 9 to 10.
		Assert.Equal(140, Bag.gold);
		select();
		Assert.Equal("强化成功！", text(panel, "TipsPanel/Label"));
		Assert.Equal(10, Bag.findEquipById("1").qianghua);
		Assert.Equal(80, Bag.gold);
		// After reaching level 10, the strengthen button is hidden.
		Assert.False(panel.transform.Find("QiangHuaButton").gameObject.activeSelf);
		Assert.Contains("<string>1,True,1,10</string>", saved());
	}

	[Fact]
	public void aReopenedShopListsTheBagOnceAndL2WithoutAModelDoesNothing() {
		toModePanel();
		// Two Hp potions make a single stack in the bag.
		Bag.updateCount(ItemType.Hp, 2);
		ShopPanel shop = openShop();
		// L2 turns the preview model, which the items tab does not have.
		press(KeyCode.Q);
		press(KeyCode.Escape);
		Host.run(0.5f);
		openShop();
		// Reopening the shop must not add the bag entries a second time, so the list holds one
		// child for the one stack.
		Assert.Equal(1, shop.transform.Find("Bag/BagList").childCount);
	}
}
