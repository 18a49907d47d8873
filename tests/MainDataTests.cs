using System;
using System.Collections.Generic;
using System.Linq;
using bririnor;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// The tests share PlayerPrefs, ObscuredPrefs and MainData's lists.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MainDataTests
{
  // Each test starts as the example does, from clean stores; MainData.SelfInit() stands for the next start.
  public MainDataTests()
  {
    // A test may leave the scene at launching, where SelfInit leaves the lists alone, so every
    // test goes back to main.
    SceneManager.LoadScene("main");
    MainData.cleanPlayerPrefs();
  }

  /// <summary>
  /// Keeps the order, so lists of assets can be compared with arrays of names.
  /// </summary>
  static IEnumerable<string> names(IEnumerable<UnityEngine.Object> assets)
  {
    return assets.Select(asset => asset.name);
  }

  [Fact]
  public void StartUpLoadsTheShippedDataButNotInTheLaunchingScene()
  {
    // The cast makes Assert.Equal compare two plain ints.
    Assert.Equal(300, (int)MainData.coins);
    Assert.Equal(new[] { "poland" }, names(MainData.countryUnlockedList));
    Assert.Equal(new[] { "tap", "drone", "minigun" }, names(MainData.weaponSelectedList));
    Assert.Equal("poland", MainData.avatarCountry.name);
    Assert.Null(MainData.avatarDecoration);
    // The stub's Application.version is the running assembly's version, so this checks that
    // startup saved that version.
    Assert.Equal(Application.version, PlayerPrefs.GetString("version"));
    Assert.Equal("The emus won.", TextManager.texts["Emu"]);

    // The stub's quality level starts at 2, so reading 0 after SelfInit shows that the saved
    // graphic setting was applied.
    PlayerPrefs.SetInt("graphic", 0);
    MainData.SelfInit();
    Assert.Equal(0, QualitySettings.GetQualityLevel());

    // countryList is emptied first, so a null afterwards shows that SelfInit loaded nothing in the
    // launching scene.
    MainData.countryList = null;
    SceneManager.LoadScene("launching");
    MainData.SelfInit();
    Assert.Null(MainData.countryList);
  }

  [Fact]
  public void StatsAndFlagsAreKept()
  {
    // With nothing saved, the date reads as 1 January 1990.
    Assert.Equal(new DateTime(1990, 1, 1), MainData.newsNotificationDate);
    MainData.newsNotificationDate = new DateTime(2026, 12, 13, 10, 30, 0);
    MainData.gameTime = 1.5f;
    MainData.worldPeaceTime = 2.5f;
    MainData.problemSolves = 3;
    MainData.innocentKills = 4;
    MainData.developMode = true;
    ObscuredPrefs.SetBool("atlantis", true);

    // Only the day is kept: 10:30 is dropped and the date reads back as midnight.
    Assert.Equal(new DateTime(2026, 12, 13), MainData.newsNotificationDate);
    Assert.Equal(1.5f, MainData.gameTime);
    Assert.Equal(2.5f, MainData.worldPeaceTime);
    Assert.Equal(3, MainData.problemSolves);
    Assert.Equal(4, MainData.innocentKills);
    Assert.True(MainData.developMode);
    // hasCountry is true for a name that ObscuredPrefs holds as true; germany was never set.
    Assert.True(MainData.hasCountry("atlantis"));
    Assert.False(MainData.hasCountry("germany"));
  }

  [Fact]
  public void WhatIsUnlockedComesBackOnTheNextStart()
  {
    CountryData atlantis = MainData.countrySearchList["atlantis"];
    PlayerWeaponData drone = MainData.weaponList.Find(weapon => weapon.name == "drone");
    ObjectData tophat = MainData.decorationAllList.Find(decoration => decoration.name == "tophat");
    MainData.unlockCountry(atlantis);
    MainData.unlockWeapon(drone);
    MainData.unlockDecoration(tophat);
    MainData.unlockContent("map2");
    MainData.unlockGameMode("survival");
    MainData.unlockGameMode("zombie");

    MainData.SelfInit();
    // Unlocks are added after the default poland, in the order they were made.
    Assert.Equal(new[] { "poland", "atlantis" }, names(MainData.countryUnlockedList));
    // The weapon list starts empty, and reference equality holds because Resources caches each
    // asset by path and returns the same instance.
    Assert.Equal(new[] { drone }, MainData.weaponUnlockedList);
    Assert.Equal(new[] { tophat }, MainData.decorationUnlockedList);
    Assert.Contains("map2", MainData.contentUnlockedList);
    Assert.Contains("survival", MainData.unlockedGameModes);
    Assert.Contains("zombie", MainData.unlockedGameModes);
  }

  [Fact]
  public void DeveloperMenuUnlocksEverythingAndAddsCoins()
  {
    MainData.unlockAllCountrys();
    MainData.unlockAllWeapons();
    MainData.unlockAllDecorations();
    MainData.testAddCoins();

    MainData.SelfInit();
    // The coin total is the default 300 plus the 1000 from testAddCoins.
    Assert.Equal(3, MainData.countryUnlockedList.Count);
    Assert.Equal(MainData.weaponList, MainData.weaponUnlockedList);
    Assert.Equal(MainData.decorationAllList, MainData.decorationUnlockedList);
    Assert.Equal(1300, (int)MainData.coins);
  }

  [Fact]
  public void RandomLockedCountrySkipsUnlockedAndWithTheBasicPackExistingOnes()
  {
    // Without the receipt, only germany is left once poland and atlantis are unlocked.
    Assert.False(Purchaser.checkIfPurchased(Purchaser.ProductUnlockBasic));
    MainData.unlockCountry(MainData.countrySearchList["atlantis"]);
    for (int i = 0; i < 20; i++) Assert.Equal("germany", MainData.getRandomLockedCountry().name);

    MainData.cleanPlayerPrefs();
    Store.SetReceipt(Purchaser.ProductUnlockBasic, true);
    // With the basic pack bought and the unlocks cleared, atlantis is the only country offered, so
    // germany counts as a basic-pack country here.
    for (int i = 0; i < 20; i++) Assert.Equal("atlantis", MainData.getRandomLockedCountry().name);
    // Store receipts are static and outlive the test, so the receipt is withdrawn here.
    Store.SetReceipt(Purchaser.ProductUnlockBasic, false);

    MainData.unlockAllCountrys();
    Assert.Null(MainData.getRandomLockedCountry());
  }

  [Fact]
  public void RandomLockedHatSkipsUnlockedAndIconlessOnes()
  {
    MainData.unlockDecoration(MainData.decorationList.Find(decoration => decoration.name == "crown"));
    // With crown unlocked, tophat is the only hat offered; once it is unlocked too, the picker
    // gives null.
    for (int i = 0; i < 20; i++) Assert.Equal("tophat", MainData.getRandomLockedHat().name);

    MainData.unlockDecoration(MainData.getRandomLockedHat());
    Assert.Null(MainData.getRandomLockedHat());
  }

  [Fact]
  public void AvatarIsSavedAndLoadedByName()
  {
    MainData.avatarCountry = MainData.countrySearchList["atlantis"];
    MainData.avatarDecoration = MainData.decorationList[1];
    MainData.saveSelectedAvatar();

    MainData.SelfInit();
    Assert.Equal("atlantis", MainData.avatarCountry.name);
    // Assert.Same requires the very list entry, which holds because loads are cached by path.
    Assert.Same(MainData.decorationList[1], MainData.avatarDecoration);
  }

  [Fact]
  public void SelectedWeaponsAreSavedAndRead()
  {
    MainData.weaponSelectedList = MainData.weaponList.FindAll(weapon => weapon.name != "tap");
    MainData.saveSelectedWeapons();
    // The saved selection reads back as weapon names, in list order.
    Assert.Equal(new[] { "drone", "minigun" }, MainData.GetSelectedWeapons("main"));

    MainData.SelfInit();
    Assert.Equal(new[] { "drone", "minigun" }, names(MainData.weaponSelectedList));
  }

  [Fact]
  public void CoinsAreSaved()
  {
    MainData.earnCoin(50);
    MainData.SelfInit();
    Assert.Equal(350, (int)MainData.coins);

    // After coins is set to 7, earnCoin() with no amount must keep 7, so the default amount adds
    // nothing.
    MainData.coins = 7;
    MainData.earnCoin();
    MainData.SelfInit();
    Assert.Equal(7, (int)MainData.coins);
  }

  [Fact]
  public void TutorialsAreMarkedOneByOne()
  {
    // Marks are kept per key, so marking move leaves shoot unmarked.
    MainData.markShownTutor("move");
    Assert.True(MainData.didShowTutor("move"));
    Assert.False(MainData.didShowTutor("shoot"));
  }

  [Fact]
  public void RewardedAdsAllowThreeViewsADay()
  {
    // Three views are allowed and the fourth is refused; the times also survive SelfInit.
    for (int i = 0; i < 3; i++) Assert.True(MainData.RegisteradMovieTimes());
    Assert.False(MainData.RegisteradMovieTimes());

    MainData.SelfInit();
    Assert.Equal(3, MainData.adMovieTimes.Count);
    Assert.False(MainData.RegisteradMovieTimes());

    // Views dated yesterday no longer count toward today's three, so one more view is allowed.
    MainData.adMovieTimes = Enumerable.Repeat(DateTime.Today.AddDays(-1), 3).ToList();
    Assert.True(MainData.RegisteradMovieTimes());
  }

  [Fact]
  public void CountryBallIsDressedByWeight()
  {
    CountryBallBase ball = new CountryBallBase { country = MainData.countrySearchList["poland"] };
    var options = MainData.decorationList.Concat(ball.country.equips.Select(equip => equip.data)).ToList();
    // Each call adds one object, so twenty calls give twenty, each either a general decoration or
    // poland's own equipment.
    for (int i = 0; i < 20; i++) MainData.setRandomDecorationOnCountry(ball);
    Assert.Equal(20, ball.objects.Count);
    Assert.All(ball.objects, worn => Assert.Contains(worn, options));

    ball = new CountryBallBase { country = MainData.countrySearchList["germany"] };
    MainData.setRandomEquipmentOnCountry(ball);
    // germany receives all of equipmentList, in order.
    Assert.Equal(MainData.equipmentList, ball.objects);

    WeightedRandom<string> random = new WeightedRandom<string>();
    random.AddRange(new[] { "a", "b" }, item => 1f);
    // Set replaces a's weight with 0, so the total is 1 and a is skipped; b's weight of 1 brings
    // any pick in [0,1) below zero, so b is always picked.
    random.Set("a", 0f);
    for (int i = 0; i < 20; i++) Assert.Equal("b", random.GetRandom());
  }

  [Fact]
  public void ResetBringsBackTheDefaults()
  {
    MainData.unlockAllCountrys();
    MainData.earnCoin(5);
    MainData.markShownTutor("move");

    // Resetting drops the unlocks, the earned coins and the tutorial marks, and restores the
    // defaults.
    MainData.cleanPlayerPrefs();
    Assert.Equal(new[] { "poland" }, names(MainData.countryUnlockedList));
    Assert.Equal(300, (int)MainData.coins);
    Assert.False(MainData.didShowTutor("move"));
  }
}
