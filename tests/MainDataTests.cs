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
    SceneManager.LoadScene("main");
    MainData.cleanPlayerPrefs();
  }

  static IEnumerable<string> names(IEnumerable<UnityEngine.Object> assets)
  {
    return assets.Select(asset => asset.name);
  }

  [Fact]
  public void StartUpLoadsTheShippedDataButNotInTheLaunchingScene()
  {
    Assert.Equal(300, (int)MainData.coins);
    Assert.Equal(new[] { "poland" }, names(MainData.countryUnlockedList));
    Assert.Equal(new[] { "tap", "drone", "minigun" }, names(MainData.weaponSelectedList));
    Assert.Equal("poland", MainData.avatarCountry.name);
    Assert.Null(MainData.avatarDecoration);
    Assert.Equal(Application.version, PlayerPrefs.GetString("version"));
    Assert.Equal("The emus won.", TextManager.texts["Emu"]);

    PlayerPrefs.SetInt("graphic", 0);
    MainData.SelfInit();
    Assert.Equal(0, QualitySettings.GetQualityLevel());

    MainData.countryList = null;
    SceneManager.LoadScene("launching");
    MainData.SelfInit();
    Assert.Null(MainData.countryList);
  }

  [Fact]
  public void SelectedWeaponsAreSavedAndRead()
  {
    MainData.weaponSelectedList = MainData.weaponList.FindAll(weapon => weapon.name != "tap");
    MainData.saveSelectedWeapons();
    Assert.Equal(new[] { "drone", "minigun" }, MainData.GetSelectedWeapons("main"));

    MainData.SelfInit();
    Assert.Equal(new[] { "drone", "minigun" }, names(MainData.weaponSelectedList));
  }
}
