/*
 * Holds the game's persistent state as statics: counters, settings, coins, unlock lists, avatar
 * choice and ad-watch dates, backed by PlayerPrefs and ObscuredPrefs. SelfInit drains initProcess
 * at load. initProcess loads the country, weapon, decoration and equipment catalogs from
 * Resources, then turns saved name lists back into object lists by matching asset names. Each
 * unlock method appends to its in-memory list and rewrites the whole joined list to prefs. Most
 * members use the static lists, which stay null until initProcess has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using bririnor;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class MainData : MonoBehaviour
{

  public static float talkSpeed = 5f;

  /// <summary>
  /// Saved as "yyyy-M-d", so the time of day is dropped; a date that was never saved reads back as
  /// 1990-01-01.
  /// </summary>
  public static System.DateTime newsNotificationDate
  {
    get
    {
      return System.DateTime.Parse(ObscuredPrefs.GetString("newsNotificationDate", "1990-01-01"));
    }
    set
    {
      ObscuredPrefs.SetString("newsNotificationDate", value.ToString("yyyy-M-d"));
    }
  }

  public enum GameOverType
  {
    Unknown,
    NotEnoughPopulation,
    TooDepressive,
    PlayerDamageTooMuch,
    Obesity,
    Emu,
    WallDestroy,
    YouKillUS,
  }

  /// <summary>
  /// These counters read and write prefs on every access, so an update such as gameTime += delta
  /// goes straight to storage.
  /// </summary>
  public static float gameTime
  {
    get
    {
      return ObscuredPrefs.GetFloat("gameTime", 0f);
    }
    set
    {
      ObscuredPrefs.SetFloat("gameTime", value);
    }
  }

  public static float worldPeaceTime
  {
    get
    {
      return ObscuredPrefs.GetFloat("worldPeaceTime", 0f);
    }
    set
    {
      ObscuredPrefs.SetFloat("worldPeaceTime", value);
    }
  }

  public static int problemSolves
  {
    get
    {
      return ObscuredPrefs.GetInt("problemSolves", 0);
    }
    set
    {
      ObscuredPrefs.SetInt("problemSolves", value);
    }
  }

  public static int innocentKills
  {
    get
    {
      return ObscuredPrefs.GetInt("innocentKills", 0);
    }
    set
    {
      ObscuredPrefs.SetInt("innocentKills", value);
    }
  }

  public static bool developMode
  {
    get
    {
      return ObscuredPrefs.GetBool("developMode", false);
    }
    set
    {
      ObscuredPrefs.SetBool("developMode", value);
    }
  }

  /// <summary>
  /// Returns the saved weapon names, not objects, falling back to the three default names; the
  /// result is the same for any scene value.
  /// </summary>
  public static string[] GetSelectedWeapons(string scene)
  {

    string[] weapons = ObscuredPrefs.GetString("selected_weapons", "tap,drone,minigun").Split(',');
    return weapons;
  }

  /// <summary>
  /// Needs countrySearchList and decorationList, so initProcess calls this only after building
  /// both; a saved country name missing from the dictionary makes the indexer throw.
  /// </summary>
  public static void loadSelectedAvatar()
  {
    var countryKey = PlayerPrefs.GetString("avatarCountry", "poland");
    avatarCountry = countrySearchList[countryKey];

    var decoKey = PlayerPrefs.GetString("avatarDecoration", "");
    avatarDecoration = decorationList.Find(obj => { return decoKey == obj.name; });
  }

  /// <summary>
  /// A null country is stored as "poland" and a null decoration as an empty name, so
  /// loadSelectedAvatar reads them back as poland and no match.
  /// </summary>
  public static void saveSelectedAvatar()
  {
    PlayerPrefs.SetString("avatarCountry", avatarCountry == null ? "poland" : avatarCountry.name);
    PlayerPrefs.SetString("avatarDecoration", avatarDecoration == null ? "" : avatarDecoration.name);
  }

  /// <summary>
  /// Starts from every country in both lists and removes the unlocked ones; with the basic pack
  /// bought, countries flagged existing are also removed.
  /// </summary>
  public static CountryData getRandomLockedCountry()
  {
    List<CountryData> lockedCountryList = new List<CountryData>();
    lockedCountryList.AddRange(countryList);
    lockedCountryList.AddRange(countryExtraList);

    print(countryUnlockedList);
    bool hasBasicPack = Purchaser.checkIfPurchased(Purchaser.ProductUnlockBasic);
    for (int i = 0; i < lockedCountryList.Count; i++)
    {
      if (countryUnlockedList.Contains(lockedCountryList[i]) || (hasBasicPack && lockedCountryList[i].existing))
      {
        // Stepping i back after RemoveAt rechecks the slot the next item shifted into: for [A,B,C]
        // with A unlocked, A goes, i returns to 0 and B is checked.
        lockedCountryList.RemoveAt(i);
        i--;
      }
    }
    // Returns null when every country is unlocked or covered by the pack.
    if (lockedCountryList.Count == 0) return null;
    return lockedCountryList[UnityEngine.Random.Range(0, lockedCountryList.Count)];
  }

  public static ObjectData getRandomLockedHat()
  {
    List<ObjectData> lockedHatList = new List<ObjectData>();

    foreach (ObjectData data in decorationAllList)
    {
      // Only decorations that have an icon can be drawn.
      if (!decorationUnlockedList.Contains(data) && data.icon)
      {
        lockedHatList.Add(data);
      }
    }
    if (lockedHatList.Count == 0) return null;
    return lockedHatList[UnityEngine.Random.Range(0, lockedHatList.Count)];
  }

  public static void unlockContent(string content)
  {
    // Before initProcess has built the list, the unlock is dropped without being saved.
    if (contentUnlockedList == null) return;
    if (!contentUnlockedList.Contains(content))
    {
      contentUnlockedList.Add(content);

      string value = string.Join(",", contentUnlockedList.ToArray());
      ObscuredPrefs.SetString("unlocked_contents", value);
    }
  }

  /// <summary>
  /// Each unlock helper skips items already in its list, then rewrites the full saved list.
  /// </summary>
  public static void unlockDecoration(ObjectData decoration)
  {
    if (!decorationUnlockedList.Contains(decoration))
    {
      decorationUnlockedList.Add(decoration);
      saveUnlockDecoration();
    }
  }

  public static void unlockCountry(CountryData country)
  {
    if (!countryUnlockedList.Contains(country))
    {
      countryUnlockedList.Add(country);
      saveUnlockCountry();
    }
  }

  public static void unlockWeapon(PlayerWeaponData weapon)
  {
    if (!weaponUnlockedList.Contains(weapon))
    {
      weaponUnlockedList.Add(weapon);
      saveUnlockWeapon();
    }
  }

  /// <summary>
  /// Items are saved by asset name and matched by name on load, so renaming an asset drops it from
  /// the unlocked set.
  /// </summary>
  public static void saveUnlockWeapon()
  {
    List<string> idList = new List<string>();
    foreach (PlayerWeaponData data in weaponUnlockedList)
    {
      idList.Add(data.name);
    }
    string value = string.Join(",", idList.ToArray());
    print(value);
    ObscuredPrefs.SetString("unlocked_weapons", value);
  }

  public static void saveUnlockCountry()
  {
    List<string> idList = new List<string>();
    foreach (CountryData data in countryUnlockedList)
    {
      idList.Add(data.name);
    }
    string value = string.Join(",", idList.ToArray());
    ObscuredPrefs.SetString("unlocked_countrys", value);
  }

  public static void saveUnlockDecoration()
  {
    List<string> idList = new List<string>();
    foreach (ObjectData data in decorationUnlockedList)
    {
      idList.Add(data.name);
    }
    string value = string.Join(",", idList.ToArray());
    ObscuredPrefs.SetString("unlocked_decorations", value);
  }

  public static void saveSelectedWeapons()
  {
    List<string> idList = new List<string>();
    foreach (PlayerWeaponData data in weaponSelectedList)
    {
      idList.Add(data.name);
    }
    string value = string.Join(",", idList.ToArray());
    ObscuredPrefs.SetString("selected_weapons", value);
  }

  public static List<string> unlockedGameModes;

  public static List<CountryData> countryList;
  public static List<CountryData> countryExtraList;
  public static List<CountryData> countryUnlockedList;

  public static List<ObjectData> decorationUnlockedList;

  public static List<PlayerWeaponData> weaponList;
  public static List<PlayerWeaponData> weaponUnlockedList;
  public static List<PlayerWeaponData> weaponSelectedList;
  /// <summary>
  /// Keyed by a string to lists of weapons; nothing in this class reads or fills it.
  /// </summary>
  public static Dictionary<string, List<PlayerWeaponData>> weaponSelectedDict;

  /// <summary>
  /// Maps asset names from both country folders to their data, for lookups of saved names.
  /// </summary>
  public static Dictionary<string, CountryData> countrySearchList;
  public static List<ObjectData> decorationList;
  public static List<ObjectData> equipmentList;
  /// <summary>
  /// The decorations from "decoration" followed by those from "decoration_out".
  /// </summary>
  public static List<ObjectData> decorationAllList;

  public static CountryData avatarCountry;
  public static ObjectData avatarDecoration;

  public static List<string> contentUnlockedList;

  /// <summary>
  /// Dates of recent rewarded-ad views; RegisteradMovieTimes keeps at most three.
  /// </summary>
  public static List<System.DateTime> adMovieTimes;

  public static ObscuredInt coins;

  public static GameOverType gameoverType;
  public static bool gameoverPreview;
  public static System.Action gameoverPreviewFallback;

  public static SettingData settingData;

  /// <summary>
  /// Runs when the runtime loads, unless the active scene is "launching". Draining the enumerator
  /// runs every step in one call and ignores the yields.
  /// </summary>
  [RuntimeInitializeOnLoadMethod]
  public static void SelfInit()
  {
    if (SceneManager.GetActiveScene().name == "launching") return;

    IEnumerator e = initProcess();
    while (e.MoveNext()) { }
  }

  /// <summary>
  /// Each version part is weighted by 0.01 to the power of its index, so "1.2.3" gives 1 + 0.02 +
  /// 0.0003 = 1.0203. The two numbers are only printed, and a part that is not numeric makes
  /// float.Parse throw.
  /// </summary>
  public static IEnumerator initProcess()
  {
    string localVersionString = PlayerPrefs.GetString("version", "0");
    string newVersionString = Application.version;
    string[] numberLocal = localVersionString.Split(new char[] { '.' });
    string[] numberNew = newVersionString.Split(new char[] { '.' });

    float localNumber = 0;
    for (int i = 0; i < numberLocal.Length; i++)
    {
      localNumber += float.Parse(numberLocal[i]) * Mathf.Pow(0.1f, i * 2);
    }
    float newNumber = 0;
    for (int i = 0; i < numberNew.Length; i++)
    {
      newNumber += float.Parse(numberNew[i]) * Mathf.Pow(0.1f, i * 2);
    }
    print("version compare: " + localNumber + "->" + newNumber);

    // The stored version is replaced before anything else loads, so the previous value is read
    // only on this line's first run after an update.
    PlayerPrefs.SetString("version", newVersionString);

    // The yields let a coroutine runner spread loading over frames.
    yield return null;
    settingData = new SettingData();
    settingData.initGraphic();

    yield return null;
    unlockedGameModes = new List<string>();
    // A missing key counts as "main", both for this check and for the read below, so a first launch
    // starts with the main mode unlocked.
    if (!string.IsNullOrEmpty(ObscuredPrefs.GetString("unlockedGameModes", "main")))
    {
      string[] list = ObscuredPrefs.GetString("unlockedGameModes", "main").Split('#');
      for (int i = 0; i < list.Length; i++)
      {
        unlockedGameModes.Add(list[i]);
      }
    }

    countryList = new List<CountryData>();
    countryList.AddRange(Resources.LoadAll<CountryData>("country"));

    yield return null;
    countryExtraList = new List<CountryData>();
    countryExtraList.AddRange(Resources.LoadAll<CountryData>("country_out"));

    yield return null;
    weaponList = new List<PlayerWeaponData>();
    weaponList.AddRange(Resources.LoadAll<PlayerWeaponData>("weapon"));

    yield return null;
    decorationList = new List<ObjectData>();
    decorationList.AddRange(Resources.LoadAll<ObjectData>("decoration"));

    yield return null;
    decorationAllList = new List<ObjectData>();
    decorationAllList.AddRange(decorationList);
    decorationAllList.AddRange(Resources.LoadAll<ObjectData>("decoration_out"));

    yield return null;
    equipmentList = new List<ObjectData>();
    equipmentList.AddRange(Resources.LoadAll<ObjectData>("equipment"));

    yield return null;
    adMovieTimes = new List<System.DateTime>();
    if (!string.IsNullOrEmpty(ObscuredPrefs.GetString("adMovieTimes", string.Empty)))
    {
      string[] times = ObscuredPrefs.GetString("adMovieTimes", string.Empty).Split('#');
      for (int i = 0; i < times.Length; i++)
      {
        adMovieTimes.Add(System.DateTime.Parse(times[i]));
      }
    }

    // A new player starts with 300 coins.
    coins = ObscuredPrefs.GetInt("coins", 300);

    //load weapons
    yield return null;
    // Unlocked weapons follow weaponList order, not saved order, and a name saved twice is added
    // once.
    string[] weaponIds = ObscuredPrefs.GetString("unlocked_weapons").Split(',');
    weaponUnlockedList = new List<PlayerWeaponData>();
    foreach (PlayerWeaponData weapon in weaponList)
    {
      foreach (string id in weaponIds)
      {
        if (id == weapon.name)
        {
          weaponUnlockedList.Add(weapon);
          break;
        }
      }
    }

    yield return null;
    // Keeps the saved order; a name with no matching weapon adds a null entry.
    string[] selId = ObscuredPrefs.GetString("selected_weapons", "tap,drone,minigun").Split(',');
    weaponSelectedList = new List<PlayerWeaponData>();
    foreach (string id in selId)
    {
      weaponSelectedList.Add(weaponList.Find(obj => { return obj.name == id; }));
    }

    yield return null;
    countrySearchList = new Dictionary<string, CountryData>();
    foreach (CountryData data in countryList)
    {
      // Dictionary.Add throws if the same name appears in both country folders.
      countrySearchList.Add(data.name, data);
    }
    foreach (CountryData data in countryExtraList)
    {
      countrySearchList.Add(data.name, data);
    }
    // Runs here because it needs the dictionary just built.
    loadSelectedAvatar();

    yield return null;
    countryUnlockedList = new List<CountryData>();
    string[] countryIds = ObscuredPrefs.GetString("unlocked_countrys").Split(',');
    foreach (string id in countryIds)
    {
      CountryData data;
      countrySearchList.TryGetValue(id, out data);
      if (data != null)
        countryUnlockedList.Add(data);
    }
    // Poland is always unlocked; this throws if no country asset is named "poland".
    if (!countryUnlockedList.Contains(countrySearchList["poland"])) countryUnlockedList.Add(countrySearchList["poland"]);

    yield return null;
    decorationUnlockedList = new List<ObjectData>();
    string[] decos = ObscuredPrefs.GetString("unlocked_decorations").Split(',');
    foreach (string decoration in decos)
    {
      ObjectData data = decorationAllList.Find(obj => { return obj.name == decoration; });
      if (data != null)
        decorationUnlockedList.Add(data);
    }

    yield return null;
    contentUnlockedList = new List<string>();
    // Every piece of the split string is added as is.
    contentUnlockedList.AddRange(ObscuredPrefs.GetString("unlocked_contents").Split(','));

    Debug.Log("load flags: " + MainData.countryList.Count);

    yield return null;
    // Text setup runs last, and one yield is passed on for each of its steps.
    IEnumerator e = TextManager.initProcess();
    while (e.MoveNext()) yield return null;
  }

  /// <summary>
  /// Wipes both stores and rebuilds every list from defaults; while the "launching" scene is
  /// active, SelfInit returns early and nothing is rebuilt.
  /// </summary>
  public static void cleanPlayerPrefs()
  {
    PlayerPrefs.DeleteAll();
    ObscuredPrefs.DeleteAll();
    MainData.SelfInit();
  }

  public static void testAddCoins()
  {
    earnCoin(1000);
  }

  /// <summary>
  /// Clearing first keeps the list free of duplicates; then everything in both country lists is
  /// added and saved.
  /// </summary>
  public static void unlockAllCountrys()
  {
    if (countryUnlockedList != null)
    {
      countryUnlockedList.Clear();
    }
    else
    {
      countryUnlockedList = new List<CountryData>();
    }

    foreach (CountryData data in MainData.countryList)
    {
      MainData.countryUnlockedList.Add(data);
    }
    foreach (CountryData data in MainData.countryExtraList)
    {
      MainData.countryUnlockedList.Add(data);
    }
    MainData.saveUnlockCountry();
  }

  public static void unlockAllWeapons()
  {
    if (weaponUnlockedList != null)
    {
      weaponUnlockedList.Clear();
    }
    else
    {
      weaponUnlockedList = new List<PlayerWeaponData>();
    }
    foreach (PlayerWeaponData data in MainData.weaponList)
    {
      MainData.weaponUnlockedList.Add(data);
    }
    MainData.saveUnlockWeapon();
  }

  public static void unlockAllDecorations()
  {
    if (decorationUnlockedList != null)
    {
      decorationUnlockedList.Clear();
    }
    else
    {
      decorationUnlockedList = new List<ObjectData>();
    }
    foreach (ObjectData data in MainData.decorationAllList)
    {
      MainData.decorationUnlockedList.Add(data);
    }
    MainData.saveUnlockDecoration();
  }

  /// <summary>
  /// Game modes are joined with '#' rather than ',', matching how initProcess splits them.
  /// </summary>
  public static void unlockGameMode(string id)
  {
    if (unlockedGameModes.Contains(id)) return;

    unlockedGameModes.Add(id);
    string value = string.Join("#", unlockedGameModes.ToArray());
    ObscuredPrefs.SetString("unlockedGameModes", value);
  }

  /// <summary>
  /// Tutorial flags live in plain PlayerPrefs, one key per id, with 1 meaning shown.
  /// </summary>
  public static bool didShowTutor(string id)
  {
    return PlayerPrefs.GetInt("didShowTutor_" + id, 0) == 1;
  }
  public static void markShownTutor(string id)
  {
    PlayerPrefs.SetInt("didShowTutor_" + id, 1);
  }

  /// <summary>
  /// Adds to the in-memory total and saves it; a negative value spends coins.
  /// </summary>
  public static void earnCoin(int addValue)
  {
    coins += addValue;
    ObscuredPrefs.SetInt("coins", coins);
  }

  /// <summary>
  /// Saves coins as they stand, for when the field was changed directly.
  /// </summary>
  public static void earnCoin()
  {
    ObscuredPrefs.SetInt("coins", coins);
  }

  /// <summary>
  /// Reads a bool pref under the given key; it does not consult countryUnlockedList.
  /// </summary>
  public static bool hasCountry(string key)
  {
    return ObscuredPrefs.GetBool(key, false);
  }

  /// <summary>
  /// Allows at most three ad views per calendar day, recording only the date. An entry counts when
  /// its whole-day difference from today is zero. With two entries from today, the count is 2, a
  /// third is added and true is returned; the next call counts 3 and returns false.
  /// </summary>
  public static bool RegisteradMovieTimes()
  {
    System.DateTime now = System.DateTime.Now;
    System.DateTime date = now.Date;

    int count = 0;
    for (int i = 0; i < adMovieTimes.Count; i++)
    {
      System.TimeSpan delay = date - adMovieTimes[i];
      if (delay.Days == 0)
      {
        count++;
      }
    }
    if (count >= 3)
    {
      return false;
    }
    adMovieTimes.Add(date);
    // Trimming to the three newest entries is enough, since the daily limit never needs more.
    while (adMovieTimes.Count > 3)
    {
      adMovieTimes.RemoveAt(0);
    }
    string[] strs = new string[adMovieTimes.Count];
    for (int i = 0; i < adMovieTimes.Count; i++)
    {
      // Saved with the default date format and read back by DateTime.Parse in initProcess.
      strs[i] = adMovieTimes[i].ToString();
    }
    string value = string.Join("#", strs);
    ObscuredPrefs.SetString("adMovieTimes", value);
    return true;
  }

  /// <summary>
  /// Each decoration starts with weight 1; the country's equipment entries then get 3 to the power
  /// of their chance, so a chance of 2 gives weight 9, nine times as likely as an unlisted item.
  /// </summary>
  public static void setRandomDecorationOnCountry(CountryBallBase ball)
  {
    CountryData data = ball.getCountry();
    List<ObjectData> decorationOptionList = MainData.decorationList;

    WeightedRandom<ObjectData> random = new WeightedRandom<ObjectData>();
    random.AddRange(decorationOptionList, (ObjectData objData) => { return 1f; });
    if (data.equips != null)
    {
      foreach (CountryData.Equipment equip in data.equips)
      {
        random.Set(equip.data, Mathf.Pow(3f, equip.chance));
      }
    }
    ball.setObject(random.GetRandom());
  }

  /// <summary>
  /// Same weighting as the decoration picker, drawn from the equipment catalog.
  /// </summary>
  public static void setRandomEquipmentOnCountry(CountryBallBase ball)
  {
    CountryData data = ball.getCountry();
    List<ObjectData> equipmentOptionList = MainData.equipmentList;

    WeightedRandom<ObjectData> random = new WeightedRandom<ObjectData>();
    random.AddRange(equipmentOptionList, (ObjectData objData) => { return 1f; });

    foreach (CountryData.Equipment equip in data.equips)
    {
      random.Set(equip.data, Mathf.Pow(3f, equip.chance));
    }

    ball.setObject(random.GetRandom());
  }

}
